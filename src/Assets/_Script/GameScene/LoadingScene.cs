/*
 * Shows a full-screen loading overlay with a star progress fill during scene changes. Instance
 * returns a single component that is kept across scene loads. Show builds the overlay once under
 * the change-scene mask and runs _Show, which fills the bar in three timed stages. _Show calls
 * onAllWhite after the first stage and onAllClear after the last, then Close tears the overlay
 * down.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 加载场景的进度条表现
/// </summary>
public class LoadingScene : MonoBehaviour {

	public GameObject mInstUI{get;set;}
	
	private UISprite mProgressBar;
	private GameObject mBg;
	
	private UIPanel mPanel;
	
	private static LoadingScene mInstance;
	/// <summary>
	/// Reuses any existing LoadingScene, otherwise adds one to the GameManager object, creating
	/// that object if it is absent.
	/// </summary>
	public static LoadingScene Instance() 
	{
		if (mInstance == null)
		{
	        mInstance = GameObject.FindObjectOfType(typeof(LoadingScene)) as LoadingScene;
	        if (mInstance == null) {
	            GameObject container = GameObject.Find("GameManager");
	            if (container == null) {
	                container = new GameObject("GameManager");
	            }
	            mInstance = container.AddComponent(typeof (LoadingScene)) as LoadingScene;
	        }
	        DontDestroyOnLoad(mInstance.gameObject);
		}
        return mInstance;
	}
	
	private float mPercent;
	
	/// <summary>
	/// 显示
	/// </summary>
	public void Show(UIManager.MaskCallBack onAllWhite, UIManager.MaskCallBack onAllClear)
	{
		// The overlay is built only when none exists, but _Show is started on every call.
		if (mInstUI == null)
		{
			mInstUI = GameObject.Instantiate((Resources.Load("scene/scene_loading") as GameObject)) as GameObject;
			if (mBg == null)
			{
				mBg = wlUtil.Find(UIManager.Instance.mChangeSceneMask.gameObject, "bg");
			}
            GameObject rstar = wlUtil.Find(mInstUI, "rstar");
            iTween.RotateBy(rstar, iTween.Hash("z", 1, "looptype", iTween.LoopType.loop, "time", 1f, "easetype", iTween.EaseType.linear));
			
			UIManager.Instance.mChangeSceneMask.alpha = 1;
			mBg.SetActive(false);
			UIManager.Instance.mChangeSceneMask.gameObject.SetActive(true);
			// 把正在加载的界面的东西设置到LoadingScene上
			mInstUI.transform.parent = UIManager.Instance.mChangeSceneMask.transform;
			mInstUI.transform.localPosition = Vector3.zero;
			mInstUI.transform.localScale = Vector3.one;
			
			// 设置宽度，填充整个屏幕
			UITexture t = mInstUI.GetComponent<UITexture>();
			t.width = UIManager.Instance.ScreenWidth;
			t.height = UIManager.Instance.ScreenHeight;
			
			mProgressBar = wlUtil.Find(mInstUI, "star").GetComponent<UISprite>();
			// The bar scales with screen width against a 720 baseline, so a screen 1080 wide gives
			// 1.5.
			float scale = UIManager.Instance.ScreenWidth / 720f;
			mProgressBar.transform.localScale = new Vector3(scale, scale, scale);
			
		}
		StartCoroutine(_Show(onAllWhite, onAllClear));
	}
	
	public void Close()
	{
		if (mInstUI == null)
		{
			return;
		}
		UIManager.Instance.mChangeSceneMask.gameObject.SetActive(false);
		// Restores the mask background hidden in Show.
		mBg.SetActive(true);
        GameObject.Destroy(mInstUI);
        mInstUI = null;
        mProgressBar = null;
	}
	
	private IEnumerator _Show(UIManager.MaskCallBack onAllWhite, UIManager.MaskCallBack onAllClear)
	{
		
		float dt = 0.5f;
		float percent = 0.33f;
		
		mProgressBar.fillAmount = 0;
		
		// iTween calls OnProgressChange by name on this object at each update with the
		// interpolated value.
		iTween.ValueTo(mInstUI, iTween.Hash("from", 0f, "to", percent, "time", dt,"onupdate", "OnProgressChange", "onupdatetarget", gameObject));
    	yield return new WaitForSeconds(dt);
    	
       	if (onAllWhite != null)
       	{
       		onAllWhite();
       	}
		
		iTween.ValueTo(mInstUI, iTween.Hash("from", percent, "to", 0.7f, "time", dt,"onupdate", "OnProgressChange", "onupdatetarget", gameObject));
		
		// The 0.33 to 0.7 tween runs while unused resources are released. dt counts down by each
		// fixed step, so if release takes 0.2 s the remaining 0.3 s is still waited and the tween
		// finishes before the next stage.
		AsyncOperation ao = wlUtil.ReleaseUnusedResources();
		while (!ao.isDone)
		{
			yield return new WaitForFixedUpdate();
			dt -= Time.fixedDeltaTime;
		}
		if (dt > 0)
		{
			yield return new WaitForSeconds(dt);
		}
		
		// 等动画播完
		while (UIManager.Instance.IsPauseMask())
		{
			yield return new WaitForFixedUpdate();
		}
		
		// The player stays paused during the final 0.7 s fill to 1.
		Player.Instance.isPause = true;
		iTween.ValueTo(mInstUI, iTween.Hash("from", 0.7f, "to", 1f, "time", 0.7f,"onupdate", "OnProgressChange", "onupdatetarget", gameObject));
		yield return new WaitForSeconds(0.7f);
		
		Player.Instance.isPause = false;
       	if (onAllClear != null)
       	{
       		onAllClear();
       	}
		Close();
		
	}
	
	private void OnProgressChange(float v)
	{
		mProgressBar.fillAmount = v;
	}
}
