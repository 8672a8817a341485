/*
 * Health pickup that adds mNum HP, hands its parent back through RemoveCoin and plays a sound. It
 * reports collect task 3020 for up to 10 HP and 3021 above that.
 */
using UnityEngine;

public class PowerupPlayerHp : Powerup
{
    public int mNum = 5;
    public PowerupPlayerHp()
    {
    }
    public override void _Init()
    {
        base._Init();
    }
    public override void _Trigger()
    {
        if (mPlayer == null)
            return;
        mPlayer.AddHp(mNum);
        mPlayer.RemoveCoin(transform.parent.gameObject);
        AudioController.Play("hp", Player.Instance.mAudioTransform);
        // Example: the default of 5 counts as 3020, while 20 counts as 3021.
        if (mNum <= 10)
        {
            TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, 3020, (float)1);
        }
        else
        {
            TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, 3021, (float)1);
        }
    }
    public override bool CanBeSuck()
    {
        return true;
    }
}
