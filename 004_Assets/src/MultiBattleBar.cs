/*
 * Lights only the tick whose 1-based position equals current; a value of 0 lights none.
 */
using UnityEngine;

public class MultiBattleBar : MonoBehaviour
{
    public GameObject[] Ticks;

    public void SetProgress(int current)
    {
        for (int i = 0; i < Ticks.Length; i++) {
            Ticks[i].SetActive(i + 1 == current);
        }
    }
}
