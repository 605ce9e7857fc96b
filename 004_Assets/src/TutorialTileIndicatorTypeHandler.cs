/*
 * Holds the title and description labels of one tile indicator type.
 */
using UnityEngine;


public class TutorialTileIndicatorTypeHandler : MonoBehaviour
{
	public UILabel Title;
	public UILabel Description;
}
