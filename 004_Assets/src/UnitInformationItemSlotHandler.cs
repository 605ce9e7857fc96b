/*
 * Exposes an inspector-assigned ItemSlot through a read-only property; the lifecycle overrides
 * only call the base.
 */
using UnityEngine;

public class UnitInformationItemSlotHandler : UIHandler
{
    public ItemSlot _slot;

    public ItemSlot _Slot {
        get {
            return this._slot;
        }
    }

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
