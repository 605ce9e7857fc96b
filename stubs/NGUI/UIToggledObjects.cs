// Stands in for NGUI's UIToggledObjects: beside a toggle, it shows the objects to activate while the toggle is on
// and those to deactivate while it is on.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate;
	public List<GameObject> deactivate;

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		EventDelegate.Add(toggle.onChange, Toggle);
	}

	public void Toggle()
	{
		// This acts even while the component is disabled, and a null entry in either list throws;
		// NGUI's version does neither.
		bool val = UIToggle.current.value;
		foreach (GameObject go in activate)
			go.SetActive(val);
		foreach (GameObject go in deactivate)
			go.SetActive(!val);
	}
}
