/*
 * Machine armour vehicle equipment. Awake builds the vehicle under this object. Init runs _Drive,
 * which plays a short slowed entrance, mounts the role on the vehicle and attaches the vehicle to
 * the player. During the entrance, player control, forward motion and pausing are blocked, and all
 * are released at the end. UnEquip undoes the mounting: it returns the role to the player at its
 * saved scale, makes the player jump into a slide and stops _Drive if it is still running.
 */
using UnityEngine;
using System.Collections;

public class SpeedShoe : Equipment {

    private GameObject mMachineArmour;
    private GameObject mCloudEffect;

    private Transform mAraleTrans;
    private int mInitCallTimes;
    /// <summary>
    /// The vehicle first appears at this offset, rotated along the path, which puts it 20 units
    /// behind the player.
    /// </summary>
    public Vector3 mArmourIniPosOffSet = new Vector3(0,0,-20);
    private Vector3 mOldScale = Vector3.one;
    private Vector3 mPosition;
    private Quaternion mRotation;
    private Vector3 mDir;

    private Transform mountTransform;

    public Vector3 offsetRight = new Vector3(10f,0f,5f);
    public Vector3 offsetLeft = new Vector3(-10f, 0f, 5f);
    public float hitTime = 0.5f;
    public bool isLeft = false;

    private static Vector3 ShieldPos = new Vector3(0f, 0.7f, 0f);
    private static Vector3 ShieldScale = Vector3.zero;
    void Awake()
    {
        mInitCallTimes = 0;
        mPlayer = Player.Instance;
        transform.localScale = Vector3.one;
        // The guard makes the vehicle and effect prefab load once per component.
        if (mMachineArmour == null)
        {
            mMachineArmour = Instantiate(Resources.Load("other/jipuche"), Vector3.zero, Quaternion.identity) as GameObject;
            mMachineArmour.transform.parent = transform;
            // The vehicle root is also the mount that the role is parented to.
            mountTransform = mMachineArmour.transform;
            mCloudEffect =  Resources.Load("scene/changecar") as GameObject;
        }
    }

    public override void Init()
    {
        mEquipId = 3018;
        // Started by name so that UnEquip can stop it by name.
        StartCoroutine("_Drive");
    }

	public override void _Init()
	{
        if (mAraleTrans == null)
            mAraleTrans = mPlayer.GetRole().transform;
		ReEquip();
	}

    private void ShowCloudEffect()
    {
        GameObject go = Instantiate(mCloudEffect, Vector3.zero, Quaternion.identity) as GameObject;
        go.transform.parent = mMachineArmour.transform;
        go.transform.localPosition = new Vector3(0, 0, 0);
        // Each cloud effect is destroyed after one second.
        Destroy(go, 1f);
    }

