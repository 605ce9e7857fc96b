/*
 * Scene test: one second after start, it fires the mortar at FakeDestination, and one second after
 * the explosion callback it explodes every barrel.
 */
using UnityEngine;

public class TestMortarAnimationCtrl : MonoBehaviour {
    public Transform FakeDestination;
    public MortarAnimationCtrl Mortar;
    public Transform[] OtherTargets;
    public BarrelAnimationCtrl[] Barrels;

    protected void Start() {
        Invoke("Test", 1);
    }

    private void Test() {
        Mortar.Fire(FakeDestination, () => {
            Invoke("Bam", 1);
        });
    }

    private void Bam() {
        for (int i = 0; i < Barrels.Length; i++) {
            Barrels[i].Explode();
        }
    }
}
