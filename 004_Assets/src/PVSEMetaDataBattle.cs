/*
 * Holds one battle's id, regiments and spawn counts, plus a boss flag that starts false and
 * changes only through SetBossBattle.
 */
using System.Collections.Generic;

public class PVSEMetaDataBattle
{
    public string id;
    public List<PVSEMissionRegiment> regiments;
    public PVSESpawnPointSetData spawnPointSetData;
    private bool _isBoss = false;

    public bool IsBossBattle()
    {
        return this._isBoss;
    }

    public void SetBossBattle(bool isBoss)
    {
        this._isBoss = isBoss;
    }
}
