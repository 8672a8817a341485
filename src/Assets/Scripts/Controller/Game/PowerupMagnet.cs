/*
 * Magnet pickup that equips mMachine, adds 50 score and fires collect task 3002. GetEquip returns
 * the same object.
 */
using UnityEngine;

public class PowerupMagnet : Powerup
{
    public GameObject   mMachine;

    public PowerupMagnet()
    {
    }

    public override void _Trigger()
    {
        mPlayer.AddEquipment( mMachine );
        mPlayer.AddScore( 50 );
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, 3002, (float)1);
    }

    public override bool CanUse()
    {
        return true;
    }
    public override GameObject GetEquip()
    {
        return mMachine;
    }
}
