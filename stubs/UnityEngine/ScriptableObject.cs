// Stands in for Unity's engine (UnityEngine.ScriptableObject): a data object that is not on a GameObject.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
