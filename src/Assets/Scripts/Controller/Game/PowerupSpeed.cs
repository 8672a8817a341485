/*
 * Speed pickup that fires collect task 3018 before equipping mMachine and adding 50 score. While
 * the shock cleaner is on, it does nothing, CanUse returns false and FixedUpdate hides its parent.
 */
using UnityEngine;

public class PowerupSpeed : Powerup
{
    public GameObject mMachine;

    public override void _Trigger()
    {
        if (mPlayer.mIsShockCleaner)  //吸尘器功能
            return;
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, 3018, (float)1);
        mPlayer.AddEquipment(mMachine);
        mPlayer.AddScore(50);
    }

    public override bool CanUse()
    {
        if (mPlayer.mIsShockCleaner)
            return false;
        else
            return true;
    }
    public override GameObject GetEquip()
    {
        return mMachine;
    }
    //修复吸尘器装备激活时，该道具可能存在bug的问题
    void FixedUpdate()
    {
        if (this.gameObject.activeInHierarchy && mPlayer.mIsShockCleaner)
            transform.parent.gameObject.SetActive(false);
    }
}
