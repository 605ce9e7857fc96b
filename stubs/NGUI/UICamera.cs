// Stands in for NGUI's UICamera: turns a touch into the messages it sends. A click on an object tells the
// onClick listeners, then sends "OnClick" to the object, with currentTouch naming the object meanwhile; a
// disabled button takes no touch.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public class MouseOrTouch
	{
		public GameObject current;
	}

	public static VoidDelegate onClick;
	public static MouseOrTouch currentTouch;

	public static void Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return;
		currentTouch = new MouseOrTouch();
		currentTouch.current = go;
		try
		{
			if (onClick != null) onClick(go);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			currentTouch = null;
		}
	}
}
