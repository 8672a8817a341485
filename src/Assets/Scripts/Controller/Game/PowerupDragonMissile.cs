/*
 * Star pickup that plays a sound and a gold effect and awards Score times the player's multiplier.
 * The same amount is shown at screen centre, and CanBeSuck lets it be pulled in.
 */
using UnityEngine;

public class PowerupDragonMissile : Powerup
{
    public int Score;

    public PowerupDragonMissile()
    {
    }

    public override void _Trigger()
    {
        if (mPlayer == null)
            return;
        AudioController.Play("penta_star", Player.Instance.mAudioTransform);
        Player.Instance.PlayGoldEffect(mPlayer.mEffectStar);
        // Example: a Score of 10 with a multiplier of 3 adds 30.
        Player.Instance.AddScore(Score * Player.Instance.GetMulti());
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, 3019, (float)1);
        UIManager.Instance.mGameMainScript.ShowAddScoreEffect(Score * Player.Instance.GetMulti(),
            UIManager.Instance.mGameMainScript.SCREEN_CENTER_POINT, true);
        // The power banner is updated only when mRoleSkillTrigger is 1 and no dragon missile is
        // active.
        if (mPlayer.mRoleSkillTrigger == 1 && !mPlayer.mInDragonMissile)
        {
            mPlayer.UpdatePowerBanner();
        }
    }

    public override bool CanBeSuck()
    {
        return true;
    }
}
