/*
 * Adds one energy point every five minutes up to 5, shows the time left until the next point on
 * the energy bar, and sells a full refill. Init must run to find the widgets; until then Update
 * returns early. A tap goes to BuyEnergy, which either asks the player to confirm a diamond
 * purchase, handled in confirmBuy, or opens the payment flow answered by ChargeCallBack. A
 * confirmed purchase and a successful payment both end in FillEnergy.
 */
using UnityEngine;

public class AddEnergy : MonoBehaviour {
    #region adver
    public GameObject mPhysicalPower { get; set; }
    public UILabel mMinuteRest { get; set; }

    private User mUser = User.Instance;


    public int mFillEnergyDiamNum
    {
        get
        {
            int fillEnergyDiamNum = mUser.GetDealPrice(CommonType.AllDealPriceKeys.FillEnergyDiamonds);
            // A negative configured price counts as unset, and the price falls back to 10.
            return fillEnergyDiamNum >= 0 ? fillEnergyDiamNum : 10;// 如果未配置消费，缺省为10钻
        }
    }

    private long mCurTime;
    private int mRest;
    public GameObject mbg { get; set; }

    public long mLastTime { get; set; }

    // Use this for initialization
    void Start () {
		// Restores the last regeneration time from the saved user data.
		mLastTime = long.Parse(mUser.localTime);
	}
	
	// Update is called once per frame
	void Update () {
        if (mMinuteRest == null)
            return;
        mCurTime = (long)SystemTime.time;
        int energy = mUser.GetEnergy();
        // Adds one point for each full 5 minutes that has passed and stops at 5. Example: 700 s
        // since mLastTime gives t = 2. The timer then restarts from now, so the 100 s remainder
        // does not count toward the next point.
        if (mCurTime - mLastTime >= 5 * 60L && energy < 5)
        {
            int t = (int)((mCurTime - mLastTime) / (5 * 60L));
            for (int i = 0; i < t; ++i)
            {
                energy = mUser.IncreaseEnergy();
                if (energy >= 5)
                    break;
            }
            mLastTime = mCurTime;
            mUser.localTime = mCurTime.ToString();
            mUser.Save();
        }
        if (energy == 5)
        {
            mMinuteRest.gameObject.SetActive(false);
        }
        else
        {
            // Seconds until the next point are 300 minus the time since mLastTime; after 120 s
            // this gives 180, shown as 03:00.
            mRest = (int)(5 * 60L - mCurTime + mLastTime);
            mMinuteRest.text = string.Format("{0:00}:{1:00}", mRest / 60, mRest % 60);

            mMinuteRest.gameObject.SetActive(true);
        }
    }






    

   


    #endregion
    public void Init()
    {
        mPhysicalPower = wlUtil.Find(UIManager.Instance.UIRoot, "mainmenu/money_bar/cur_physicalpower");
        mMinuteRest = wlUtil.Find(mPhysicalPower, "minute").GetComponent<UILabel>();
        mbg = wlUtil.Find(mPhysicalPower, "bg");
        mbg.SetActive(false);
        mMinuteRest.gameObject.SetActive(false);
        UIEventListener.Get(mPhysicalPower).onClick = BuyEnergy;
    }

    public void BuyEnergy(GameObject btn)
    {
        DCEvent.onEvent("点体力槽按钮");
        AudioController.Play("button");
        if (mUser.GetEnergy() >= 5)
        {
            // 体力值大于等于5不能补充体力
            UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_tlzm"), null/*体力值大于等于5不能补充体力*/);

            return;
        }
        // 不是直接补充 是钻石不足时转到麻将支付，再转到补充
        if (mUser.GetCash() >= mFillEnergyDiamNum)
        {
            // A null btn means the call came from code, and the analytics source then follows the
            // current stage instead of naming the button.
            if (btn == null)
                DCItem.buy("体力", "体力", (int)1, 1L, "钻石", StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.FIND_PRECIOUS ? "寻宝" : "关卡");
            else
                DCItem.buy("体力", "体力", (int)1, 1L, "钻石", "体力按钮");

            UIManager.Instance.MsgBox(CommonType.TitleType.SYS_INFO, Localization.Get("lbl_ngui_zxzssg"), confirmBuy);
        }
        else
        {
            if (btn == null)
                DCItem.buy("体力", "体力", (int)1, 1L, "RMB", StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.FIND_PRECIOUS ? "寻宝" : "关卡");
            else
                DCItem.buy("体力", "体力", (int)1, 1L, "RMB", "体力按钮");
            UIManager.Instance.ChargeMoney(CommonType.PayType.ENERGY, ChargeCallBack, null, null);
        }
    }

    #region 支付与真正补充体力分开
    public void confirmBuy(bool result)
    {

        if (result)
        {
            mUser.SubCash(mFillEnergyDiamNum);
            mUser.FillEnergy();
            // Restarts the regeneration timer from the time read by the last Update.
            mLastTime = mCurTime;
            mUser.localTime = mCurTime.ToString();
        }
    }
    #endregion
    /// <summary>
    /// A successful payment fills the energy without taking any diamonds.
    /// </summary>
    private void ChargeCallBack(bool result, CommonType.PayType iap_id, object param1, object param2)
    {
        UIManager.Instance.HideLoading();

        if (result)
        {
            // 充值成功，才能交易
            // 充值钻石购买成功
            mUser.FillEnergy();
        }
    }
}
