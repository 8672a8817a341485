/*
 * Equipment 3002 that rides on the role's spine with an effect and a looping sound, and pulls
 * touched pickups to the player. _Init runs after the base Init has set mSpine, and ReEquip sets
 * the timed duration. UnEquip does not call the base, so it triggers no Overwhelm.
 */
using UnityEngine;

public class Cleaner : Equipment
{
	private Vector3 mSuckPosition;

	private GameObject Epeffect;

	public override void _Init()
	{
		mEquipId = 3002;
		Epeffect = UnityEngine.Object.Instantiate(Resources.Load("other/cleanereff"), Vector3.zero, Quaternion.identity) as GameObject;
		Epeffect.transform.parent = Player.Instance.transform;
		Epeffect.transform.localPosition = new Vector3(0f, 0.9f, 0f);
		Epeffect.transform.Rotate(new Vector3(52.8f, 178f, -179.6f));
		ReEquip();
		mSuckPosition = base.transform.localPosition + new Vector3(0f, -0.8f, 0f);
		mSound = new PoolableReference<AudioObject>(AudioController.Play("cleaner", Player.Instance.mAudioTransform));
		base.transform.parent = mSpine.transform;
		// Role 1008 shrinks the spine offset by 0.002, so x -2.0342 becomes about -0.0041.
		float num = 1f;
		if (Player.Instance.mCurRoleId == 1008)
		{
			num = 0.002f;
		}
		base.transform.localPosition = new Vector3((-2.0342f) * num, 0.1944475f * num, (-0.1421375f) * num);
		base.transform.localEulerAngles = new Vector3(-69.43463f, -112.7109f, -158.6018f);
		if (mPlayer.mCurRoleId == 1002 || mPlayer.mCurRoleId == 1005)
		{
			UIManager.Instance.mGameMainScript.ShowRoleSkillEffect();
		}
	}

	public override void ReEquip()
	{
		if (mCharDuration > 0f)
		{
			// Any carried-over mCharDuration is added once and then cleared: with 5 carried and an
			// item duration of 10, mRestTime is 15.
			mRestTime = mCharDuration + User.Instance.GetItemDuration(3002);
			mCharDuration = 0f;
		}
		else
		{
			mRestTime = User.Instance.GetItemDuration(3002);
		}
		UIManager.Instance.mGameMainScript.StartCooldown(3002, mRestTime);
	}

	private void OnTriggerEnter(Collider c)
	{
		if (mPlayer.GetState() == Player.RoleState.Dead)
		{
			return;
		}
		Powerup component = c.gameObject.GetComponent<Powerup>();
		if (component == null || !component.CanBeSuck())
		{
			return;
		}
		Transform transform = c.transform;
		// Walks up from the hit collider to the first ancestor tagged "ob", which is the object
		// removed from the region and flown to the player.
		while (transform != null && transform.gameObject.tag.CompareTo("ob") != 0)
		{
			transform = transform.parent;
		}
		if (transform == null)
		{
			Debug.LogError("null target");
			Debug.Log(c.name);
		}
		component.StopRotate();
		TaskManager.Instance.FireEvent(CommonType.TaskSubType.SuckGold, 1f);
		RegionManager.Instance.RemoveObstacle(transform.gameObject);
		// Disabling the collider keeps the same pickup from being sucked again on a later contact.
		c.enabled = false;
		mPlayer.PowerupFlyToPlayer(transform.gameObject, component);
	}

	public override void UnEquip()
	{
		if (mSound != null)
		{
			Object.Destroy(Epeffect);
			AudioObject audioObject = mSound.Get();
			if (audioObject != null)
			{
				audioObject.Stop();
			}
		}
	}
}
