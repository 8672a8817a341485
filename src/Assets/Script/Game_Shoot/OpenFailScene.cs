/*
 * Drives a pop-up that reports a failure with a title and detail text. Init binds the labels and
 * close button under UIManager's fail-scene object and must run before ShowFailInfo. ShowFailInfo
 * saves the main menu's two slide flags and clears them while the pop-up is up. closeFailScene
 * restores those flags and then runs the optional callback.
 */
using UnityEngine;

public class OpenFailScene : MonoBehaviour
{
	public GameObject mSubBg;
	public UILabel mFailDetl;
	public UISprite mClsBtn;
	public UILabel mFailInfo;
	public Vector3 mOriginScale;
	
	private bool mSaveIsSlide1;
	private bool mSaveIsSlide2;
	private OnClose mOnClose;

	public bool getSaveIsSlide1 ()
	{
		
		return mSaveIsSlide1;
	}

	
	public void Init ()
	{
		mSubBg = wlUtil.Find(UIManager.Instance.mOpenFailScene, "sub_bg");
		mFailDetl = wlUtil.Find (UIManager.Instance.mOpenFailScene, "sub_bg/box/lb213").GetComponent<UILabel>();
		mClsBtn = wlUtil.Find(UIManager.Instance.mOpenFailScene, "sub_bg/btn-down").GetComponent<UISprite>();
		wlUtil.Find (UIManager.Instance.mOpenFailScene, "sub_bg/btn-down/lb212").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_qd");
		mFailInfo = wlUtil.Find (UIManager.Instance.mOpenFailScene, "fail_tag").GetComponent<UILabel>();
		
		wlUtil.Find (UIManager.Instance.mOpenFailScene, "sub_bg/box").SetActive (true);
		mClsBtn.gameObject.SetActive (true);
		
		mOriginScale = mSubBg.gameObject.transform.localScale;
		UIEventListener.Get(mClsBtn.gameObject).onClick = closeFailScene;
	}

	public void ShowFailInfo (CommonType.TitleType title, string infor, OnClose func=null)
	{
		if (func != null)
		{
			// Each call replaces the callback, so a null argument drops one set earlier.
			mOnClose = func;	
		}
		else
		{
			mOnClose = null;	
		}
		mSaveIsSlide2 = UIManager.Instance.mMainMenuScript.mIsSlide2;
		mSaveIsSlide1 = UIManager.Instance.mMainMenuScript.mIsSlide1;
		UIManager.Instance.mMainMenuScript.mIsSlide1 = false;
		UIManager.Instance.mMainMenuScript.mIsSlide2 = false;
		
		
		// The title text comes from CommonType.TITLES, indexed by the enum's integer value.
		mFailInfo.text = CommonType.TITLES [(int)title];
		mFailDetl.text = infor;
		UIManager.Instance.mOpenFailScene.SetActive (true);
		UIManager.Instance.AnimPopUp (mSubBg, 0.4f);
	}

	public void closeFailScene (GameObject btn)
	{
		AudioController.Play ("button");
		UIManager.Instance.AnimDisappear(mSubBg, gameObject);
		// The flags are restored before the callback runs, so the callback sees the menu's sliding
		// state as it was before the pop-up opened.
		UIManager.Instance.mMainMenuScript.mIsSlide2 = mSaveIsSlide2;
		UIManager.Instance.mMainMenuScript.mIsSlide1 = mSaveIsSlide1;
		
		if (mOnClose != null)
		{
			mOnClose ();	
		}
		
	}

	public delegate void OnClose();
}
