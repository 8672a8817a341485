/*
 * Drives the account registration screen and the login that follows it, in a Unity UI built with
 * NGUI-style widgets. Init wires the widgets and fills a random name from two name-part lists.
 * show or the confirm button starts a network login. The login callbacks copy server data into
 * User.Instance, set the VIP badge and pass to OnRegister. OnRegister uses mIsFirstReg (0, then 1,
 * then 2) so the loading screen and the first result screen are each handled once, and it may
 * offer to restore recovery data saved by OnLogin2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//此为注册界面和注册函数
public class RegisterAccount : MonoBehaviour
{
    GameObject mBox;
    UILabel mPlayerName;
    UISprite mRandBtn;
    UISprite mConfirmBtn;
    /// <summary>
    /// Set true before each test login in _sen and cleared by OnLoginTest whenever the callback
    /// arrives, so _sen can wait on it; testFlag, by contrast, is cleared only when that login
    /// succeeds.
    /// </summary>
    private bool TestFlag = false;

    public UILabel mVIPLabel
    {
        get;
        set;
    }

    bool testFlag;

    /// <summary>
    /// Registration stage: 0 before any result, 1 once the loading screen has been hidden, 2 once
    /// the success or failure screen has been shown; OnLogin hides loading again on failure only at
    /// stage 2.
    /// </summary>
    public int mIsFirstReg
    {
        get;
        set;
    }

    List<string> mType;
    List<string> mName;
    List<int> mRandNumbers;
    UIInput t;
    UITexture mBackgroundImage;
    /// <summary>
    /// Filled only by OnLogin2 from the login reply and read by OnRegister and CallBackRecoverData;
    /// a null or "0" value means there is nothing to restore.
    /// </summary>
    string mRecoverData;
    string mPID;
    string mPWD;
    ActionResult mActionResult;

    /// <summary>
    /// Must run before createName, randomName or uploadName, because it fills mType and mName and
    /// finds the widgets they use.
    /// </summary>
    public void Init()
    {
        mIsFirstReg = 0;
        mVIPLabel = wlUtil.Find(UIManager.Instance.mVipFlag, "Label").GetComponent<UILabel>();
        mPlayerName = wlUtil.Find(UIManager.Instance.mRegisterAccount, "sub_bg/input_box/input_here").GetComponent<UILabel>();
        mPlayerName.GetComponent<UILabel>().text = Localization.Get("lbl_ngui_qqgmz");
        mRandBtn = wlUtil.Find(UIManager.Instance.mRegisterAccount, "sub_bg/random").GetComponent<UISprite>();
        mConfirmBtn = wlUtil.Find(UIManager.Instance.mRegisterAccount, "button").GetComponent<UISprite>();
        wlUtil.Find(UIManager.Instance.mRegisterAccount, "button/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_qd");

        mType = new List<string>();
        mName = new List<string>();
        mType.AddRange(DataManager.Instance.Names.mType);
        mName.AddRange(DataManager.Instance.Names.mName);
        // Needs mType and mName filled just above; with either list empty, createName would index
        // an empty list and throw.
        mPlayerName.text = createName();
        t = wlUtil.Find(UIManager.Instance.mRegisterAccount, "sub_bg/input_box").GetComponent<UIInput>();

        // Each edit of the input is checked against every entry of the sensitive word list; the
        // first word found in the label text clears the whole input and stops the scan.
        EventDelegate.Add(t.onChange, delegate()
        {
            for (int i = 0; i < DataManager.Instance.sensitive.mList.Count; i++)
            {
                if (mPlayerName.text.Contains(DataManager.Instance.sensitive.mList[i].words))
                {
                    t.value = string.Empty;
                    break;
                }
            }
        });

        UIEventListener.Get(mRandBtn.gameObject).onClick = randomName;
        UIEventListener.Get(mConfirmBtn.gameObject).onClick = uploadName;

        mBackgroundImage = wlUtil.Find(UIManager.Instance.mRegisterAccount, "bg_image_other").GetComponent<UITexture>();
        mBackgroundImage.mainTexture = Resources.Load("ui/mainmenubg2") as Texture;
        // Stretches the background to the full screen size reported by UIManager, whatever the
        // texture's own size.
        mBackgroundImage.SetDimensions(UIManager.Instance.ScreenWidth, UIManager.Instance.ScreenHeight);
    }

    public void show()
    {
        Debug.Log("CommonType.ChestType.Cash.ToString(): " + CommonType.ChestType.Cash.ToString());
        wlUtil.Find(UIManager.Instance.UIRoot, "otherui").SetActive(true);
        // Without loaded user data no login is attempted: the role menu is hidden and the download
        // flag is raised instead.
        if (!User.Instance.mIsLoadSuccess)
        {
            wlUtil.Find(UIManager.Instance.mMainMenus, "menurole").SetActive(false);
            GameManager.Instance.mDownload = true;
            Debug.Log("1111");
            return;
        }
        // Uses OnLogin2, which also keeps any recovery data from the reply, unlike the OnLogin
        // path taken from the confirm button.
        NetworkManager.Instance.Login(OnLogin2);
        Debug.Log("login called");
    }

    //获取随机的名字
    public string createName()
    {
        string str;
        int randSum = UnityEngine.Random.Range(0, mType.Count);
        str = mType[randSum];
        randSum = UnityEngine.Random.Range(0, mName.Count);
        str += mName[randSum];
        return str;
    }

    private void randomName(GameObject btn)
    {
        AudioController.Play("button");
        mPlayerName.text = createName();
    }

    //此函数为上传名字，并入加载界面
    private void uploadName(GameObject btn)
    {
        AudioController.Play("button");
        // The typed name is saved locally before the login starts; on success AfterOnLogin
        // replaces it with the server's "Name" value.
        User.Instance.username = mPlayerName.text;
        User.Instance.Save();
        UIManager.Instance.ShowLoading();
        UIManager.Instance.mRegisterAccount.SetActive(false);
        UIManager.Instance.mMainMenuScript.mIsSlide1 = true;
        NetworkManager.Instance.Login(OnLogin);
    }

    /// <summary>
    /// Repeats 10660 times: create a fresh local user with a random name, log in, wait, and on
    /// success send message 20019 with a random score. Score bands by index: 0 to 9 draw from
    /// 200000 to 499999, 10 to 109 from 100000 to 199999, 110 to 609 from 50000 to 99999, 610 to
    /// 10609 from 20000 to 49999, and 10610 to 10659 from 0 to 19999.
    /// </summary>
    IEnumerator _sen()
    {
        int min = 0;
        int max = 0;
        mRandNumbers = new List<int>();
        int no = 0;
        for (int i = 0; i < 10660; i++)
        {
            if (i == 0)
            {
                min = 200000;
                max = 500000;
            }
            else if (i == 10)
            {
                min = 100000;
                max = 200000;
            }
            else if (i == 110)
            {
                min = 50000;
                max = 100000;
            }
            else if (i == 610)
            {
                min = 20000;
                max = 50000;
            }
            else if (i == 10610)
            {
                min = 0;
                max = 20000;
            }
            TestFlag = true;
            testFlag = true;
            User.Instance.vanish();
            User.Instance.username = createName();
            User.Instance.Save();
            NetworkManager.Instance.Login(OnLoginTest);
            // Polls every 0.1 seconds until OnLoginTest clears TestFlag, so logins run one at a
            // time.
            while (TestFlag)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (!testFlag)
            {
                ActionParam para = new ActionParam();
                no = UnityEngine.Random.Range(min, max);
                while (true)
                {
                    // List.Find returns 0 for int when nothing matches, so a positive draw is kept
                    // only if no earlier score equals it; otherwise a new number is drawn.
                    if (mRandNumbers.Find((int v) => { return(v.CompareTo(no) == 0); }) <= 0)
                    {
                        mRandNumbers.Add(no);
                        break;
                    }
                    no = UnityEngine.Random.Range(min, max);
                }
                para["NewScore"] = no;
                // Role id is 1001 to 1004, since the upper bound is excluded.
                para["RoleId"] = UnityEngine.Random.Range(1001, 1005);
                para["NewScoreTm"] = DateTime.Now.ToString();
                Net.Instance.Send(20019, null, para, true);
            }
        }
    }

    public void OnLoginTest(bool result, ActionResult actionResult)
    {
        TestFlag = false;
        if (result)
        {
            testFlag = false;
        }
    }

    //登陆回调
    public void OnLogin(bool result, ActionResult actionResult)
    {
        // The failure branch still runs OnRegister(false, null), which shows the network failure
        // screen at stage 1; the loading screen shown by uploadName is hidden here only when the
        // stage is already 2.
        Debug.Log("login " + result);
        if (result)
        {
            AfterOnLogin(actionResult);
        }
        else
        {
            UIManager.Instance.mFindPreciousScript.InitStart(User.Instance.findPreciousTimes);
            OnRegister(false, null);
            if (mIsFirstReg == 2)
            {
                UIManager.Instance.HideLoading();
            }
        }
    }

    public void OnLogin2(bool result, ActionResult actionResult)
    {
        if (result)
        {
            // The recovery fields must be stored before AfterOnLogin, because AfterOnLogin calls
            // OnRegister, which reads mRecoverData to decide whether to offer a restore.
            mActionResult = actionResult;
            mRecoverData = actionResult.Get<string>("RecoveryData");
            mPID = actionResult.Get<string>("PID");
            mPWD = actionResult.Get<string>("PWD");
            AfterOnLogin(actionResult);
            NetworkManager.Instance.ReSendLastCheckOrder();
        }
        else
        {
            UIManager.Instance.mFindPreciousScript.InitStart(User.Instance.findPreciousTimes);
            OnRegister(false, null);
        }
    }

    /// <summary>
    /// On confirmation the server credentials go to PlayerPrefs and user.dat is deleted and
    /// rewritten with the recovery data, then reloaded before the application quits.
    /// </summary>
    private void CallBackRecoverData(bool result)
    {
        if (result)
        {
            PlayerPrefs.SetString("Pid", mPID);
            PlayerPrefs.SetString("Password", mPWD);
            wlFile.Instance.deleteUserInfo(wlFile.GetWritePath() + "/user.dat");
            wlFile.Instance.Write(wlFile.GetWritePath() + "/user.dat", mRecoverData);
            User.Instance.Load();
            Application.Quit();
        }
    }

    //注册回调
    public void OnRegister(bool result, ActionResult actionResult)
    {
        // The first call of any kind hides the loading screen and moves the stage to 1; later
        // calls skip this.
        if (mIsFirstReg == 0)
        {
            mIsFirstReg = 1;
            UIManager.Instance.HideLoading();
        }

        if (result)
        {
            // Marks the user registered and saves it each time a success arrives, even after the
            // stage reaches 2.
            User.Instance.registerFlag = 1;
            User.Instance.Save();
            // Only the first result at stage 1 closes the register screen and shows the check-in
            // screen with the login reply; later successes change no screens.
            if (mIsFirstReg == 1)
            {
                mIsFirstReg = 2;
                UIManager.Instance.mRegisterAccount.SetActive(false);
                UIManager.Instance.mMainMenuScript.mIsSlide1 = true;
                UIManager.Instance.mQianDaoScript.show(actionResult);
            }
        }
        else
        {
            // A failure at stage 1 closes the register screen and shows the network failure box,
            // whose close action is OnCloseTroubleNet.
            if (mIsFirstReg == 1)
            {
                mIsFirstReg = 2;
                UIManager.Instance.mRegisterAccount.SetActive(false);
                UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, Localization.Get("lbl_ngui_wngz"), OnCloseTroubleNet);
            }
            Debug.Log("2222");
            GameManager.Instance.mDownload = true;
        }

        // Runs after either branch, so the restore prompt can appear after a success or a failure,
        // whenever recovery data other than "0" is held.
        if (mRecoverData != null && mRecoverData.CompareTo("0") != 0)
        {
            UIManager.Instance.MsgBox(CommonType.TitleType.SYS_INFO, "确定要恢复本地数据吗？", CallBackRecoverData);
        }
    }

    private void OnCloseTroubleNet()
    {
        // Restores the slide flag saved by the failure screen before the main scene is shown
        // again.
        UIManager.Instance.mMainMenuScript.mIsSlide1 = UIManager.Instance.mOpenFailSceneScript.getSaveIsSlide1();
        UIManager.Instance.mMainMenuScript.showMainScene();
    }

    /// <summary>
    /// Reads the "result" field of a reply, where 0 means success; a null reply is logged as an
    /// error.
    /// </summary>
    private void AfterUpdateLocal(ActionResult actionResult)
    {
        if (actionResult == null)
        {
            Debug.Log("update localization error!");
            return;
        }

        int result = actionResult.Get<int>("result");
        if (result == 0)
        {
            Debug.Log("update localization succeed!");
        }
        else
        {
            Debug.Log("update localization failed!");
        }
    }

    public void AfterOnLogin(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            User.Instance.SetVisualMaxScore(actionResult.Get<int>("MaxScore"));
            User.Instance.ClearLocalMaxScore();
            string serverTime = actionResult.Get<string>("ServerTime");
            // A stored date of "0" counts as unset. Any textual difference from the server time,
            // such as "2" vs "3", resets the daily challenges to 5 and find-treasure uses to 0;
            // both branches then store the server time.
            if (string.Compare(User.Instance.lastDate, "0") != 0 && string.Compare(User.Instance.lastDate, serverTime) != 0)
            {
                User.Instance.challengeSum = 5;
                User.Instance.findPreciousTimes = 0;
                User.Instance.lastDate = serverTime;
            }
            else
            {
                User.Instance.lastDate = serverTime;
                Debug.Log(serverTime);
                Debug.Log(DateTime.Now.ToString("yyyy-MM-dd"));
            }

            User.Instance.username = actionResult.Get<string>("Name");
            User.Instance.mCurFriendOnline = actionResult.Get<int>("FriendSum");

            int VIPlevel = actionResult.Get<int>("VIPlevel");
            // Levels 1 to 5 show the badge with that digit; any other value, including 0, hides
            // the badge.
            switch (VIPlevel)
            {
                case 1:
                    mVIPLabel.text = "1";
                    UIManager.Instance.mVipFlag.SetActive(true);
                    break;
                case 2:
                    mVIPLabel.text = "2";
                    UIManager.Instance.mVipFlag.SetActive(true);
                    break;
                case 3:
                    mVIPLabel.text = "3";
                    UIManager.Instance.mVipFlag.SetActive(true);
                    break;
                case 4:
                    mVIPLabel.text = "4";
                    UIManager.Instance.mVipFlag.SetActive(true);
                    break;
                case 5:
                    mVIPLabel.text = "5";
                    UIManager.Instance.mVipFlag.SetActive(true);
                    break;

                default:
                    UIManager.Instance.mVipFlag.gameObject.SetActive(false);
                    break;
            }

            // Find-treasure is reset with the possibly refreshed count before OnRegister runs, and
            // request 20015 is sent after it with the active-scene script's GraspActiveInfo as its
            // handler.
            UIManager.Instance.mFindPreciousScript.InitStart(User.Instance.findPreciousTimes);
            OnRegister(true, actionResult);
            Net.Instance.Send(20015, UIManager.Instance.mActiveSceneScript.GraspActiveInfo, null, true);
        }
        else
        {
            UIManager.Instance.mFindPreciousScript.InitStart(User.Instance.findPreciousTimes);
            // -1 marks the friend count as unknown when no reply came.
            User.Instance.mCurFriendOnline = -1;
            OnRegister(false, null);
        }
    }

    /// <summary>
    /// Joins the notification titles and contents into two "#"-separated strings, such as "a#b#c",
    /// and passes them to the Java method sendNotification on Unity's current Android activity.
    /// Both lists must hold at least one entry, since index 0 is read before the loops.
    /// </summary>
    public void Notification()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {//通过类名找到类：java文件名 com.unity3d.player.UnityPlayer

            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))//获取静态的属性currentActivity
            {
                List<string> contents = DataManager.Instance.dataNotification.mContents;
                List<string> clickTitles = DataManager.Instance.dataNotification.mClickTitles;

                string sClickTitles = clickTitles[0];
                string sContents = contents[0];
                for (int i = 1; i < clickTitles.Count; i++)
                {
                    sClickTitles += "#";
                    sClickTitles += clickTitles[i];
                }
                for (int i = 1; i < contents.Count; i++)
                {
                    sContents += "#";
                    sContents += contents[i];
                }

                object[] args = new object[2] { sClickTitles, sContents };
                jo.Call("sendNotification", args);

            }
        }
    }

    /// <summary>
    /// Same reply handling as AfterOnLogin but lighter: on a new date only challengeSum is reset,
    /// and it calls neither OnRegister nor the 20015 request.
    /// </summary>
    public void AfterLoginInGame(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            User.Instance.SetVisualMaxScore(actionResult.Get<int>("MaxScore"));
            User.Instance.ClearLocalMaxScore();
            string serverTime = actionResult.Get<string>("ServerTime");
            if (string.Compare(User.Instance.lastDate, "0") != 0 && string.Compare(User.Instance.lastDate, serverTime) != 0)
            {
                User.Instance.challengeSum = 5;
                User.Instance.lastDate = serverTime;
            }
            else
            {
                User.Instance.lastDate = serverTime;
            }

            User.Instance.username = actionResult.Get<string>("Name");
            User.Instance.mCurFriendOnline = actionResult.Get<int>("FriendSum");

            int VIPlevel = actionResult.Get<int>("VIPlevel");
            switch (VIPlevel)
            {
                case 1:
                    mVIPLabel.text = "1";
                    UIManager.Instance.mVipFlag.SetActive(true);
                    break;
                case 2:
                    mVIPLabel.text = "2";
                    UIManager.Instance.mVipFlag.SetActive(true);
                    break;
                case 3:
                    mVIPLabel.text = "3";
                    UIManager.Instance.mVipFlag.SetActive(true);
                    break;
                case 4:
                    mVIPLabel.text = "4";
                    UIManager.Instance.mVipFlag.SetActive(true);
                    break;
                case 5:
                    mVIPLabel.text = "5";
                    UIManager.Instance.mVipFlag.SetActive(true);
                    break;

                default:
                    UIManager.Instance.mVipFlag.gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            User.Instance.mCurFriendOnline = -1;
        }
    }

    /// <summary>
    /// Reads "Sum" pairs named by index; for Sum 2 it reads Key0 with Price0, then Key1 with
    /// Price1, passing each to User.Instance.UpdateDealPrice. A null reply changes nothing.
    /// </summary>
    private void AfterUpdateShopPrice(ActionResult actionResult)
    {
        if (actionResult != null)
        {
            int sum = actionResult.Get<int>("Sum");

            for (int i = 0; i < sum; i++)
            {
                string key = actionResult.Get<string>("Key" + i.ToString());
                int price = actionResult.Get<int>("Price" + i.ToString());
                User.Instance.UpdateDealPrice(key, price);
            }
        }
    }

}