    IEnumerator _Drive()
    {
        mPlayer.mFrontCollider.EquipJiPu();
		if (mPlayer.mCurRoleId == 1008||mPlayer.mCurRoleId == 1005)
		{
			UIManager.Instance.mGameMainScript.ShowRoleSkillEffect();
		}
        UIManager.Instance.mGameMainScript.CanBePause = false;
		if (mPlayer.mDragonFireTime != 0f)
		{
			// A running dragon fire timer is cut to 0.01 so it ends almost at once.
			mPlayer.mDragonFireTime = 0.01f;
		}
        
        mAraleTrans = mPlayer.GetRole().transform;
        // The role's scale is saved so UnEquip can restore it.
        mOldScale = mAraleTrans.localScale;

        mPlayer.mIsInMachineArmour = true;
       
        // These three flags hold the player still during the entrance. The end of _Drive and
        // UnEquip both clear them.
        mPlayer.IsPauseCtrl = true;
        mPlayer.IsStopForward = true;
        mPlayer.mIsCatchByBoss = true;

        RegionManager.Instance.GetPositionRotation(mPlayer.GetDistance(),ref mPosition, ref mRotation, ref mDir);
        
        mMachineArmour.transform.localRotation = mRotation;
        // The vehicle is placed 20 units behind the player along the path, rotated to match it.
        mMachineArmour.transform.position = mPosition + (mRotation * mArmourIniPosOffSet);

        //------------------镜头切换--------------
         Time.timeScale = 0.3f;
        mPlayer.mCamera.PathLookTarget(iTweenPath.GetPath("jijiarenenter"), mPlayer.GetRole().transform, 0.5f, null,0);
        iTween.MoveTo(mPlayer.gameObject, iTween.Hash("position", mPlayer.mTransform.position + mRotation * new Vector3(0f, 5.7f, -0.1f), "time", 0.5f, "easetype", iTween.EaseType.linear));
        mPlayer.mAnimation.Play("slide");
        mSound = new PoolableReference<AudioObject>(AudioController.Play("jipu_che", Player.Instance.mAudioTransform));
        iTween.MoveTo(mMachineArmour, iTween.Hash("position", mPlayer.mTransform.position + mRotation * new Vector3(0f, 5f, 0f), "time", 0.5f, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.2f);
        Time.timeScale = 1f;
        ShowCloudEffect();
        yield return new WaitForSeconds(0.3f);
        mPlayer.mCamera.MoveLook(mPlayer.mTransform.position + mRotation * new Vector3(0f, 5f, 0f) + mRotation * new Vector3(0f, 4.31f, -7.16f), mPlayer.GetRole().transform.position, 0.083333336f);
        yield return new WaitForSeconds(0.2f);
        //------------------镜头切换--------------

        mAraleTrans.parent = mountTransform.transform;
        mAraleTrans.localPosition = new Vector3(0f, 1.318044f, -0.004669189f);
        mPlayer.mAnimation.Play("drive");
        iTween.ScaleTo(mPlayer.mShadow.gameObject, new Vector3(0.5f,0.5f,0.5f), 0.5f);
        mPlayer.mCamera.SetState(CameraController.CameraState.Running);
        // The player is moved onto the vehicle first, and the vehicle is then parented under the
        // player at zero offset, so neither visibly jumps.
        mPlayer.mTransform.position = mMachineArmour.transform.position;
        mMachineArmour.transform.parent = mPlayer.mTransform;
        mMachineArmour.transform.localPosition = Vector3.zero;
        mPlayer.mIsCatchByBoss = false;
   
        mPlayer.IsPauseCtrl = false;
        mPlayer.IsStopForward = false;
        mPlayer.ClearState();
        Time.timeScale = 1f;
        // Remaining time is set again once the entrance has finished.
        ReEquip();
        UIManager.Instance.mGameMainScript.CanBePause = true;
    }

    public override bool IsSpeedShoe()
    {
        return true;
    }

	public override void ReEquip()
	{
        if (mCharDuration > 0f)
        {
            // Any character bonus duration is added to the item duration.
            mRestTime = mCharDuration + User.Instance.GetItemDuration(3018);
        }
        else
        {
            mRestTime = User.Instance.GetItemDuration(3018);
        }
	}

	public override void UnEquip()
	{
		base.UnEquip ();
	    mPlayer.mFrontCollider.UnEquipJiPu();
        // The player is moved to the role's world position before the role is reparented at zero
        // offset, so the role stays where it was.
        Vector3 playerPosition = mAraleTrans.transform.position;
        mPlayer.transform.position =  playerPosition;
        mAraleTrans.parent = mPlayer.transform;
        mAraleTrans.localScale = mOldScale;
        mAraleTrans.localRotation = Quaternion.identity;
        mAraleTrans.localPosition = Vector3.zero;
        // The shadow goes back to 0.1 after being scaled to 0.5 while driving.
        mPlayer.mShadow.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        Time.timeScale = 1f;
        // The player leaves the vehicle with a jump of 50 that turns into a slide.
        mPlayer.Jump(50f, true);
        mPlayer.mInSlide = true;
        mPlayer.mAnimation.Play("slide");
        mPlayer.mIsInMachineArmour = false;
        // The vehicle returns under this object so it can be reused on the next equip.
        mMachineArmour.transform.parent = transform;
        // Stopping _Drive here keeps an unfinished entrance from remounting the role or
        // re-blocking control after unequip.
        StopCoroutine("_Drive");
        mPlayer.mIsCatchByBoss = false;
       
        mPlayer.IsPauseCtrl = false;
        mPlayer.IsStopForward = false;
        UIManager.Instance.mGameMainScript.CanBePause = true;
        
    }
}
