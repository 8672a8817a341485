/*
 * Speed pad that boosts the player by a fixed 20 for mDuration, except while in machine armour.
 */
using UnityEngine;

public class LandAcc : LandObjScript {
    public float mSpeed = 100;
    public float mDuration = 1;
	
	public override void _Trigger()
    {
        if(mPlayer.mIsInMachineArmour)
        {
            return;
        }
        mSpeed = 20f;
        mPlayer.SpeedUp(mSpeed, mDuration);
	}
}
