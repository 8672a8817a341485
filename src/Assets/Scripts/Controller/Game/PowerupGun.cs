/*
 * Gun pickup that equips mGun with mBullet for mDuration over mDistance, adds 50 score and fires
 * collect task 3001.
 */
using UnityEngine;

public class PowerupGun : Powerup
{
    public GameObject mGun;
    public GameObject mBullet;
    public float mDuration = 5.0f;
    public float mDistance = 70;
    public float mFrequence = 0.3f;

    public PowerupGun()
    {
    }

    public override void _Trigger()
    {
        // The inspector value of mDuration is replaced on every trigger by the user's duration for
        // item 3001.
        mDuration = User.Instance.GetItemDuration(3001);
        mPlayer.EquipGun( mGun, mBullet, mDuration, mDistance, 0.6f );
        mPlayer.AddScore( 50 );
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, 3001, (float)1);
    }

    public override bool CanUse()
    {
        return true;
    }
    public override GameObject GetEquip()
    {
        return mGun;
    }
}
