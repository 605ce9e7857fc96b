// Stands in for NGUI's UIInput: holds the text typed into it, each typed character checked by its onValidate,
// shows it on its label, and runs its onChange delegates when it changes and its onSubmit ones when submitted.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum Validation
	{
		None,
	}

	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public UILabel label;
	public Validation validation = Validation.None;
	public OnValidate onValidate;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = value;
			EventDelegate.Execute(onChange);
		}
	}

	// Types text at the end: each character goes through onValidate, which may turn it away (0).
	public void Insert(string text)
	{
		string s = mValue;
		foreach (char typed in text)
		{
			char c = onValidate != null ? onValidate(s, s.Length, typed) : typed;
			if (c != 0) s += c;
		}
		value = s;
	}

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}
}
