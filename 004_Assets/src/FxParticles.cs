using UnityEngine;

// A particle effect set on a view: spawned at a position, or stopped.
public class FxParticles : MonoBehaviour
{
    public GameObject Prefab;

    public void Spawn(Vector3 position, Transform parent)
    {
        // Without a prefab, an empty object named like this one is placed instead.
        var fx = Prefab != null ? Instantiate(Prefab) : new GameObject(name);
        fx.transform.parent = parent;
        fx.transform.position = position;
    }

    public void Stop()
    {
        gameObject.SetActive(false);
    }
}
