/*
 * Fly pickup that equips mMachine, adds 50 score and fires collect task 3007, but does nothing
 * while the player's shock cleaner is on.
 */
using UnityEngine;

public class PowerupFly : Powerup
{
    public GameObject mMachine;

    public PowerupFly()
    {
    }

    public override void _Trigger()
    {
        if (mPlayer.mIsShockCleaner)  //吸尘器功能
            return;
        mPlayer.AddEquipment( mMachine );
        mPlayer.AddScore( 50 );
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, 3007, (float)1);
    }

    public override bool CanUse()
    {
        if (mPlayer.mIsShockCleaner)  
            return false;
        else
            return true;
    }
    //修复吸尘器装备激活时，该道具可能存在bug的问题
    void FixedUpdate()
    {
        // While the shock cleaner is on, every physics step hides the parent, so the pickup cannot
        // be seen or collected; CanUse also returns false then.
        if(this.gameObject.activeInHierarchy && mPlayer.mIsShockCleaner)
            transform.parent.gameObject.SetActive(false);
    }
    public override GameObject GetEquip()
    {
        return mMachine;
    }
}
