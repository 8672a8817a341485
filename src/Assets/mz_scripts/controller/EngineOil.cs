/*
 * Equipment 3004 that puts the player into a large armour model for its timed duration. Awake
 * builds the armour and finds its spine to use as the mount. Init skips the base setup and starts
 * the _Drive coroutine, which plays the entry, rebuilds the player around the armour and only then
 * sets mRestTime, so for a fresh component the countdown begins after the entry. UnEquip undoes
 * this setup and can cut _Drive short.
 */
using System.Collections;
using UnityEngine;

public class EngineOil : Equipment
{
	private GameObject mMachineArmour;

	private GameObject mCloudEffect;

	private Transform mAraleTrans;

	private int mInitCallTimes;

	public Vector3 mArmourIniPosOffSet = new Vector3(0f, 0f, -20f);

	private static Vector3 ShieldPos = new Vector3(0f, 0.7f, 0f);

	private static Vector3 ShieldScale = Vector3.zero;

	private Vector3 mPosition;

	private Quaternion mRotation;

	private Vector3 mDir;

	private Transform mountTransform;

	private Vector3 mOldScale = Vector3.one;

	public bool isLeft;

	public Vector3 offsetRight = new Vector3(10f, 0f, 5f);

	public Vector3 offsetLeft = new Vector3(-10f, 0f, 5f);

	public float hitTime = 0.5f;

	/// <summary>
	/// This Awake replaces the base Awake, so it sets mPlayer itself. The armour is built once and
	/// kept under this object between uses.
	/// </summary>
	private void Awake()
	{
		mInitCallTimes = 0;
		mPlayer = Player.Instance;
		base.transform.localScale = Vector3.one;
		if (mMachineArmour == null)
		{
			mMachineArmour = Object.Instantiate(Resources.Load("other/zhuangjia"), Vector3.zero, Quaternion.identity) as GameObject;
			mMachineArmour.transform.parent = base.transform;
			mountTransform = wlUtil.Find(mMachineArmour, "Bip001 Spine").transform;
		}
	}

	public override void Init()
	{
		mEquipId = 3004;
		// The base Init is not called, so the object is not reparented and mRestTime is not set
		// from mDuration here.
		StartCoroutine("_Drive");
	}

	public override void _Init()
	{
		if (mAraleTrans == null)
		{
			mAraleTrans = mPlayer.GetRole().transform;
		}
		ReEquip();
	}

	private void ShowCloudEffect()
	{
		GameObject gameObject = Object.Instantiate(mCloudEffect) as GameObject;
		gameObject.transform.parent = mPlayer.mCamera.transform;
		gameObject.transform.localPosition = new Vector3(0f, -7.044066f, 9.892663f);
		gameObject.transform.localRotation = Quaternion.Euler(0f, -180f, -180f);
	}

