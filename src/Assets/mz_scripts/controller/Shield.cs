/*
 * Shield equipment whose health drops with each hit and plays a sound. At zero or below, it
 * unequips itself and tells the player to remove it. Equipping sets the duration and starts the UI
 * cooldown, and unequipping stops the cooldown and spawns the pop effect.
 */
using UnityEngine;

public class Shield : Equipment {
	public float mHealth = 1f;

	void Start () {
	
	}
	
	public override void _Init()
	{
		mEquipId = 3003;
		ReEquip();

        if (mPlayer.mCurRoleId == 1010 || mPlayer.mCurRoleId == 1005)
        {
            UIManager.Instance.mGameMainScript.ShowRoleSkillEffect();
        }
	}

	public void SubHealth(float v)
	{
		// With the default health of 1, a single hit of 1 removes the shield.
		mHealth -= v;
        AudioController.Play("shield_disappear", Player.Instance.mAudioTransform);
        if (mHealth <= 0)
        {
            UnEquip();
            mPlayer.UnEquip(this);
        }
	}

	public override void ReEquip()
    {
        if (mCharDuration > 0f)
        {
            // The character bonus is added once and then cleared.
            mRestTime = mCharDuration + User.Instance.GetItemDuration(3003);
            mCharDuration = 0f;
        }
        else
        {
            mRestTime = User.Instance.GetItemDuration(3003);
        }

        UIManager.Instance.mGameMainScript.StartCooldown(3003, mRestTime);
	}

    public override void UnEquip()
    {
        UIManager.Instance.mGameMainScript.StopCooldown(3003);
        mPlayer.CreateShieldPop();
        base.UnEquip();
    }
}
