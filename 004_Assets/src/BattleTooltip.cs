/*
 * Fills a tooltip's title, info text and icon sprite, then shows it by activating its game object.
 * It is hidden again by Hide or when a fade-out tween reports that it has finished.
 */
using UnityEngine;

public class BattleTooltip : MonoBehaviour {

	public UILabel TitleLabel;
	public UILabel InfoLabel;
	public UISprite TooltipIcon;
	public void Show(string titleText, string infoText, string tooltipSprite)
	{
		TitleLabel.text = titleText;
		InfoLabel.text = infoText;
		TooltipIcon.spriteName = tooltipSprite;
		Show();
	}

	public void SetPosition(Vector3 position)
	{
		transform.position = position;
	}

	/// <summary>
	/// An already active object is switched off first, so every Show forces a fresh enable, as
	/// Unity reruns enable handlers only on an inactive-to-active change.
	/// </summary>
	void Show()
	{
		if(this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(false);
		}
		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void HandleOnFadeOutTweenFinished()
	{
		this.gameObject.SetActive(false);
	}
}