	private IEnumerator _Drive()
	{
		if (mPlayer.mCurRoleId == 1005)
		{
			UIManager.Instance.mGameMainScript.ShowRoleSkillEffect();
		}
		if (mPlayer.mDragonFireTime != 0f)
		{
			mPlayer.mDragonFireTime = 0.01f;
		}
		mPlayer.StopRush();
		// Pause and the buy items stay off until the entry ends, either at the end of this
		// coroutine or in UnEquip.
		UIManager.Instance.mGameMainScript.CanBePause = false;
		UIManager.Instance.mGameMainScript.HideBuyItems();
		mAraleTrans = mPlayer.GetRole().transform;
		mOldScale = mAraleTrans.localScale;
		// mIsCatchByBoss, IsPauseCtrl and IsStopForward are cleared at the end of the entry.
		// UnEquip clears them again, which covers a coroutine stopped midway.
		mPlayer.mIsInMachineArmour = true;
		mPlayer.IsPauseCtrl = true;
		mPlayer.IsStopForward = true;
		mPlayer.mIsCatchByBoss = true;
		mPlayer.mIsChangeBig = true;
		RegionManager.Instance.GetPositionRotation(mPlayer.GetDistance(), ref mPosition, ref mRotation, ref mDir);
		mMachineArmour.transform.localScale = new Vector3(70f, 70f, 70f);
		mMachineArmour.transform.rotation = mRotation;
		// The armour starts at the track point for the player's distance, shifted 20 units along
		// the track rotation's negative z by mArmourIniPosOffSet.
		mMachineArmour.transform.position = mPosition + mRotation * mArmourIniPosOffSet;
		mMachineArmour.animation.Play("walkjijia");
		// At timeScale 0.3, the scaled waits of 0.5 and 0.4 seconds below last about 1.67 and 1.33
		// real seconds.
		Time.timeScale = 0.3f;
		float delta = 1f;
		if (Player.Instance.mCurRoleId == 1008)
		{
			delta = 0.002f;
		}
		mPlayer.mCamera.PathLookTarget(iTweenPath.GetPath("jijiaenter"), mPlayer.GetRole().transform, 0.5f, null, 0f);
		iTween.MoveTo(mPlayer.gameObject, iTween.Hash("position", mPlayer.mTransform.position + mRotation * new Vector3(0f, 28.2f, 2f), "time", 0.5f, "easetype", iTween.EaseType.linear));
		mPlayer.mAnimation.Play("slide");
		AudioController.Play("jijia_bianshen");
		// For role 1008, delta is 0.002, so the role grows to 1.26 / 0.002 = 630 and later sits on
		// the mount at 0.018 / 0.002 = 9.
		iTween.ScaleTo(mPlayer.GetRole(), new Vector3(1.26f / delta, 1.26f / delta, 1.26f / delta), 0.5f);
		iTween.ScaleTo(mPlayer.mShadow.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
		iTween.MoveTo(mMachineArmour, iTween.Hash("position", mPlayer.mTransform.position + mRotation * new Vector3(0f, 20f, 0f), "time", 0.8f, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.5f);
		mPlayer.mCamera.MoveLook(mPosition + mRotation * new Vector3(0f, 20f, 0f) + mRotation * new Vector3(5.84f, 15.42f, 40f), mPlayer.GetRole().transform.position, 1f / 12f);
		yield return new WaitForSeconds(0.4f);
		mPlayer.mFrontCollider.Stand();
		mPlayer.mSideCollider.Stand();
		mPlayer.mFrontCollider.Scale(13f);
		mPlayer.mFrontCollider.GetComponent<BoxCollider>().center = new Vector3(0f, 0.3f, 0.1f);
		// The role is moved under the armour's spine bone, so it follows the armour's animation.
		mAraleTrans.parent = mountTransform.transform;
		mAraleTrans.localScale = new Vector3(0.018f / delta, 0.018f / delta, 0.018f / delta);
		mAraleTrans.localPosition = new Vector3(-0.03525126f, 0.03900389f, 0f);
		mAraleTrans.localRotation = Quaternion.Euler(-90f, 89.99955f, 0f);
		mPlayer.mAnimation.Play("drive");
		mPlayer.mCamera.SetState(CameraController.CameraState.RoleScale);
		// The player root jumps to the armour, and the armour is then parented to it at zero
		// offset so the two move together.
		mPlayer.mTransform.position = mMachineArmour.transform.position;
		mMachineArmour.transform.parent = mPlayer.mTransform;
		mMachineArmour.transform.localPosition = Vector3.zero;
		mPlayer.mIsCatchByBoss = false;
		mPlayer.IsPauseCtrl = false;
		mPlayer.IsStopForward = false;
		mPlayer.ClearState();
		Time.timeScale = 1f;
		// Setting the rest time here starts the timed duration only once the entry is done. Unlike
		// Cleaner and DoubleGold, no UI cooldown is started.
		ReEquip();
		UIManager.Instance.mGameMainScript.CanBePause = true;
	}

	public override void ReEquip()
	{
		if (mCharDuration > 0f)
		{
			mRestTime = mCharDuration + User.Instance.GetItemDuration(3004);
			mCharDuration = 0f;
		}
		else
		{
			mRestTime = User.Instance.GetItemDuration(3004);
		}
	}

	public override void UnEquip()
	{
		base.UnEquip();
		mPlayer.mIsChangeBig = false;
		mPlayer.mFrontCollider.GetComponent<BoxCollider>().center = Vector3.zero;
		mPlayer.mFrontCollider.ResumeScale();
		mPlayer.mCamera.SetState(CameraController.CameraState.Running);
		mPlayer.gameObject.transform.localScale = Vector3.one;
		// The player root is placed at the role's current world position before the role is put
		// back under it with its old scale.
		Vector3 position = mAraleTrans.transform.position;
		mPlayer.transform.position = position;
		mAraleTrans.parent = mPlayer.transform;
		mAraleTrans.localScale = mOldScale;
		mAraleTrans.localRotation = Quaternion.identity;
		mAraleTrans.localPosition = Vector3.zero;
		mPlayer.mShadow.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		Time.timeScale = 1f;
		mPlayer.Jump(50f, true);
		mPlayer.mInSlide = true;
		mPlayer.mAnimation.Play("slide");
		mPlayer.mIsInMachineArmour = false;
		mMachineArmour.transform.parent = base.transform;
		// Stopping _Drive matters if unequip comes during the entry, which would otherwise go on
		// to remount the role.
		StopCoroutine("_Drive");
		mPlayer.mIsCatchByBoss = false;
		mPlayer.IsPauseCtrl = false;
		mPlayer.IsStopForward = false;
		UIManager.Instance.mGameMainScript.CanBePause = true;
		UIManager.Instance.mGameMainScript.ShowBuyItems();
		// Role 1001 gets Player.Instance.mShield added with its role level value, but only while
		// the player is active.
		if (mPlayer.mCurRoleId == 1001 && Player.Instance.IsActive())
		{
			mPlayer.AddEquipmentNotUnEquip(Player.Instance.mShield, User.Instance.GetRoleLevelParam(1001));
			UIManager.Instance.mGameMainScript.ShowRoleSkillEffect();
		}
	}

	public override bool ReverseSwipe()
	{
		return true;
	}

	public override bool CanExistWithOther()
	{
		return false;
	}
}
