/*
 * Component that holds a graph type assigned on a scene object.
 */
using UnityEngine;

public class GraphPositionHolder : MonoBehaviour
{
    public GraphType _GraphType;
}
