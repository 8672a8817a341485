/*
 * Base timed equipment attached to the player's role. Init parents the object to the role, sets
 * mRestTime from mDuration and calls _Init, which subclasses override and, in the shown ones,
 * reset the time through ReEquip. FixedUpdate counts the time down while the player isn't paused,
 * and once it drops below zero it calls UnEquip and then removes itself from the player.
 */
using UnityEngine;

public class Equipment : MonoBehaviour
{
	public int mEquipId;

	public float mExtraSpeed;

	public bool mOverWhelm;

	public float mDuration = 10f;

	public int mCoinMultipler = 1;

	public float mCharDuration;

	protected float mRestTime;

	protected PoolableReference<AudioObject> mSound;

	protected Player mPlayer;

	protected GameObject mSpine;

	private bool mCanExitWithOther = true;

	private void Awake()
	{
		mPlayer = Player.Instance;
	}

	public virtual void Init()
	{
		float delta = 1f;
		if (Player.Instance.mCurRoleId == 1008)
		{
			delta = 0.002f;
		}
		mSpine = wlUtil.Find(mPlayer.mRole, "Bip001 Spine");
		base.transform.parent = mPlayer.mRole.transform;
		// Role 1008 scales this offset by 0.002, so y 1.986 becomes about 0.004.
		base.transform.localPosition = new Vector3(0f, 1.986089f * delta, (-0.1419067f) * delta);
		base.transform.localRotation = Quaternion.identity;
		mRestTime = mDuration;
		_Init();
	}

	public virtual void _Init()
	{
		ReEquip();
	}

	public virtual bool CanExistWithOther()
	{
		return mCanExitWithOther;
	}

	private void FixedUpdate()
	{
		// A rest time of zero or less is not counted down and never unequips.
		if (!Player.Instance.isPause && mRestTime > 0f)
		{
			mRestTime -= Time.deltaTime;
			if (mRestTime < 0f)
			{
				UnEquip();
				Player.Instance.UnEquip(this);
			}
		}
	}

	public virtual bool ReverseSwipe()
	{
		return false;
	}

	public virtual bool IsSpeedShoe()
	{
		return false;
	}

	public virtual void ReEquip()
	{
	}

	public virtual void UnEquip()
	{
		if (mSound != null)
		{
			AudioObject audioObject = mSound.Get();
			if (audioObject != null)
			{
				audioObject.Stop();
			}
		}
		// Overwhelm(1.5) runs only for equipment whose coin multiplier is 1 or less.
		if (mCoinMultipler <= 1)
		{
			mPlayer.Overwhelm(1.5f);
		}
	}

	public bool IsOverWhelm()
	{
		return mOverWhelm;
	}

	public int GetCoinMultipler()
	{
		return mCoinMultipler;
	}

	public float GetExtraSpeed()
	{
		return mExtraSpeed;
	}

	public float GetDuration()
	{
		return mDuration;
	}

	public float GetRestTime()
	{
		return mRestTime;
	}
}
