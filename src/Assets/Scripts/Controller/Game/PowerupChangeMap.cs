/*
 * On pickup, switches the region to map mMapId (2 by default) and calls UnEquipAll on the player.
 */
using UnityEngine;

public class PowerupChangeMap : Powerup
{
    public int mMapId = 2;
    public PowerupChangeMap()
    {

    }

    public override void _Trigger()
    {
        RegionManager.Instance.ChangeMap(mMapId);
        Player.Instance.UnEquipAll();
    }

    public override bool CanUse()
    {
        return true;
    }
}
