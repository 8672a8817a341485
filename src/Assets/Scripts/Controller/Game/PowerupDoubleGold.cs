/*
 * Pickup that gives the mMachine object to the player as equipment, adds 50 score and fires
 * collect task 3005. GetEquip returns the same object.
 */
using UnityEngine;

public class PowerupDoubleGold : Powerup
{
    public GameObject mMachine;

    public PowerupDoubleGold()
    {
    }

    public override void _Trigger()
    {
        mPlayer.AddEquipment( mMachine );
        mPlayer.AddScore( 50 );
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, 3005, (float)1);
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
