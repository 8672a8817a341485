/*
 * Generic item pickup keyed by mId. It adds mNum of that item and 50 score, reports mId itself as
 * the collect task id, and plays an extra sound only for id 3009.
 */
using UnityEngine;

public class PowerupItem : Powerup
{
    public int mId;
    public int mNum = 1;

    public override void _Trigger()
    {
        if (mId == 3009)
        {
            AudioController.Play("badged", Player.Instance.mAudioTransform);
        }
        mPlayer.AddItem( mId, mNum );
        mPlayer.AddScore( 50 );
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, mId, (float)mNum);
    }

    public override bool CanUse()
    {
        return true;
    }

    public override bool CanBeSuck()
    {
        return true;
    }
}
