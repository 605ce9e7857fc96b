using UnityEngine;

// The fire burning in an opened chest, in the colour of its best reward's rarity: one child per rarity.
public class GatchaScreenParticleFire : MonoBehaviour
{
    public GameObject[] RarityFires;

    public int ParticleType
    {
        set
        {
            for (var i = 0; i < RarityFires.Length; i++)
            {
                // Only the fire at index value is active. An out-of-range value turns every fire
                // off.
                RarityFires[i].SetActive(i == value);
            }
        }
    }
}
