using UnityEngine;
using System.Collections;

public class PayManager : MonoBehaviour
{
    private string[] mString;
    private bool mIsCallBack;
    public enum EN_Provider
    {
        YiDong = 0,
        LianTong,
        DianXin,
        SanLiuLing,
        Null,
    }
    public EN_Provider mProvider = EN_Provider.Null;

    //单例模式
    private static PayManager mInstance = null;
    public static PayManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<PayManager>();
                if (mInstance == null)
                {
                    GameObject managerGO = GameObject.Find("GameManager");
                    if (managerGO == null)
                        managerGO = new GameObject("GameManager");
                    mInstance = managerGO.AddComponent<PayManager>();
                }
                DontDestroyOnLoad(mInstance.gameObject);
            }

            return mInstance;
        }
    }

    //初始化
    public void Init()
    {
        #if UNITY_ANDROID
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("SetUnityProvider", new object[] { string.Empty });
            }
        }
        #endif
    }

    public bool IsCallBack()
    {
        return mIsCallBack;
    }

    //切换场景调用；调用完成之后进行回传的接口
    public void Pay(CommonType.PayType payType)
    {
        #if UNITY_ANDROID
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                mIsCallBack = false;

                if (mString == null)
                {
                    mString = new string[2];
                }
                Pay.pay theCfg = DataManager.Instance.pay.Get(((int)payType).ToString());
                switch (mProvider)
				{
					case EN_Provider.YiDong:
						mString[0] = theCfg.prop_id[0];
						break;
					case EN_Provider.LianTong:
						mString[0] = theCfg.prop_id[1];
						break;
					case EN_Provider.DianXin:
						mString[0] = theCfg.prop_id[2];
						break;
					case EN_Provider.SanLiuLing:
						mString[0] = theCfg.prop_id[4];
						break;
					case EN_Provider.Null:
						mString[0] = string.Empty;
						break;
				}
				mString[1] = theCfg.desc;

				//调用安卓的方法
                jo.Call("StartActivity0", mString);
            }
        }
        #endif
    }

    private IEnumerator _DefaultCallback(string v)
    {
        yield return new WaitForSeconds(0.1f);
        SetCallBack(v);
    }

    //回掉函数
    public void SetCallBack(string result)
    {
        if (result.CompareTo("yes") == 0)
        {
            mIsCallBack = true;
            UIManager.Instance.mChargeFlag = true;
        }
        else
        {
            mIsCallBack = true;
            UIManager.Instance.mChargeFlag = false;
        }
    }

    public void sdksdksdk(string name)
    {
        Debug.Log(name);
    }

    public void SetProvider(string provider)
    {
        if (provider == "1")
        {
            mProvider = EN_Provider.YiDong;
        }
        else if (provider == "2")
        {
            mProvider = EN_Provider.LianTong;
        }
        else if (provider == "3")
        {
            mProvider = EN_Provider.DianXin;
        }
        else if (provider == "4")
        {
            mProvider = EN_Provider.SanLiuLing;
        }
        else
        {
            mProvider = EN_Provider.Null;
        }
    }

    public void QuitGameByYD()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ExitByYD", new object[] { string.Empty });
            }
        }
    }

    public void QuitGameByDX()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("ExitByDX", new object[] { string.Empty });
            }
        }
    }

    public void QuitGameByYDCallBack(string result)
    {
        if (result == "yes")
        {
            Application.Quit();
        }
        else if (result == "no")
        {
            
        }
    }
}
