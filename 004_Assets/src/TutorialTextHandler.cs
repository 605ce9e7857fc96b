/*
 * Places tutorial text in one of three message boxes: top, centre or bottom.
 */
using UnityEngine;
using Tutorial.Steps;

public class TutorialTextHandler : MonoBehaviour {
	public UILabel Text_Top;
	public UILabel Text_Center;
	public UILabel Text_Bottom;

	public UIWidget TextBoxWidget_Top;
	public UIWidget TextBoxWidget_Center;
	public UIWidget TextBoxWidget_Bottom;

	/// <summary>
	/// All three labels get the text, so a later SetPosition shows it in whichever box is chosen.
	/// </summary>
	public void ShowText(string text) {
		Text_Top.text = text;
		Text_Center.text = text;
		Text_Bottom.text = text;
	}

	/// <summary>
	/// Activates only the box matching the position. Any other value hides all three.
	/// </summary>
	public void SetPosition(MessageBoxPosition _position)
	{
		TextBoxWidget_Top.gameObject.SetActive(_position == MessageBoxPosition.Top);
		TextBoxWidget_Center.gameObject.SetActive(_position == MessageBoxPosition.Center);
		TextBoxWidget_Bottom.gameObject.SetActive(_position == MessageBoxPosition.Bottom);
	}
}
