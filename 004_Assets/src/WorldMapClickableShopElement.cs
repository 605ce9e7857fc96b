/*
 * Marks a clickable world map shop object; Unity requires a Collider on the same GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class WorldMapClickableShopElement : MonoBehaviour 
{
}
