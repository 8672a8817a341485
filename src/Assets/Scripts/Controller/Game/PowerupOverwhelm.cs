/*
 * Pickup that equips mMachine, adds 50 score and fires collect task 3004. While the shock cleaner
 * is on it is blocked, CanUse returns false and FixedUpdate hides its parent.
 */
using System;
using UnityEngine;

public class PowerupOverwhelm : Powerup
{
    public GameObject mMachine;
    /// <summary>
    /// This field is static, so the one-second cooldown is shared by every instance. A trigger
    /// within one second of the last accepted one is ignored and does not move that time.
    /// </summary>
    private static DateTime mLastTriggerTime;
    private TimeSpan mTmSpan;

    public PowerupOverwhelm()
    {
    }

    public override void _Trigger()
    {
        if (mPlayer.mIsShockCleaner)  //吸尘器功能
            return;

        mTmSpan = DateTime.Now - mLastTriggerTime;
        if (mTmSpan.TotalSeconds <= 1)
        { return; }
        else { mLastTriggerTime = DateTime.Now; }

        mPlayer.AddEquipment(mMachine);
        mPlayer.AddScore(50);
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, 3004, (float)1);
    }
    //修复吸尘器装备激活时，该道具可能存在bug的问题
    void FixedUpdate()
    {
        if (this.gameObject.activeInHierarchy && mPlayer.mIsShockCleaner)
            transform.parent.gameObject.SetActive(false);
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
}
