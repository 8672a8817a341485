/*
 * Runs the in-game HUD: Init looks up every child widget by path, caches it and records its
 * resting position, and each frame Update eases the experience bar, opens the pause menu on
 * Escape, and advances the task bar while mIsNeedUpdateTask is set. Nearly all motion is done with
 * iTween, whose callbacks are named by string and resolved on this component, so methods such as
 * _ShowAddScoreEffect, OnUpdatePowerBanner or _ShowTips are reached only through those hashes. The
 * three prop buttons share mPropDate and mEquipment with UseProp and the purchase callbacks
 * NoCashCallBack, BuyPropByCash and BuyPropByCoin. The boss entrance lowers music volume and
 * restores it in ResumeVolume or OnBackMain. Init must run before Update or any other method,
 * since mPlayer and the widgets are only assigned there.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// HUD controller for a run; Start only enables pausing, and every widget reference comes from Init
/// rather than from the inspector.
/// </summary>
public class GameScene : MonoBehaviour
{
    private Player mPlayer;
    public Vector3 SCREEN_CENTER_POINT = new Vector3(0.95f, -1.2f, 0); // 屏幕中心点
    private UISprite mTargetBoxBg;
    public UILabel mTaskName { get; set; }
    public UISprite mIcon { get; set; }
    /// <summary>
    /// Off-screen start of the friend/task panel: Init sets it to mToPos shifted right by 1.8 times
    /// the panel's width; both positions go to UIManager.ShowNext.
    /// </summary>
    public Vector3 mFromPos { get; set; }
    /// <summary>
    /// Resting local position of the friend/task panel, captured in Init before the panel is
    /// hidden.
    /// </summary>
    public Vector3 mToPos { get; set; }
    public GameObject mShield { get; set; }
    public GameObject mCleaner { get; set; }
    public GameObject mMulti { get; set; }
    /// <summary>
    /// World positions of the three prop buttons, filled in Init in the order shield, multi,
    /// cleaner (indices 0, 1, 2).
    /// </summary>
    public Vector3[] mPropPos { get; set; }
    public UILabel mShieldNum { get; set; }
    public UILabel mCleanerNum { get; set; }
    public UILabel mMultiNum { get; set; }

    /// <summary>
    /// Badge sprites behind the prop counts; UpdatePropNum and the Use handlers hide them together
    /// with the count label when the count reaches 0.
    /// </summary>
    public UISprite mShieldNumMark { get; set; }
    public UISprite mCleanerNumMark { get; set; }
    public UISprite mMultiNumMark { get; set; }

    public UISprite mExpBar { get; set; }
    public InitSpeedScene mInitSpeedPanel { get; set; }
    public GameObject mFriendPanel { get; set; }
    /// <summary>
    /// Popup pool for score numbers, initialised in Init from the addscore sprite with a count of
    /// 10; Get returning null means none is free and the effect is skipped.
    /// </summary>
    public Pool mPool { get; set; }
    public UISprite mTips { get; set; }
    public UISprite mTipsLabel { get; set; }
    public UISprite mTipsPic { get; set; }
    public Vector3 mTipsLabelPos { get; set; }
    public Vector3 mTipsPicPos { get; set; }
    public GameObject mBossAppear { get; set; }
    public GameObject mBoss { get; set; }
    public UITexture mBassAvatar { get; set; }
    public GameObject mBossSpeak { get; set; }
    public GameObject mBossBox { get; set; }
    public GameObject mBossName { get; set; }
    public GameObject mBossName1 { get; set; }
    public GameObject mBossSpace { get; set; }
    public GameObject mHp { get; set; }
    public UILabel mHpNum { get; set; }
    public GameObject mHpSlot { get; set; }
    public UISprite mHpScript { get; set; }
    public UISprite mHpEffect { get; set; }
    public UISprite mHpDesc { get; set; }
    public UISprite mPowerBannerScript { get; set; }
    public GameObject mPause { get; set; }
    public GameObject mQTE { get; set; }
    public GameObject mDescription { get; set; }
    public GameObject mArrow { get; set; }
    public GameObject mHand { get; set; }
    public GameObject mQteBg { get; set; }
    public GameObject mTaskProgressBar { get; set; }
    public UISprite mTaskProgress { get; set; }
    public UISprite[] mCapsule { get; set; }
    public GameObject mTaskNumBox { get; set; }
    public UILabel mTaskNum { get; set; }
    /// <summary>
    /// Base fill of the task bar; UpdateTaskProgress adds a phase-dependent share of the item fill
    /// on top of it, and SetTaskProgress resets it to 0.
    /// </summary>
    public float mTaskProgressFill { get; set; }
    /// <summary>
    /// Resting local position of the task number box, captured in Init.
    /// </summary>
    public Vector3 mTaskNumBoxPos { get; set; }
    /// <summary>
    /// Origin that UpdateTaskProgress slides the number box away from; SetTaskProgress sets it back
    /// to mTaskNumBoxPos.
    /// </summary>
    public Vector3 mTaskNumBoxPriPos { get; set; }

    public GameObject mTaskFinish { get; set; }
    public Vector3 mTaskFinishPos { get; set; }
    public UISprite mTaskPic { get; set; }
    public UISprite mAddScore { get; set; }
    public wlNumber mAddScoreNum { get; set; }
    /// <summary>
    /// Equipment waiting to be bought; null means the pending purchase is the rush item (3012)
    /// rather than a shield, cleaner or multiplier.
    /// </summary>
    public GameObject mEquipment { get; set; }
    public GameObject mPowerBannerCao { get; set; }
    public GameObject mPowerBarLight { get; set; }
    public GameObject mPowerBanner { get; set; }
    public UISprite mPowerBannerIcon { get; set; }
    /// <summary>
    /// Purchase row of the prop being bought, set by a Use handler and read later by UseProp and
    /// the buy callbacks.
    /// </summary>
    public DataPurchase.DataShopItem mPropDate { get; set; }
    /// <summary>
    /// Resting positions of the boss intro pieces, captured at the end of Init after the boss x is
    /// forced to 40 and the speech x to 0; BossApear tweens back to them and BossAppearInit snaps
    /// to them.
    /// </summary>
    public Vector3 mBossPos { get; set; }
    public Vector3 mBossBoxPos { get; set; }
    public Vector3 mBossAppearPos { get; set; }
    public Vector3 mBossSpeakPos { get; set; }
    public Vector3 mArrowPos { get; set; }
    public Vector3 mHandPos { get; set; }
    public Quaternion mHandRot { get; set; }

    public UILabel mBossNameScript { get; set; }
    public UISprite mBossHpScript { get; set; }
    /// <summary>
    /// Queue of task notices handed to UIManager.ShowNext; ShowTaskProcess only starts a display
    /// when the queue was empty.
    /// </summary>
    public List<TaskManager.PlayerTask> mTasksWait { get; set; }
    /// <summary>
    /// When true, Update calls UpdateTaskProgress every frame; SetTaskProgress and __ShowTaskFinish
    /// clear it.
    /// </summary>
    public bool mIsNeedUpdateTask { get; set; }

    public UISprite mCurDistanceIcon { get; set; }
    public wlNumber mCurDistanceNum { get; set; }

    /// <summary>
    /// Boss bar fill that UpdateBossHpChangeInClick scales down as clicks accumulate.
    /// </summary>
    public float mBeforeClickFillAmount { get; set; }

    public GameObject mRoleSkillEffect { get; set; }
    public UILabel mRoleSkillEffectWords { get; set; }
    public UISprite mRoleSkillEffectPic { get; set; }
    public Vector3 mRoleSkillEffectPos { get; set; }

    public GameObject mRobotElectrodeSlot { get; set; }
    public UISprite mRobotElectrodeProgress { get; set; }
    public GameObject mRobotElectrode { get; set; }

    // Use this for initialization
    void Start()
    {
        // PressPause returns at once while CanBePause is false, so this enables the pause button,
        // Escape and the background handlers.
        CanBePause = true;
    }

    /// <summary>
    /// Opens the pause menu when the app is backgrounded during an active, unpaused run; the
    /// isPause check keeps this and OnApplicationFocus from opening it twice.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && Player.Instance.IsActive() && !Player.Instance.isPause)
        {
            PressPause(null);
        }
    }

    /// <summary>
    /// Same as OnApplicationPause but for loss of focus; either event alone is enough to pause.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus && Player.Instance.IsActive() && !Player.Instance.isPause)
        {
            PressPause(null);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Lerp with t = 4 * deltaTime closes that fraction of the gap each frame; at 60 fps t is
        // about 0.067, so the bar moves roughly 6.7% of the remaining distance per frame.
        mToPercent = mPlayer.GetLevelPercent();
        mExpBar.fillAmount = Mathf.Lerp(mExpBar.fillAmount, mToPercent, 4.0f * Time.deltaTime);
        // Escape only pauses when not already paused, when the tutorial value is 1 and when no
        // loading UI instance is shown.
        if (Input.GetKeyDown(KeyCode.Escape) && Player.Instance.isPause == false && User.Instance.GetTutorial() == 1 && LoadingScene.Instance().mInstUI == null)
        {
            PressPause(null);
        }
        if (mIsNeedUpdateTask)
        {
            UpdateTaskProgress();
        }
    }

    /// <summary>
    /// Slides the number box and fills the bar toward the stage's item fill. The phase picks the
    /// box travel and the fill share: phase 1 (and any other value) 90 and 0.17, phase 2 89 and
    /// 0.18, phase 3 91 and 0.185, phase 4 keeps 90 with 0.15. Example: phase 2, num_fill 0.5,
    /// mTaskProgressFill 0.2 gives a target fill of 0.2 + 0.09 = 0.29 and a box target 44.5 units
    /// right of mTaskNumBoxPriPos. A fixed t of 0.02 per frame makes the easing speed depend on
    /// frame rate.
    /// </summary>
    private void UpdateTaskProgress()
    {
        // Nothing is updated while the task bar is hidden, even if mIsNeedUpdateTask is set.
        if (!mTaskProgressBar.activeSelf)
        {
            return;
        }
        int phase = StageManager.Instance.GetPhase();
		float tmp = 0.17f;
        float distance = 90.0f;
        if (phase == 2)
        {
            distance = 89.0f;
            tmp = 0.18f;
        }
        else if (phase == 3)
        {
            distance = 91.0f;
            tmp = 0.185f;
        }
        else if (phase == 4)
        {
            tmp = 0.15f;
        }
        float num_fill = StageManager.Instance.GetItemNumFill();
        mTaskNum.text = ((int)StageManager.Instance.GetItemNum()).ToString();
        mTaskNumBox.transform.localPosition = Vector3.Lerp(mTaskNumBox.transform.localPosition, mTaskNumBoxPriPos + new Vector3(distance, 0.0f, 0.0f) * num_fill, 0.02f);
        mTaskProgress.fillAmount = Mathf.Lerp(mTaskProgress.fillAmount, mTaskProgressFill + num_fill * tmp, 0.02f);
    }

    /// <summary>
    /// Resets the task bar for a stage: box and finish badge back to rest, badge hidden, fill zero
    /// and per-frame updates off until mIsNeedUpdateTask is set again.
    /// </summary>
    public void SetTaskProgress(int InGameStage, int phase)
    {
        mTaskNumBox.transform.localPosition = mTaskNumBoxPos;
        mTaskNumBoxPriPos = mTaskNumBoxPos;
        mTaskFinish.transform.localPosition = mTaskFinishPos;
        mTaskFinish.transform.localScale = Vector3.one;
        mTaskFinish.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        mTaskFinish.SetActive(false);
        mTaskProgress.fillAmount = 0.0f;
        mTaskProgressFill = 0;
        // Capsules below phase - 1 get the lit sprite and the rest the unlit one; phase 3 lights
        // capsules 0 and 1, phase 1 lights none.
        for (int i = 0; i < 3; ++i)
        {
            if (i < phase - 1)
            {
                mCapsule[i].spriteName = "Capsule (4)";
            }
            else
            {
                mCapsule[i].spriteName = "Capsule (3)";
            }
        }
        if (mTaskNumBox.activeSelf)
        {
            mTaskNumBox.SetActive(false);
        }
        mIsNeedUpdateTask = false;
        // The task picture comes from the stage's gameLevel row; an empty name falls back to
        // "coinicon" before the sprite is resized to its source size.
        mTaskPic.spriteName = DataManager.Instance.gameLevel.Get(InGameStage.ToString()).task_pic;
        if (mTaskPic.spriteName == string.Empty)
        {
            mTaskPic.spriteName = "coinicon";
        }
        wlUtil.SetOriginSize(mTaskPic);
    }

    /// <summary>
    /// Puts the distance icon at half the screen width; ShowCurDistance slides it relative to
    /// wherever it sits when called.
    /// </summary>
    public void SetCurDistanceIconPos()
    {
        int width = UIManager.Instance.ScreenWidth;
        Vector3 pos = mCurDistanceIcon.transform.localPosition;
        pos.x = width * 0.5f;
        mCurDistanceIcon.transform.localPosition = pos;
    }

    /// <summary>
    /// k is one-based, so k = 1 lights mCapsule[0]; the icon grows by 0.4 over 0.3 s and a second
    /// tween delayed 0.2 s returns it to its old scale.
    /// </summary>
    public void ShowCapsuleEffect(int k)
    {
        mCapsule[k - 1].spriteName = "Capsule (4)";
        Vector3 oldscale = mCapsule[k - 1].transform.localScale;
        iTween.ScaleTo(mCapsule[k - 1].gameObject, iTween.Hash("Scale", oldscale + new Vector3(0.4f, 0.4f, 0.4f), "isLocal", true, "time", 0.3f));
        iTween.ScaleTo(mCapsule[k - 1].gameObject, iTween.Hash("Scale", oldscale, "isLocal", true, "time", 0.3f, "delay", 0.2f));
    }

    /// <summary>
    /// Drains the power banner from 1 to 0 over the given time, then PowerBarLightDisappear runs on
    /// this object.
    /// </summary>
    public void LowerPowerBanner(float time)
    {
        iTween.ValueTo(mPowerBanner, iTween.Hash("from", 1.0f, "to", 0.0f, "easeType", iTween.EaseType.linear, "onupdate", "OnUpdatePowerBanner", "time", time, "onUpdatetarget", gameObject, "oncomplete", "PowerBarLightDisappear", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Hides the bar light after a drain and, if dragons remain, re-targets the banner to the
    /// current count instead of leaving it at 0.
    /// </summary>
    void PowerBarLightDisappear()
    {
        if (mPowerBarLight.activeSelf)
        {
            mPowerBarLight.SetActive(false);
        }
        if (mPlayer.mDragonCount != 0)
        {
            UpdatePowerBanner();
        }
    }

    /// <summary>
    /// Fill is count / max clamped to 1: 3 of 4 gives 0.75, 6 of 4 gives 1; it animates from the
    /// current fill over 0.5 s through OnUpdateMagnetSlot.
    /// </summary>
    public void UpdateElectrodeSlot()
    {
        float oldFillAmount = mRobotElectrodeProgress.fillAmount;
        float newFillAmount = mPlayer.mElectrodeCount * 1.0f / mPlayer.mElectrodeMax * 1.0f;
        if (newFillAmount > 1)
        {
            newFillAmount = 1;
        }
        iTween.ValueTo(mRobotElectrodeSlot, iTween.Hash("from", oldFillAmount, "to", newFillAmount, "onupdate", "OnUpdateMagnetSlot", "time", 0.5f, "onUpdatetarget", gameObject));
    }

    void OnUpdateMagnetSlot(float fillAmount)
    {
        mRobotElectrodeProgress.fillAmount = fillAmount;
    }

    /// <summary>
    /// The iTween component on the banner is removed first so a running drain or earlier fill does
    /// not keep writing the fill against the new tween.
    /// </summary>
    public void UpdatePowerBanner()
    {
        DestroyImmediate(mPowerBanner.GetComponent<iTween>());
        float oldFillAmount = mPowerBannerScript.fillAmount;
        // Same ratio as the electrode slot: dragon count over mMaxDragonProp, clamped to 1.
        float newFillAmount = mPlayer.mDragonCount * 1.0f / mPlayer.mMaxDragonProp * 1.0f;
        if (newFillAmount > 1)
        {
            newFillAmount = 1;
        }
        iTween.ValueTo(mPowerBanner, iTween.Hash("from", oldFillAmount, "to", newFillAmount, "onupdate", "OnUpdatePowerBanner", "time", 0.5f, "onUpdatetarget", gameObject));
    }

    void OnUpdatePowerBanner(float fillAmount)
    {
        mPowerBannerScript.fillAmount = fillAmount;
    }

    /// <summary>
    /// True while the music is lowered for a boss entrance sound; ResumeVolume clears it and
    /// OnBackMain restores the volume if it is still set.
    /// </summary>
    public bool NeedResumeBossVolume { get; set; }
    /// <summary>
    /// Fills the boss labels, pushes each intro piece off screen and tweens it back to its resting
    /// position over 0.5 s. The avatar index is id - 4001, so id "4003" selects BOSS_AVATARS[2].
    /// The whole panel slides up 800 units after 2 s and stays there, so BossAppearInit must
    /// restore it before the next entrance; the offsets use +=, so they build on the current
    /// positions.
    /// </summary>
    public void BossApear(DataBoss.Boss bossData)
    {
        mBossAppear.SetActive(true);
        mBassAvatar.mainTexture = UIManager.Instance.BOSS_AVATARS[wlUtil.ToInt(bossData.id) - 4001];
        mBossName.GetComponent<UILabel>().text = Localization.Get(bossData.name1);
        mBossName1.GetComponent<UILabel>().text = Localization.Get(bossData.name1);
        mBossSpeak.GetComponent<UILabel>().text = Localization.Get(bossData.dialog);
        mBossNameScript.text = Localization.Get(bossData.name2);
        UIManager.Instance.mBossShowName.text = Localization.Get(bossData.name1);

        // Offsets: boss left by half the screen plus 200, speech right by half the screen plus 20,
        // box down 910, so each starts outside the visible area.
        mBoss.transform.localPosition += new Vector3(UIManager.Instance.ScreenWidth / -2.0f - 200.0f, 0.0f, 0.0f);
        mBossSpeak.transform.localPosition += new Vector3(UIManager.Instance.ScreenWidth / 2.0f + 20.0f, 0.0f, 0.0f);
        mBossBox.transform.localPosition += new Vector3(0.0f, -910.0f, 0.0f);
        // 移出屏幕外
        Vector3 hidePos = mBossAppear.transform.localPosition + new Vector3(0.0f, 800.0f, 0.0f);
        iTween.MoveTo(mBoss, iTween.Hash("position", mBossPos, "time", 0.5f, "easeType", iTween.EaseType.easeOutExpo, "isLocal", true));
        iTween.MoveTo(mBossSpeak, iTween.Hash("position", mBossSpeakPos, "time", 0.5f, "easeType", iTween.EaseType.easeOutExpo, "isLocal", true));
        iTween.MoveTo(mBossBox, iTween.Hash("position", mBossBoxPos, "time", 0.5f, "easeType", iTween.EaseType.easeOutExpo, "isLocal", true));
        iTween.MoveTo(mBossAppear, iTween.Hash("position", hidePos, "time", 0.5f, "delay", 2.0f, "easeType", iTween.EaseType.linear, "isLocal", true));
        iTween.ShakeRotation(mBossSpeak, iTween.Hash("amount", Vector3.one * 15, "time", 0.5f, "delay", 0.5f, "easeType", iTween.EaseType.linear));

        // The volume is saved before fading so OnBackMain and ResumeVolume can restore it.
        mOldVolume = AudioController.GetCategoryVolume("music");
        if (UIManager.Instance.mSetSceneScript.isSoundNull == false)
        {
            NeedResumeBossVolume = true;
            AudioObject audioObj = null;
            // A random entrance clip is played; music fades to 0 over 0.3 s and back after 0.3 s
            // plus the clip length, then ResumeVolume runs. With a 2 s clip the fade back starts
            // at 2.3 s and ends at 2.6 s.
            audioObj = AudioController.Play(bossData.soundEnter[UnityEngine.Random.Range(0, bossData.soundEnter.Length)], Player.Instance.mAudioTransform);
            float fadeOut = 0.3f;
            iTween.ValueTo(gameObject, iTween.Hash("from", mOldVolume, "to", 0.0f, "onupdate", "OnVolumeFade", "time", fadeOut));
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", mOldVolume, "onupdate", "OnVolumeFade", "time", fadeOut, "delay", fadeOut + audioObj.clipLength, "onComplete", "ResumeVolume", "onCompleteTarget", gameObject));
        }
    }

    /// <summary>
    /// Restores the music volume when the player leaves while the boss sound still has it lowered.
    /// </summary>
    public void OnBackMain()
    {
        if (NeedResumeBossVolume)
        {
            AudioController.SetCategoryVolume("music", mOldVolume);
        }
    }


    /// <summary>
    /// iTween update callback for both boss fades; writes the value straight into the music
    /// category.
    /// </summary>
    void OnVolumeFade(float v)
    {
        AudioController.SetCategoryVolume("music", v);
    }

    /// <summary>
    /// Runs at the end of the fade back; sets the saved volume exactly rather than relying on the
    /// last tween value.
    /// </summary>
    void ResumeVolume()
    {
        NeedResumeBossVolume = false;
        AudioController.SetCategoryVolume("music", mOldVolume);
    }

    // 舰长出现的时候被销毁 需要立即消除ITween
    public void DestroyBossAppearItween()
    {
        // Stops the tweens only; positions are left wherever the tweens reached until
        // BossAppearInit runs.
        iTween.Stop(mBossAppear);
        iTween.Stop(mBoss);
        iTween.Stop(mBossBox);
        iTween.Stop(mBossSpeak);
    }

    /// <summary>
    /// Snaps the intro pieces to the positions captured in Init and hides the panel, undoing the
    /// offsets and the 800-unit slide from BossApear.
    /// </summary>
    public void BossAppearInit()
    {
        mBossAppear.transform.localPosition = mBossAppearPos;
        mBoss.transform.localPosition = mBossPos;
        mBossBox.transform.localPosition = mBossBoxPos;
        mBossSpeak.transform.localPosition = mBossSpeakPos;
        mBossAppear.SetActive(false);
    }

    /// <summary>
    /// Negative health shows "0"; the bar eases toward health / max HP with the same 4 * deltaTime
    /// factor as the experience bar.
    /// </summary>
    public void UpdatePlayerHp()
    {
        if (mPlayer.mHealth >= 0)
        {
            mHpNum.text = ((int)mPlayer.mHealth).ToString();
        }
        else
        {
            mHpNum.text = "0";
        }
        mHpScript.fillAmount = Mathf.Lerp(mHpScript.fillAmount, Player.Instance.mHealth / Player.Instance.GetMaxHP(), Time.deltaTime * 4.0f);
    }

    /// <summary>
    /// Ignored while the boss bar is hidden; any running ValueTo on the bar is stopped so the new
    /// tween starts from the current fill. Example: 30 of 120 animates to 0.25 over 1 s.
    /// </summary>
    public void UpdateBossHpChange(int hp, int maxHp)
    {
        if (!mBossSpace.activeSelf)
        {
            return;
        }
        iTween.Stop(mBossSpace, "ValueTo");
        float oldFillAmount = mBossHpScript.fillAmount;
        float newFillAmount = hp * 1.0f / maxHp * 1.0f;
        iTween.ValueTo(mBossSpace, iTween.Hash("from", oldFillAmount, "to", newFillAmount, "onupdate", "OnUpdateBH", "time", 1.0f, "onupdatetarget", gameObject));
    }
    
    // 更新血条
    public void UpdateBossHpChangeInClick(int times, int totaltimes)
    {
        if (!mBossSpace.activeSelf)
        {
            return;
        }
        iTween.Stop(mBossSpace, "ValueTo");
        float oldFillAmount = mBossHpScript.fillAmount;
        float newFillAmount = (totaltimes - times) * 1.0f / totaltimes * mBeforeClickFillAmount;
        iTween.ValueTo(mBossSpace, iTween.Hash("from", oldFillAmount, "to", newFillAmount, "onupdate", "OnUpdateBH", "time", 1.0f, "onupdatetarget", gameObject));
    }
    
    // 更新血条
    void OnUpdateBH(float fillAmount)
    {
        mBossHpScript.fillAmount = fillAmount;
    }

    // 续命
    public void Continue()
    {
        // Sets the HP bar to full at once instead of letting UpdatePlayerHp ease it up.
        mHpScript.fillAmount = 1;
    }

    /// <summary>
    /// Refreshes every counter after a state change; the prop ids match UpdatePropNum. The
    /// experience bar takes a single eased step here, not a snap to the target.
    /// </summary>
    public void UpdateAll()
    {
        UpdatePlayerHp();
        UpdateDouble();
        UpdateCoin();
        UpdateGold();
        UpdateScore();
        UpdatePropNum(3002);
        UpdatePropNum(3005);
        UpdatePropNum(3003);
        mToPercent = Player.Instance.GetLevelPercent();
        mExpBar.fillAmount = Mathf.Lerp(mExpBar.fillAmount, mToPercent, 4.0f * Time.deltaTime);
    }

    public void UpdateDouble()
    {
        mDouble.text = Player.Instance.GetMulti().ToString();
    }

    /// <summary>
    /// Only a changed coin value pulses the coin box to 1.1 for 0.1 s and back after a 0.1 s delay,
    /// so repeated calls with the same total do not animate.
    /// </summary>
    public void UpdateCoin()
    {
        string curcoin = Player.Instance.GetCurCoin().ToString();
        if (mCurCoin.text.CompareTo(curcoin) != 0)
        {
            mCurCoin.text = curcoin;
            iTween.ScaleTo(preset_coin, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.1f, "islocal", true, "easeType", iTween.EaseType.easeInCubic));
            iTween.ScaleTo(preset_coin, iTween.Hash("scale", Vector3.one, "time", 0.1f, "islocal", true, "easeType", iTween.EaseType.easeInCubic, "delay", 0.1f));
            UIManager.Instance.AnimDigit(mCurCoin.gameObject);
        }
    }

    public void UpdateGold()
    {
        mGold.text = User.Instance.GetCash().ToString();
    }

    public void UpdateScore()
    {
        mCurScore.num = Player.Instance.GetCurScore();
    }

    public void UpdateMaxScore()
    {
    }

    private wlNumber mCurScore;
    private UILabel mMaxScore;

    private UILabel mCurCoin;
    private GameObject preset_coin;

    private wlNumber mDouble;
    private UILabel mGold;
    /// <summary>
    /// Target fill of the experience bar that Update and UpdateAll ease toward.
    /// </summary>
    private float mToPercent;
    /// <summary>
    /// Music volume saved at boss entrance.
    /// </summary>
    private float mOldVolume;
    /// <summary>
    /// Refreshes one prop count: 3003 shield, 3002 cleaner, 3005 multi; a count of 0 hides the
    /// label and its badge, any other count shows them, and other ids change nothing.
    /// </summary>
    public void UpdatePropNum(int id)
    {
        int num = User.Instance.GetItemNum(id);
        if (id == 3003)
        {
            if (num == 0)
            {
                mShieldNum.gameObject.SetActive(false);
                mShieldNumMark.gameObject.SetActive(false);
            }
            else
            {
                mShieldNum.gameObject.SetActive(true);
                mShieldNumMark.gameObject.SetActive(true);
            }
            mShieldNum.text = num.ToString();
        }
        else if (id == 3002)
        {
            if (num == 0)
            {
                mCleanerNum.gameObject.SetActive(false);
                mCleanerNumMark.gameObject.SetActive(false);
            }
            else
            {
                mCleanerNum.gameObject.SetActive(true);
                mCleanerNumMark.gameObject.SetActive(true);
            }
            mCleanerNum.text = num.ToString();
        }
        else if (id == 3005)
        {
            if (num == 0)
            {
                mMultiNum.gameObject.SetActive(false);
                mMultiNumMark.gameObject.SetActive(false);
            }
            else
            {
                mMultiNum.gameObject.SetActive(true);
                mMultiNumMark.gameObject.SetActive(true);
            }
            mMultiNum.text = num.ToString();
        }
    }

    public void ShowBuyItems()
    {
        // The shield button stands for all three; if it is already active the fade-in is skipped.
        if (mShield.activeSelf == true)
        {
            return;
        }
        mShield.SetActive(true);
        mCleaner.SetActive(true);
        mMulti.SetActive(true);
        UIManager.Instance.AnimFadeIn(mShield.GetComponent<UISprite>());
        UIManager.Instance.AnimFadeIn(mCleaner.GetComponent<UISprite>());
        UIManager.Instance.AnimFadeIn(mMulti.GetComponent<UISprite>());
    }

    public void HideBuyItems()
    {
        mShield.SetActive(false);
        mCleaner.SetActive(false);
        mMulti.SetActive(false);
    }

    public void Init()
    {
        // The task queue and mPlayer are created first because Update and ShowTaskProcess use
        // them.
        mTasksWait = new List<TaskManager.PlayerTask>();
        mPlayer = Player.Instance;
        mAddScore = wlUtil.Find(gameObject, "addscore").GetComponent<UISprite>();
        mAddScoreNum = wlNumber.CreateFromUISprite(wlUtil.Find(mAddScore.gameObject, "num").GetComponent<UISprite>());
        mPause = wlUtil.Find(gameObject, "pause");
        // Pause button click goes through PressPause with its button as argument.
        UIEventListener.Get(mPause).onClick = PressPause;

        mShield = wlUtil.Find(gameObject, "sheild");
        mCleaner = wlUtil.Find(gameObject, "cleaner");
        mMulti = wlUtil.Find(gameObject, "multi");
        // A CooldownSprite is added to each prop's mask_pic; StartCooldown, StopCooldown and
        // IsCooldown reach these through the item id.
        mMaskShield = wlUtil.Find(mShield, "mask_pic").AddComponent<CooldownSprite>();
        mMaskMulti = wlUtil.Find(mMulti, "mask_pic").AddComponent<CooldownSprite>();
        mMaskCleaner = wlUtil.Find(mCleaner, "mask_pic").AddComponent<CooldownSprite>();
        mPropPos = new Vector3[3];
        mPropPos[0] = mShield.transform.position;
        mPropPos[1] = mMulti.transform.position;
        mPropPos[2] = mCleaner.transform.position;
        UIEventListener.Get(mShield).onClick = UseShield;
        UIEventListener.Get(mCleaner).onClick = UseCleaner;
        UIEventListener.Get(mMulti).onClick = UseMulti;
        mShieldNum = wlUtil.Find(mShield, "lbnum").GetComponent<UILabel>();
        mCleanerNum = wlUtil.Find(mCleaner, "lbnum").GetComponent<UILabel>();
        mMultiNum = wlUtil.Find(mMulti, "lbnum").GetComponent<UILabel>();

        mShieldNumMark = wlUtil.Find(mShield, "num").GetComponent<UISprite>();
        mCleanerNumMark = wlUtil.Find(mCleaner, "num").GetComponent<UISprite>();
        mMultiNumMark = wlUtil.Find(mMulti, "num").GetComponent<UISprite>();
        // The target box background goes to UIManager.SetBackground before any other layout in
        // this method.
        mTargetBoxBg = wlUtil.Find(gameObject, "target_box/background").GetComponent<UISprite>();
        UIManager.Instance.SetBackground(mTargetBoxBg);

        mDouble = wlNumber.CreateFromUISprite(wlUtil.Find(gameObject, "double/double_bg/lb020").GetComponent<UISprite>());
        mGold = wlUtil.Find(gameObject, "coin/lb047").GetComponent<UILabel>();
        mCurScore = wlNumber.CreateFromUISprite(wlUtil.Find(gameObject, "pause/present_score").GetComponent<UISprite>());

        mCurCoin = wlUtil.Find(gameObject, "preset_coin/lb182").GetComponent<UILabel>();
        preset_coin = wlUtil.Find(gameObject, "preset_coin");

        // The speed panel lives under the UI root's otherui node, not under this object, and gets
        // its localized texts before its own Init.
        mInitSpeedPanel = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/initacc_box").AddComponent<InitSpeedScene>();
        wlUtil.Find(UIManager.Instance.UIRoot, "otherui/initacc_box/lb184").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_cjqt");
        wlUtil.Find(UIManager.Instance.UIRoot, "otherui/initacc_box/btn/lb185").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_hf");

        mInitSpeedPanel.Init();

        mFriendPanel = wlUtil.Find(UIManager.Instance.UIRoot, "otherui/friend_score");
        mToPos = mFriendPanel.transform.localPosition;
        // Start position is the resting one shifted right by 1.8 times the panel width.
        mFromPos = mToPos + new Vector3(mFriendPanel.GetComponent<UISprite>().localSize.x * 1.8f, 0, 0);
        mTaskName = wlUtil.Find(mFriendPanel, "lb180").GetComponent<UILabel>();
        mIcon = wlUtil.Find(mFriendPanel, "friend_pic/pic").GetComponent<UISprite>();
        mExpBar = wlUtil.Find(gameObject, "double/double_bg/double_banner").GetComponent<UISprite>();
        mToPercent = 0.0f;
        mExpBar.fillAmount = 0.0f;
        mFriendPanel.SetActive(false);

        mTips = wlUtil.Find(gameObject, "tips").GetComponent<UISprite>();
        mTipsLabel = wlUtil.Find(mTips.gameObject, "label").GetComponent<UISprite>();
        mTipsPic = wlUtil.Find(mTips.gameObject, "pic").GetComponent<UISprite>();
        // The tip label x is forced to 157 before its resting position is captured, so ShowTips
        // always returns it there.
        Vector3 pos = mTipsLabel.transform.localPosition;
        pos.x = 157;
        mTipsLabel.transform.localPosition = pos;
        mTipsLabelPos = mTipsLabel.transform.localPosition;
        mTipsPicPos = mTipsPic.transform.localPosition;

        mHpSlot = wlUtil.Find(gameObject, "hp_slot");
        mHp = wlUtil.Find(mHpSlot, "hp");
        mHpNum = wlUtil.Find(mHpSlot, "num").GetComponent<UILabel>();
        mHpScript = mHp.GetComponent<UISprite>();
        mHpEffect = wlUtil.Find(mHpSlot, "hp_notenough").GetComponent<UISprite>();
        mHpDesc = wlUtil.Find(mHpSlot, "noenergy").GetComponent<UISprite>();
        mHpDesc.gameObject.SetActive(false);
        mHpEffect.gameObject.SetActive(false);
        // HP bar starts full with both low-HP effects hidden.
        mHpScript.fillAmount = 1.0f;

        mBossSpace = wlUtil.Find(gameObject, "boss_space");
        mBossAppear = wlUtil.Find(gameObject, "boss_appear");
        mBoss = wlUtil.Find(mBossAppear, "boss");
        mBassAvatar = mBoss.GetComponent<UITexture>();
        mBossSpeak = wlUtil.Find(mBossAppear, "boss_speak");
        mBossBox = wlUtil.Find(mBossAppear, "boss_box");
        mBossName = wlUtil.Find(mBoss, "boss_name");
        mBossName1 = wlUtil.Find(mBoss, "boss_name1");
        mBossNameScript = wlUtil.Find(mBossSpace, "boss_name").GetComponent<UILabel>();
        mBossHpScript = wlUtil.Find(mBossSpace, "hp").GetComponent<UISprite>();

        mQTE = wlUtil.Find(gameObject, "qte");
        mDescription = wlUtil.Find(mQTE, "description");
        mArrow = wlUtil.Find(mQTE, "arrow");
        mHand = wlUtil.Find(mQTE, "hand");
        mQteBg = wlUtil.Find(gameObject, "qte_background");

        mArrowPos = mArrow.transform.localPosition;
        mHandPos = mHand.transform.localPosition;
        mHandRot = mHand.transform.localRotation;

        // The pool is filled from the addscore sprite with a count of 10.
        mPool = new Pool();
        mPool.Init(mAddScore.gameObject, 10);

        mPowerBannerCao = wlUtil.Find(gameObject, "power_banner_cao");
        mPowerBarLight = wlUtil.Find(mPowerBannerCao, "power_bar_light");
        mPowerBanner = wlUtil.Find(mPowerBannerCao, "power_banner");
        mPowerBannerIcon = wlUtil.Find(mPowerBannerCao, "Sprite").GetComponent<UISprite>();
        // The banner icon only releases a skill on click when manual release is enabled.
        if (GameManager.Instance.mManualReleaseSkill)
        {
            UIEventListener.Get(mPowerBannerIcon.gameObject).onClick = ReleaseSkill;
        }
        mPowerBannerScript = mPowerBanner.GetComponent<UISprite>();
        mPowerBannerScript.fillAmount = 0.0f;

        // Boss x 40 and speech x 0 are set before the resting positions are recorded, so later
        // entrances return to these values.
        pos = mBoss.transform.localPosition;
        pos.x = 40.0f;
        mBoss.transform.localPosition = pos;
        pos = mBossSpeak.transform.localPosition;
        pos.x = 0;
        mBossSpeak.transform.localPosition = pos;
        mBossAppearPos = mBossAppear.transform.localPosition;
        mBossPos = mBoss.transform.localPosition;
        mBossSpeakPos = mBossSpeak.transform.localPosition;
        mBossBoxPos = mBossBox.transform.localPosition;


        mTaskProgressBar = wlUtil.Find(gameObject, "progressbg");
        mTaskProgress = wlUtil.Find(mTaskProgressBar, "progress").GetComponent<UISprite>();
        mCapsule = new UISprite[3];
        mCapsule[0] = wlUtil.Find(mTaskProgressBar, "icon1").GetComponent<UISprite>();
        mCapsule[1] = wlUtil.Find(mTaskProgressBar, "icon2").GetComponent<UISprite>();
        mCapsule[2] = wlUtil.Find(mTaskProgressBar, "icon3").GetComponent<UISprite>();
        mTaskNumBox = wlUtil.Find(mTaskProgressBar, "info");
        // Resting positions of the number box and finish badge, restored by SetTaskProgress.
        mTaskNumBoxPos = mTaskNumBox.transform.localPosition;
        mTaskNum = wlUtil.Find(mTaskNumBox, "num").GetComponent<UILabel>();
        mTaskFinish = wlUtil.Find(mTaskProgressBar, "taskfinish");
        mTaskFinishPos = mTaskFinish.transform.localPosition;
        mTaskPic = wlUtil.Find(mTaskProgressBar, "red_quan/icon").GetComponent<UISprite>();

        mCurDistanceIcon = wlUtil.Find(gameObject, "curdistance").GetComponent<UISprite>();
        wlUtil.Find(gameObject, "curdistance/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_dqjl");
        wlUtil.Find(gameObject, "curdistance/Label/Label").GetComponent<UILabel>().text = Localization.Get("lbl_ngui_dqjl");
        mCurDistanceNum = wlNumber.CreateFromUISprite(wlUtil.Find(mCurDistanceIcon.gameObject, "distance_num").GetComponent<UISprite>());

        // The distance icon is left active; ShowCurDistance only moves it.
        mCurDistanceIcon.gameObject.SetActive(true);

        mRoleSkillEffect = wlUtil.Find(gameObject, "skill_info");
        mRoleSkillEffectPos = mRoleSkillEffect.transform.localPosition;
        mRoleSkillEffectWords = wlUtil.Find(mRoleSkillEffect, "Label1").GetComponent<UILabel>();
        mRoleSkillEffectPic = wlUtil.Find(mRoleSkillEffect, "roleicon").GetComponent<UISprite>();

        mRobotElectrodeSlot = wlUtil.Find(gameObject, "boss_energy");
        mRobotElectrodeProgress = wlUtil.Find(mRobotElectrodeSlot, "boss_energy_bar").GetComponent<UISprite>();
        mRobotElectrode = wlUtil.Find(mRobotElectrodeSlot, "pole");
    }

    /// <summary>
    /// Does nothing until the dragon count reaches mMaxDragonProp; then sets mDragonMissileTime to
    /// 0.
    /// </summary>
    void ReleaseSkill(GameObject Btn)
    {
        if (mPlayer.mDragonCount < mPlayer.mMaxDragonProp)
        {
            return;
        }
        mPlayer.mDragonMissileTime = 0.0f;
    }

    // 更新当前距离 添加到界面左侧
    // 从左侧移入瞬间，停2s，再移出屏幕
    public void ShowCurDistance(float distance, int mapId)
    {
        // Map 1 uses sprite "33", map 2 uses "34", any other map keeps the current sprite. The
        // icon slides left by its width minus 4 over 0.3 s and back 2 s later; a 200-wide icon
        // moves 196 units.
        mCurDistanceNum.text = distance.ToString();
        if (mapId == 1)
        {
            mCurDistanceIcon.spriteName = "33";
        }
        else if (mapId == 2)
        {
            mCurDistanceIcon.spriteName = "34";
        }
        int width = mCurDistanceIcon.width;
        Vector3 pos = mCurDistanceIcon.transform.localPosition;
        iTween.MoveTo(mCurDistanceIcon.gameObject, iTween.Hash("position", pos - new Vector3(width - 4, 0, 0), "time", 0.3f, "isLocal", true, "easetype", iTween.EaseType.easeOutCubic));
        iTween.MoveTo(mCurDistanceIcon.gameObject, iTween.Hash("position", pos, "time", 0.3f, "isLocal", true, "easetype", iTween.EaseType.easeInCubic, "delay", 2.0f));
    }

    /// <summary>
    /// The speed panel is shown only when the tutorial value is 1; all prop cooldowns are cleared
    /// for every start.
    /// </summary>
    public void StartGame()
    {
        if (User.Instance.GetTutorial() == 1)
        {
            mInitSpeedPanel.Show();
        }
        StopAllCooldown();
    }

    /// <summary>
    /// Sends a pooled score popup along a nine-point arc; skipped on low quality. Each step moves
    /// off sideways and offset vertically: five up, three down. With offset 0.05 and off -0.025 the
    /// peak is pos + (-0.125, 0.25) and the end pos + (-0.2, 0.1). The side is a coin flip on r.
    /// </summary>
    public void ShowAddScoreEffect(int score, Vector3 pos, bool needEffect = false)
    {
        if (GameManager.Instance.IsLowQuality)
        {
            return;
        }
        Vector3[] arr = new Vector3[9];
        float offset = UnityEngine.Random.Range(0.04f, 0.06f);
        float off = offset * 0.5f;
        float r = UnityEngine.Random.Range(0.0f, 1.0f);
        if (r <= 0.5f)
        {
            off = -off;
        }
        arr[0] = pos;
        arr[1] = arr[0] + new Vector3(off, offset, 0.0f);
        arr[2] = arr[1] + new Vector3(off, offset, 0.0f);
        arr[3] = arr[2] + new Vector3(off, offset, 0.0f);
        arr[4] = arr[3] + new Vector3(off, offset, 0.0f);
        arr[5] = arr[4] + new Vector3(off, offset, 0.0f);
        arr[6] = arr[5] + new Vector3(off, -offset, 0.0f);
        arr[7] = arr[6] + new Vector3(off, -offset, 0.0f);
        arr[8] = arr[7] + new Vector3(off, -offset, 0.0f);

        // No free popup or no number component means the effect is dropped.
        GameObject go = mPool.Get();
        if (go == null)
        {
            return;
        }
        UISprite sprite = go.GetComponent<UISprite>();
        sprite.gameObject.SetActive(true);
        wlNumber n = sprite.gameObject.GetComponentInChildren<wlNumber>();
        if (n == null)
        {
            return;
        }
        sprite.alpha = 1.0f;
        n.text = score.ToString();
        sprite.transform.position = pos;
        if (needEffect)
        {
            // The particle is placed from the same random values, scaled by 78 and 15, and
            // destroyed after 2 s.
            GameObject particle = Instantiate(GameManager.Instance.mAddScoreParticle, pos + new Vector3(-0.75f + off * 78.0f, offset * 15, 18.0f), Quaternion.identity) as GameObject;
            Destroy(particle, 2.0f);
        }

        iTween.MoveTo(sprite.gameObject, iTween.Hash("path", arr, "time", 1.0f));
        // A 0.4 s ValueTo on this object acts as a timer whose completion calls
        // _ShowAddScoreEffect with the popup, starting the fade while the 1 s path is still
        // running.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "onUpdate", "OnUpdate", "time", 0.4f, "oncomplete", "_ShowAddScoreEffect", "oncompletetarget", gameObject, "onCompleteparams", sprite.gameObject));
        // The popup starts at zero scale and springs to full size with an elastic ease.
        sprite.transform.localScale = Vector3.zero;
        iTween.ScaleTo(sprite.gameObject, iTween.Hash("Scale", Vector3.one, "isLocal", true, "time", 0.9f, "easeType", iTween.EaseType.easeOutElastic));
    }

    /// <summary>
    /// Same popup without the arc: the move target equals the start, so it stays put until
    /// _ShowAddScoreEffect lifts and fades it.
    /// </summary>
    public void ShowAddScoreEffectNotRandomPos(int score, Vector3 pos)
    {
        GameObject go = mPool.Get();
        if (go == null)
        {
            return;
        }
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite == null)
        {
            return;
        }
        sprite.gameObject.SetActive(true);
        wlNumber n = sprite.gameObject.GetComponentInChildren<wlNumber>();
        sprite.alpha = 1.0f;
        n.text = score.ToString();
        sprite.transform.position = pos;
        iTween.MoveTo(sprite.gameObject, iTween.Hash("position", pos, "time", 1.0f));
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "onUpdate", "OnUpdate", "time", 0.4f, "oncomplete", "_ShowAddScoreEffect", "oncompletetarget", gameObject, "onCompleteparams", sprite.gameObject));
        sprite.transform.localScale = Vector3.zero;
        iTween.ScaleTo(sprite.gameObject, iTween.Hash("Scale", Vector3.one, "isLocal", true, "time", 0.9f, "easeType", iTween.EaseType.easeOutElastic));
    }

    /// <summary>
    /// In battle, unless the task type is 33, the badge snaps straight to its corner pose and a 4 s
    /// timer calls __ShowTaskFinish. Otherwise it pops up over 2 s and a 1.5 s timer calls
    /// _ShowTaskFinish, which flies it to the same corner.
    /// </summary>
    public void ShowTaskFinish()
    {
        mTaskFinish.SetActive(true);
        if (mPlayer.mInBattle == true && StageManager.Instance.GetTaskType() != 33)
        {
            mTaskFinish.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            mTaskFinish.transform.localPosition = new Vector3(-320.0f, 3.0f, 0.0f);
            mTaskFinish.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -20.0f));
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 4.0f, "OnUpdate", "OnUpdate", "Oncomplete", "__ShowTaskFinish"));
        }
        else
        {
            UIManager.Instance.AnimPopUp(mTaskFinish, 2.0f);
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 1.5f, "OnUpdate", "OnUpdate", "Oncomplete", "_ShowTaskFinish"));
        }
    }

    /// <summary>
    /// Speeds the player up with 60 outside battle, then rotates, shrinks and moves the badge to
    /// (-320, 3) over 2.5 s; completion stops the task bar updates.
    /// </summary>
    private void _ShowTaskFinish()
    {
        if (mPlayer.mInBattle == false)
        {
            mPlayer.RoleSpeedUpStart(60.0f);
        }
        iTween.RotateTo(mTaskFinish, iTween.Hash("rotation", new Vector3(0.0f, 0.0f, -20.0f), "time", 2.5f, "islocal", true));
        iTween.ScaleTo(mTaskFinish, iTween.Hash("scale", new Vector3(0.4f, 0.4f, 0.4f), "time", 2.5f, "islocal", true));
        iTween.MoveTo(mTaskFinish, iTween.Hash("position", new Vector3(-320.0f, 3.0f, 0.0f), "time", 2.5f, "isLocal", true, "OnComplete", "__ShowTaskFinish", "oncompletetarget", gameObject, "easeType", iTween.EaseType.easeOutQuint));
    }

    private void __ShowTaskFinish()
    {
        // Ends per-frame task bar updates once the finish badge has settled.
        mIsNeedUpdateTask = false;
    }

    /// <summary>
    /// The iTween on the popup is removed so the path tween cannot fight the new move; the popup
    /// then rises 0.3 world units over 1 s while fading to alpha 0, and the next callback returns
    /// it to the pool.
    /// </summary>
    private void _ShowAddScoreEffect(GameObject o)
    {
        DestroyImmediate(o.GetComponent<iTween>());
        iTween.MoveTo(o, iTween.Hash("position", o.transform.position + new Vector3(0.0f, 0.3f, 0.0f), "time", 1.0f, "oncomplete", "__ShowAddScoreEffect", "oncompletetarget", gameObject, "onCompleteparams", o));
        TweenAlpha.Begin(o, 1.0f, 0.0f);
    }

    private void __ShowAddScoreEffect(GameObject o)
    {
        // The popup is hidden and handed back so Pool.Get can reuse it.
        o.gameObject.SetActive(false);
        mPool.Hide(o);
    }

    /// <summary>
    /// Uses local coordinates: the popup moves up 160 local units over 1 s while fading, then
    /// _ShowAddScoreEffect adds a second rise before it returns to the pool.
    /// </summary>
    public void ShowAddScoreEffectInTouchLeaf(int score, Vector3 pos)
    {
        GameObject go = mPool.Get();
        if (go == null)
        {
            return;
        }
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite == null)
        {
            return;
        }
        sprite.gameObject.SetActive(true);
        wlNumber n = sprite.gameObject.GetComponentInChildren<wlNumber>();
        sprite.alpha = 1.0f;
        n.text = score.ToString();
        sprite.transform.localPosition = pos;
        iTween.MoveBy(sprite.gameObject, iTween.Hash("position", new Vector3(0.0f, 160.0f, 0.0f), "time", 1.0f, "oncomplete", "_ShowAddScoreEffect", "oncompletetarget", gameObject, "isLocal", true, "onCompleteparams", sprite.gameObject));
        TweenAlpha.Begin(sprite.gameObject, 1.0f, 0.0f);
    }

    /// <summary>
    /// Polls once per fixed update until the given animation stops playing, then runs the
    /// back-to-main-menu handler.
    /// </summary>
    public void WaitGameOver(string animation)
    {
        StartCoroutine(_WaitGameOver(animation));
    }

    private IEnumerator _WaitGameOver(string animation)
    {
        while (true)
        {
            if (mPlayer.mAnimation.IsPlaying(animation) == false)
            {
                UIManager.Instance.mMainMenuScript.PressBackMainMenu(null);
                break;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    public bool CanBePause { get; set; }

    /// <summary>
    /// Refuses to pause when pausing is disabled, already paused, the player is inactive, the
    /// find-precious scene is refreshing or the boss tutorial value is 0.
    /// </summary>
    public void PressPause(GameObject btn)
    {
        if (CanBePause == false)
        {
            return;
        }

        if (Player.Instance.isPause == true)
        {
            return;
        }

        if (Player.Instance.IsActive() == false)
        {
            return;
        }
        
        if (UIManager.Instance.mFindPreciousScript.mIsRefresh)
        {
            return;
        }

        if (User.Instance.GetBossTutorial() == 0)
        {
            return;
        }

        // In slow time the current timeScale is stored in mPauseTimeScale before it is set to 1.
        if(mPlayer.IsSlowTime)
        {
            mPlayer.mPauseTimeScale = Time.timeScale ;
            Time.timeScale = 1 ;
        }
        
        AudioController.Play("button");
        // The pause scene shows box 1 with find data in the FIND_PRECIOUS state and box 2 with
        // stage data in IN_STAGE; in other states neither box is changed.
        if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.FIND_PRECIOUS)
        {
            UIManager.Instance.mPauseSceneScript.mBox1.SetActive(true);
            UIManager.Instance.mPauseSceneScript.mBox2.SetActive(false);
            UIManager.Instance.mPauseSceneScript.InitFindData();
        }
        else if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE)
        {
            UIManager.Instance.mPauseSceneScript.mBox2.SetActive(true);
            UIManager.Instance.mPauseSceneScript.mBox1.SetActive(false);
            UIManager.Instance.mPauseSceneScript.InitStageData();
        }
        UIManager.Instance.mMainMenuScript.moneybar.SetActive(false);
        UIManager.Instance.mMainMenuScript.UpdateCoinCash();
        UIManager.Instance.mPauseScene.SetActive(true);
        // A mini game is paused only if it takes player control or pause.
        if(GameManager.Instance.IsInMiniGame() )
        {
            if(GameManager.Instance.MiniGame.IsTakePlayerControl() || GameManager.Instance.MiniGame.IsTakePlayerPause())
            {
                GameManager.Instance.MiniGame.Pause() ;
            }
        }
        Player.Instance.Pause();
        UIManager.Instance.mMainMenu.SetActive(true);
        UIManager.Instance.mMainMenuBtn.SetActive(false);
        UIManager.Instance.mMainMenus.SetActive(false);
        UIManager.Instance.mGameMain.SetActive(false);
        // The boss camera is turned off when a boss exists and its camera is active; music pauses
        // with a 0.5 s fade.
        if (Player.Instance.mBoss != null && Player.Instance.mBoss.mCamera.activeSelf)
        {
            Player.Instance.mBoss.mCamera.SetActive(false);
        }
        AudioController.PauseMusic(0.5f);
    }

    /// <summary>
    /// Shows a tip banner; skipped on low quality. A running tip is cut short by stopping its
    /// tweens, and the label and picture are then pushed off screen from their current positions:
    /// label right by half the screen plus 40, picture up 600. The picture returns after 0.5 s, the
    /// label after 0.7 s, each in 0.3 s.
    /// </summary>
    public void ShowTips(string desc, string pic)
    {
        if (GameManager.Instance.IsLowQuality)
        {
            return;
        }
        if (mTips.GetComponent<iTween>() != null)
        {
            iTween.Stop(mTips.gameObject);
            iTween.Stop(mTipsPic.gameObject);
            iTween.Stop(mTipsLabel.gameObject);
        }

        float time1 = 0.3f;
        float time2 = 0.5f;
        float time3 = 0.7f;
        float time4 = 2.0f;
        mTipsLabel.spriteName = desc;
        mTipsPic.spriteName = pic;

        wlUtil.SetOriginSize(mTipsLabel);
        wlUtil.SetOriginSize(mTipsPic);

        mTipsLabel.transform.localPosition += new Vector3(UIManager.Instance.ScreenWidth / 2.0f + 40.0f, 0, 0);
        mTipsPic.transform.localPosition += new Vector3(0, 600, 0);

        mTips.alpha = 0.0f;
        mTips.gameObject.SetActive(true);
        TweenAlpha.Begin(mTips.gameObject, 1.0f, 1.0f);
        iTween.MoveTo(mTipsPic.gameObject, iTween.Hash("position", mTipsPicPos, "time", time1, "easeType", iTween.EaseType.easeOutQuint, "isLocal", true, "delay", time2));
        iTween.MoveTo(mTipsLabel.gameObject, iTween.Hash("position", mTipsLabelPos, "time", time1, "easeType", iTween.EaseType.easeOutBack, "islocal", true, "delay", time3));
        // A 0-to-0 ValueTo on mTips is only a 2 s timer whose completion calls _ShowTips; its
        // presence is also what the iTween check above detects.
        iTween.ValueTo(mTips.gameObject, iTween.Hash("from", 0.0f, "to", 0.0f, "onupdate", "OnUpdate", "onUpdateTarget", gameObject, "time", time4, "oncomplete", "_ShowTips", "onCompleteTarget", gameObject));

    }

    /// <summary>
    /// Hides the tip and resets both parts to their captured positions so the next ShowTips offsets
    /// from rest.
    /// </summary>
    void _ShowTips()
    {
        mTips.gameObject.SetActive(false);
        mTipsLabel.transform.localPosition = mTipsLabelPos;
        mTipsPic.transform.localPosition = mTipsPicPos;
    }

    /// <summary>
    /// Starts two looping pulses once: the warning text fades 0 to 1 over 1 s and the bar effect 1
    /// to 0 over 0.2 s, both ping-pong until HideHpEffect.
    /// </summary>
    public void HpLackEffect()
    {
        if (mHpEffect.gameObject.activeSelf == true)
        {
            return;
        }
        mHpEffect.gameObject.SetActive(true);
        mHpDesc.gameObject.SetActive(true);
        iTween.ValueTo(mHpDesc.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "onUpdate", "_HpLackEffect2", "onUpdateTarget", gameObject, "time", 1.0f, "loopType", "pingPong"));
        iTween.ValueTo(mHpEffect.gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "onUpdate", "_HpLackEffect1", "onUpdateTarget", gameObject, "time", 0.2f, "loopType", "pingPong"));
    }

    void _HpLackEffect1(float alpha)
    {
        mHpEffect.alpha = alpha;
    }

    void _HpLackEffect2(float alpha)
    {
        mHpDesc.alpha = alpha;
    }

    /// <summary>
    /// Removes the looping tweens before hiding, since ping-pong loops never complete on their own.
    /// </summary>
    public void HideHpEffect()
    {
        if (mHpEffect.gameObject.activeSelf == false)
        {
            return;
        }
        Destroy(mHpEffect.gameObject.GetComponent<iTween>());
        Destroy(mHpDesc.gameObject.GetComponent<iTween>());
        mHpDesc.gameObject.SetActive(false);
        mHpEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Queues a task notice. ShowNext runs at once only when the queue was empty and the player is
    /// inactive or past 30 distance. Before 30 distance every call starts a coroutine that calls
    /// ShowNext when released.
    /// </summary>
    public void ShowTaskProcess(TaskManager.PlayerTask task)
    {
        bool needUpdate = true;
        if (mTasksWait.Count > 0)
        {
            needUpdate = false;
        }

        mTasksWait.Add(task);
        if (!Player.Instance.IsActive() || Player.Instance.GetTotalDistance() > 30.0f)
        {
            if (needUpdate)
            {
                UIManager.Instance.ShowNext(mTasksWait, mIcon, mTaskName, mFriendPanel, mFromPos, mToPos);
            }
        }
        else
        {
            StartCoroutine(_waitToShowTaskProcess());
        }
    }

    /// <summary>
    /// Waits per fixed update until the player is inactive or reaches 30 distance.
    /// </summary>
    IEnumerator _waitToShowTaskProcess()
    {
        while (Player.Instance.IsActive() && Player.Instance.GetTotalDistance() < 30.0f)
        {
            yield return new WaitForFixedUpdate();
        }
        UIManager.Instance.ShowNext(mTasksWait, mIcon, mTaskName, mFriendPanel, mFromPos, mToPos);
    }

    /// <summary>
    /// Charge result: hides loading, resumes a paused player, and on success with no equipment
    /// pending adds the coin count from the pay row keyed by the pay type's integer value; then
    /// finishes through BuyPropByCash.
    /// </summary>
    void NoCashCallBack(bool result, CommonType.PayType iap_id, object param1, object param2)
    {
        UIManager.Instance.HideLoading();
        if (mPlayer.isPause)
        {
            Player.Instance.Resume();
        }
        if (result && mEquipment == null)
        {
            User.Instance.AddCoin(DataManager.Instance.pay.Get(((int)iap_id).ToString()).num);
        }
        BuyPropByCash(result);
    }

    /// <summary>
    /// On success with equipment the player receives it, a collect event fires, mEquipment is
    /// cleared and 4 is stored as the item count. With no equipment it is the rush item 3012: rush,
    /// event and coin deduction. Failure without equipment re-shows the prop buttons. The player is
    /// resumed in every case.
    /// </summary>
    public void BuyPropByCoin(bool result)
    {
        if (result)
        {
            if (mEquipment != null)
            {
                mPlayer.AddEquipment(mEquipment);
                TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, mPropDate.sub_id, 1.0f);
                this.mEquipment = null;
                User.Instance.SetItemNum(mPropDate.sub_id, 4);
                UpdatePropNum(mPropDate.sub_id);
                UIManager.Instance.AnimDigit(mShieldNum.gameObject);
            }
            else
            {
                mPlayer.Rush(DataManager.Instance.items.Get(3012.ToString()).effect);
                UIManager.Instance.mGameMainScript.mInitSpeedPanel.Rushed();
                UIManager.Instance.mGameMainScript.ShowBuyItems();
                TaskManager.Instance.FireEvent(CommonType.TaskSubType.Use, 3012, 1.0f);
                User.Instance.SubCoin(mPropDate.price_num);
                UIManager.Instance.mMainMenuScript.UpdateCoinCash();
                UpdateCoin();
            }
            User.Instance.Save();
        }
        else
        {
            if (mEquipment == null)
            {
                UIManager.Instance.mGameMainScript.ShowBuyItems();
            }
        }
        mPlayer.Resume();
    }

    /// <summary>
    /// Mirrors BuyPropByCoin with analytics buy and consume events; the rush branch subtracts coins
    /// and refreshes the gold label. The player is resumed for both results.
    /// </summary>
    void BuyPropByCash(bool result)
    {
        if (result)
        {
            if (mEquipment != null)
            {
                mPlayer.AddEquipment(mEquipment);

                TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, mPropDate.sub_id, 1.0f);
                mEquipment = null;
                User.Instance.SetItemNum(mPropDate.sub_id, 4);
                UpdatePropNum(mPropDate.sub_id);
                UIManager.Instance.AnimDigit(mShieldNum.gameObject);
                DCItem.buy(mPropDate.name, "道具", 1, mPropDate.price_num, "钻石", "关卡");
                DCItem.consume(mPropDate.name, "道具", 1, "关卡使用");
            }
            else
            {
                UIManager.Instance.mGameMainScript.mInitSpeedPanel.Rushed();
                mPlayer.Rush(DataManager.Instance.items.Get(3012.ToString()).effect);
                UIManager.Instance.mGameMainScript.ShowBuyItems();
                TaskManager.Instance.FireEvent(CommonType.TaskSubType.Use, 3012, 1.0f);
                User.Instance.SubCoin(mPropDate.price_num);
                UIManager.Instance.mMainMenuScript.UpdateCoinCash();
                UpdateGold();
                DCItem.buy(mPropDate.name, "道具", 1, mPropDate.price_num, "金币", "关卡");
                DCItem.consume(mPropDate.name, "道具", 1, "关卡使用");
            }
            User.Instance.Save();
        }
        else
        {
            if (mEquipment == null)
            {
                UIManager.Instance.mGameMainScript.ShowBuyItems();
            }
        }
        mPlayer.Resume();
    }

    /// <summary>
    /// Returns true with no side effects when the balance covers the price: type 1 checks coins,
    /// type 2 cash, other types never pass. Otherwise it pauses the player, opens the charge for
    /// the pay type chosen by mEquipment (null means the coin pack) and returns false; the purchase
    /// then continues in NoCashCallBack.
    /// </summary>
    public bool UseProp()
    {
        if (mPropDate.price_type == 1)
        {
            if (User.Instance.GetCoin() >= mPropDate.price_num)
            {
                return true;
            }
        }
        else if (mPropDate.price_type == 2)
        {
            if (User.Instance.GetCash() >= mPropDate.price_num)
            {
                return true;
            }
        }
        mPlayer.Pause();
        if (mEquipment == null)
        {
            UIManager.Instance.ChargeMoney(CommonType.PayType.COIN38000, NoCashCallBack, null, null);
        }
        else if (mEquipment == mPlayer.mShield)
        {
            UIManager.Instance.ChargeMoney(CommonType.PayType.SHILED, NoCashCallBack, null, null);
        }
        else if (mEquipment == mPlayer.mMultplier)
        {
            UIManager.Instance.ChargeMoney(CommonType.PayType.DOUBLE, NoCashCallBack, null, null);
        }
        else if (mEquipment == mPlayer.mCleaner)
        {
            UIManager.Instance.ChargeMoney(CommonType.PayType.CLEANER, NoCashCallBack, null, null);
        }
        return false;
    }

    // Shield 3003 Cleaner 3002 Multi 3005
    public void StartCooldown(int itemid, float time)
    {
        CooldownSprite cd = null;
        switch (itemid)
        {
            case 3002:
                cd = mMaskCleaner;
                break;
            case 3005:
                cd = mMaskMulti;
                break;
            case 3003:
                cd = mMaskShield;
                break;
            default:
                break;
        }
        if (cd == null)
        {
            return;
        }
        cd.Cooldown(time);
    }

    /// <summary>
    /// Clears the cooldown masks of all three props.
    /// </summary>
    public void StopAllCooldown()
    {
        StopCooldown(3002);
        StopCooldown(3005);
        StopCooldown(3003);
    }

    public void StopCooldown(int itemid)
    {
        CooldownSprite cd = null;
        switch (itemid)
        {
            case 3002:
                cd = mMaskCleaner;
                break;
            case 3005:
                cd = mMaskMulti;
                break;
            case 3003:
                cd = mMaskShield;
                break;
            default:
                break;
        }
        if (cd == null)
        {
            return;
        }
        cd.Stop();
    }

    /// <summary>
    /// Unknown ids report no cooldown.
    /// </summary>
    public bool IsCooldown(int itemid)
    {
        CooldownSprite cd = null;
        switch (itemid)
        {
            case 3002:
                cd = mMaskCleaner;
                break;
            case 3005:
                cd = mMaskMulti;
                break;
            case 3003:
                cd = mMaskShield;
                break;
            default:
                break;
        }
        if (cd == null)
        {
            return false;
        }
        return cd.IsCooldown();
    }
    private CooldownSprite mMaskShield;
    private CooldownSprite mMaskMulti;
    private CooldownSprite mMaskCleaner;
    /// <summary>
    /// Uses a shield; ignored when inactive, game over, cooling down or a shield is already in use.
    /// With none owned it tries to buy one: UseProp false ends here and the charge callbacks take
    /// over. Otherwise the price is deducted and the count set to 1. One shield is then consumed.
    /// Example: 2 owned leaves 1 shown; 0 owned and affordable buys and uses one, hiding the label.
    /// </summary>
    private void UseShield(GameObject btn)
    {
        AudioController.Play("button");

        if (mPlayer.IsActive() == false || mPlayer.mInGameOver == true)
        {
            return;
        }

        if (IsCooldown(3003) || Player.Instance.IsUsing(Player.Instance.mShield))
        {
            return;
        }

        int num = User.Instance.GetItemNum(3003);
        if (num <= 0)
        {
            mPropDate = DataManager.Instance.purchase.GetByItemId(3003);
            mEquipment = mPlayer.mShield;
            if (UseProp() == false)
            {
                return;
            }
            if (mPropDate.price_type == 1)
            {
                User.Instance.SubCoin(mPropDate.price_num);
            }
            else if (mPropDate.price_type == 2)
            {
                User.Instance.SubCash(mPropDate.price_num);
            }
            DCItem.buy("护盾", "道具", 1, mPropDate.price_num, "钻石", "关卡");
            num = 1;
            User.Instance.SetItemNum(3003, num);
        }
        DCItem.consume("护盾", "道具", 1, "关卡使用");

        --num;
        User.Instance.SetItemNum(3003, num);
        mPlayer.AddEquipment(mPlayer.mShield);
        mShieldNum.text = num.ToString();
        if (num == 0)
        {
            mShieldNum.gameObject.SetActive(false);
            mShieldNumMark.gameObject.SetActive(false);
        }
        UIManager.Instance.AnimDigit(mShieldNum.gameObject);
    }

    /// <summary>
    /// A running tween is removed first so a repeat call restarts cleanly; text and icon come from
    /// the current role's characters row. The panel starts left by half the screen plus 120 and
    /// slides in over 0.4 s.
    /// </summary>
    public void ShowRoleSkillEffect()
    {
        if (mRoleSkillEffect.GetComponent<iTween>() != null)
        {
            DestroyImmediate(mRoleSkillEffect.GetComponent<iTween>());
        }
        mRoleSkillEffect.SetActive(true);
        string effect = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).skill_text;
        mRoleSkillEffectWords.text = Localization.Get(effect);
        mRoleSkillEffectPic.spriteName = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).icon;
        mRoleSkillEffect.transform.localPosition = mRoleSkillEffectPos - new Vector3(UIManager.Instance.ScreenWidth / 2.0f + 120.0f, 0.0f, 0.0f);
        iTween.MoveTo(mRoleSkillEffect, iTween.Hash("position", mRoleSkillEffectPos, "time", 0.4f, "easeType", iTween.EaseType.easeOutBack, "islocal", true, "oncomplete", "_ShowRoleSkillEffect", "onCompleteTarget", gameObject));
    }

    /// <summary>
    /// Holds for 1.1 s, then slides out the same distance to the right over 0.3 s.
    /// </summary>
    private void _ShowRoleSkillEffect()
    {
        iTween.MoveTo(mRoleSkillEffect, iTween.Hash("position", mRoleSkillEffectPos + new Vector3(UIManager.Instance.ScreenWidth / 2.0f + 120.0f, 0.0f, 0.0f), "time", 0.3f, "delay", 1.1f, "easeType", iTween.EaseType.linear, "islocal", true, "OnComplete", "__ShowRoleSkillEffect", "OnCompleteTarget", gameObject));
    }

    /// <summary>
    /// Resets the panel to its resting position and hides it for the next call.
    /// </summary>
    private void __ShowRoleSkillEffect()
    {
        mRoleSkillEffect.transform.localPosition = mRoleSkillEffectPos;
        mRoleSkillEffect.SetActive(false);
    }

    /// <summary>
    /// Same flow as UseShield for item 3002: guard checks, buy one if none owned, then consume one
    /// and update the cleaner label.
    /// </summary>
    private void UseCleaner(GameObject btn)
    {
        AudioController.Play("button");
        if (mPlayer.IsActive() == false || mPlayer.mInGameOver == true)
        {
            return;
        }

        if (IsCooldown(3002) || Player.Instance.IsUsing(Player.Instance.mCleaner))
        {
            return;
        }
        int num = User.Instance.GetItemNum(3002);
        if (num <= 0)
        {
            mPropDate = DataManager.Instance.purchase.GetByItemId(3002);
            mEquipment = mPlayer.mCleaner;
            if (UseProp() == false)
            {
                return;
            }
            if (mPropDate.price_type == 1)
            {
                User.Instance.SubCoin(mPropDate.price_num);
            }
            else if (mPropDate.price_type == 2)
            {
                User.Instance.SubCash(mPropDate.price_num);
            }
            DCItem.buy("吸尘器", "道具", 1, mPropDate.price_num, "钻石", "关卡");
            num = 1;
            User.Instance.SetItemNum(3002, num);
        }
        DCItem.consume("吸尘器", "道具", 1, "关卡使用");
        
        --num;
        User.Instance.SetItemNum(3002, num);
        mPlayer.AddEquipment(mPlayer.mCleaner);
        mCleanerNum.text = num.ToString();
        if (num == 0)
        {
            mCleanerNum.gameObject.SetActive(false);
            mCleanerNumMark.gameObject.SetActive(false);
        }
        UIManager.Instance.AnimDigit(mCleanerNum.gameObject);
    }

    /// <summary>
    /// Same flow as UseShield for item 3005 and the multiplier equipment.
    /// </summary>
    private void UseMulti(GameObject btn)
    {
        AudioController.Play("button");
        if (mPlayer.IsActive() == false || mPlayer.mInGameOver == true)
        {
            return;
        }

        if (IsCooldown(3005) || Player.Instance.IsUsing(Player.Instance.mMultplier))
        {
            return;
        }

        int num = User.Instance.GetItemNum(3005);
        if (num <= 0)
        {
            mPropDate = DataManager.Instance.purchase.GetByItemId(3005);
            mEquipment = mPlayer.mMultplier;
            if (UseProp() == false)
            {
                return;
            }
            if (mPropDate.price_type == 1)
            {
                User.Instance.SubCoin(mPropDate.price_num);
            }
            else if (mPropDate.price_type == 2)
            {
                User.Instance.SubCash(mPropDate.price_num);
            }
            DCItem.buy("双倍金币", "道具", 1, mPropDate.price_num, "钻石", "关卡");
            num = 1;
            User.Instance.SetItemNum(3005, num);
        }
        DCItem.consume("双倍金币", "道具", 1, "关卡使用");

        --num;
        User.Instance.SetItemNum(3005, num);
        mPlayer.AddEquipment(mPlayer.mMultplier);
        mMultiNum.text = num.ToString();
        if (num == 0)
        {
            mMultiNum.gameObject.SetActive(false);
            mMultiNumMark.gameObject.SetActive(false);
        }
        UIManager.Instance.AnimDigit(mMultiNum.gameObject);
    }

    /// <summary>
    /// Pulses the multiplier number.
    /// </summary>
    public void KickFly()
    {
        UIManager.Instance.AnimDigit(mDouble.gameObject);
    }
}
