/*
 * Runs one boss fight as a state machine held in mStateSuperMan and advanced by each OnMoveEnd
 * call. The boss walks in on a path, turns, stands and throws objects; after enough throws it
 * rushes down a lane and then walks back in. The first time its HP falls to half, it flies up,
 * grabs the player and starts a click QTE. Throws pass through a chain of iTween completion
 * callbacks: DropBomb, OnThrowOut, _OnThrowOut, then ReleaseBomb. A won QTE runs a second chain:
 * QteClickEnd, CreateBoomEffect, BossInFly, then BossFlyEnd, which destroys the boss.
 */
using UnityEngine;

public class SuperMan : Boss {

    private enum EN_SUPERMAN
    {
        ENTER,
        TURNBACK,
        TOSTAND,
        STAND,
        ATTACK,
        RUSH,
        FLYTOSKY,
        FLYTOPLAYER,
        CATCH,
        CATCHTOSKY,
        WAITQTE,
        THROW,
    }

    EN_SUPERMAN mStateSuperMan;

    private RaycastHit mHitInfo;
    /// <summary>
    /// Spawned by name from the map pool and indexed by the type left after DropBomb's random
    /// upgrades, which can reach 2, so it needs at least three entries.
    /// </summary>
    public string[] mBomb;  //type是 子弹，手，大石头，红鸡蛋
    private float mOldSpeed;
    private int mNeedBomb;//需要丢掷炸弹的个数
    /// <summary>
    /// Counts Attack calls since the last rush or catch. It is compared with mNeedBomb once the
    /// throw animation ends.
    /// </summary>
    private int mBombCount;
    /// <summary>
    /// Seconds left before a rush returns to ENTER, counted down in the RUSH case.
    /// </summary>
    private float mWaitTime;
    /// <summary>
    /// Holds three phases in THROW: between 0 and 100 it is a countdown, at or below 0 the player
    /// is released, and 200 marks waiting for the drop animation to end.
    /// </summary>
    private float mThrowTime;
    /// <summary>
    /// Stops the "befly" crossfade from restarting on each FLYTOPLAYER step inside 5 units.
    /// </summary>
    private bool mAlreadyCatch;

    private BoxCollider mCollider;
    private int mClickTimes;

    /// <summary>
    /// Set the first time HP reaches half, so the catch sequence runs at most once per boss.
    /// </summary>
    bool mIsCatched=false;
    /// <summary>
    /// The player is parented to this bone while caught.
    /// </summary>
    private GameObject mHand;

	void Start () 
    {

	}
    public override void _OnInit()
    {
        mBombCount = 0;
        // Tutorial fights rush after 2 throws; later fights rush after 4.
        if (User.Instance.GetBossTutorial() == 0)
            mNeedBomb = 2;
        else
            mNeedBomb = 4;
        mIsCatched = false;
        mAlreadyCatch = false;
        mCollider = this.GetComponent<BoxCollider>();
        mWaitTime = 0;
        mStateSuperMan = EN_SUPERMAN.ENTER;
        MoveOnPath("superman_enter");
        mAnimation["tostand"].speed = 2f;
        mAnimation["throw"].speed = 1.5f;
        mSpeed = 20f;
        mOldSpeed = mSpeed;
        mHand = wlUtil.Find(this.gameObject, "Bip001 R Hand");

        mBody = wlUtil.Find(gameObject, "objdefault");

        mLookBossTime = 4f;
        mShowBossTime = 4.8f;

        // This field is static on Boss, so the value applies to every boss instance.
        Boss.mBombEffectsTime = 0.5f;

        mThrowTime = 0.25f;

        BOOM_EFFECT_POS = new Vector3(0, 0.005f, 0.004f);

        mAlreadyCatch = false;
        mShowBossPos = new Vector3(1f, 2f, 7f);

        mBossName = "superman";

        mBossClickTimeSlotPos = new Vector3(0f, 390f, 0f);
    }
    /// <summary>
    /// Each call runs one step of the current state. The fly states move only a fixed distance per
    /// call, so several calls are needed to reach each target.
    /// </summary>
    public override void OnMoveEnd()
    {
        switch (mStateSuperMan)
        {
            //进入出来检测超人
            case EN_SUPERMAN.ENTER:
                // The turn-back path runs slower than the entry path, at 13 instead of 20.
                mStateSuperMan = EN_SUPERMAN.TURNBACK;
                MoveOnPath("superman_turnback");
                mSpeed = 13f;
                break;
            //转身
            case EN_SUPERMAN.TURNBACK:
                mStateSuperMan = EN_SUPERMAN.TOSTAND;
                mAnimation.Play("tostand");
                break;
            //从打开的书本中站起
            case EN_SUPERMAN.TOSTAND:
                // Until "tostand" ends the state stays TOSTAND, yet mNextAttackTime is still
                // rewritten on each call below.
                if (!mAnimation.IsPlaying("tostand"))
                {
                    mStateSuperMan = EN_SUPERMAN.STAND;
                    // Faces the boss opposite to the field's yaw, toward the player's side.
                    mTransform.eulerAngles = new Vector3(0, mBossField.GetComponent<BossField>().mRotation.eulerAngles.y + 180f, 0);
                    mAnimation.Play("stand");
                }
                if (mAppearTime == -1)
                    mNextAttackTime = 0.5f;
                else
                    mNextAttackTime = 2f;
                break;
            //站立容许丢掷一个普通的炸弹
            case EN_SUPERMAN.STAND:
                mAnimation.Play("stand");
                break;
            //丢掷手炸弹
            case EN_SUPERMAN.ATTACK:
                if (!mAnimation.IsPlaying("throw"))
                {
                    // Rushes or catches when the throw quota is met, or when HP is at or under
                    // half and the catch has not run yet. For example, HP 50 of 100 gives 0.5,
                    // which triggers the catch.
                    if (mBombCount >= mNeedBomb || (!mIsCatched && mHP * 1f / mMaxHP <= 0.5f))
                    {
                        mBombCount = 0;
                        // The quota grows by 2 after each rush or catch and stops at 10: 4, 6, 8,
                        // 10, 10.
                        mNeedBomb += 2;
                        if (mNeedBomb > 10)
                        {
                            mNeedBomb = 10;
                        }
                        if (!mIsCatched && mHP * 1f / mMaxHP <= 0.5f)
                        {
                            mIsCatched = true;
                            mStateSuperMan = EN_SUPERMAN.FLYTOSKY;
                            // The collider stays off during the whole catch and is enabled again
                            // in THROW or BossFlyEnd.
                            mCollider.enabled = false;
                            mAnimation.CrossFade("fly", 0.1f);
                        }
                        else
                        {
                            mStateSuperMan = EN_SUPERMAN.RUSH;
                            if (User.Instance.GetBossTutorial() == 1)
                                AudioController.Play("superman_rush", Player.Instance.mAudioTransform, 100f, 5.32f);
                            mAnimation.CrossFade("fly", 0.1f);
                            // Random.Range with ints excludes its upper bound, so the lane is -1,
                            // 0 or 1.
                            int mRushLane = Random.Range(-1, 2);
                            if (mBossTutorial == 0)
                                mRushLane = mPlayer.GetCurLane();//首次冲撞让玩家无法一次性捡完一地的话梅
                            else
                                if (Random.value < 0.8f)
                                    mRushLane = mPlayer.GetCurLane();
                            // Shifts the rush path sideways by whole lanes; lane -1 moves it one
                            // lane width to the negative side.
                            mPathOffset.x = mRushLane * mPlayer.GetLaneWidth();
                            // The lane warning is cleared when the next RUSH step runs.
                            mBossField.GetComponent<BossField>().WarnLane(mRushLane,4.85f);
                            MoveOnPath("superman_rush");
                            mSpeed = 80.0f;
                            mWaitTime = 2;
                            if (mBossTutorial == 0)
                            {
                                // A 5-second tween is used here only as a timer, so ShowIntro runs
                                // when it completes.
                                iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1.0f, "time", 5.0f,
                                    "onUpdate", "OnUpdate", "oncomplete", "ShowIntro"));
                            }
                        }
                    }
                    else 
                    {
                        // The quota has not been met, so the boss goes back to standing with a new
                        // attack delay.
                        mStateSuperMan = EN_SUPERMAN.STAND;
                        mNextAttackTime = GenNextAttackTime();
                    }
                }
                break;
            //丢掷手炸弹后冲撞
            case EN_SUPERMAN.RUSH:
                mBossField.GetComponent<BossField>().WarnClear();
                // Decrements by Time.deltaTime per call, not per second. The 2 seconds set when
                // the rush starts therefore depend on how often this case runs.
                if (mWaitTime > 0)
                    mWaitTime -= Time.deltaTime;
                else
                {
                    mStateSuperMan = EN_SUPERMAN.ENTER;
                    MoveOnPath("superman_enter");
                    mSpeed = 20.0f;
                    mPathOffset = Vector3.zero;
                }
                break;
            //飞行到空中
            case EN_SUPERMAN.FLYTOSKY:
                // Moves at most 0.65 units per call toward a fixed local point above and behind
                // the field.
                this.mTransform.localPosition = Vector3.MoveTowards(mTransform.localPosition, new Vector3(-3, 9, -40), 0.65f);
                if (Vector3.Distance(mTransform.localPosition, new Vector3(-3, 9, -40)) < 0.5f)
                {
                    // Stops any scale shake still running, then sets the fixed flying scale of
                    // 200.
                    iTween.Stop(this.gameObject, "ShakeScale");
                    mTransform.localScale = new Vector3(200f, 200f, 200f);
                    mTransform.localRotation = Quaternion.Euler(0, 0, 0);
                    mStateSuperMan = EN_SUPERMAN.FLYTOPLAYER;
                }
                break;
            //飞行到玩家的面前
            case EN_SUPERMAN.FLYTOPLAYER:
                // The target is a point 0.5 up and 0.55 behind the player, turned with the player,
                // and it is recomputed each call. The boss closes at most 0.2 units per call.
                this.mTransform.position = Vector3.MoveTowards(mTransform.position, (mPlayer.mTransform.position + mPlayer.mTransform.rotation * new Vector3(0, 0.5f, -0.55f)), 0.2f);
                if (Vector3.Distance(mTransform.position, (mPlayer.mTransform.position + mPlayer.mTransform.rotation * new Vector3(0, 0.5f, -0.55f))) < 5f
                    && !mAlreadyCatch)
                {
                    mAnimation.CrossFade("befly", 0.1f);
                    mAlreadyCatch = true;
                }
                // Within 0.4 units the boss snaps onto the point and parents the player to the
                // hand bone, so the player moves with the boss.
                if (Vector3.Distance(mTransform.position, (mPlayer.mTransform.position + mPlayer.mTransform.rotation * new Vector3(0, 0.5f, -0.55f))) < 0.4f)
                {
                    mTransform.position = (mPlayer.mTransform.position + mPlayer.mTransform.rotation * new Vector3(0, 0.5f, -0.55f));
                    mStateSuperMan = EN_SUPERMAN.CATCH;
                    mPlayer.transform.parent = mHand.transform;
                    mPlayer.mIsCatchByBoss = true;
                    mPlayer.CatchByBoss();
                    mPlayer.SetCatchByBossPosRot();
                    mAlreadyCatch = false;                  
                }
                break;
            //抓住玩家
            case EN_SUPERMAN.CATCH:
                // Waits for the "befly" animation started in FLYTOPLAYER to end before the grab
                // animation plays.
                if (!mAnimation.IsPlaying("befly"))
                {
                    AudioController.Play("alalei_catch", mPlayer.mAudioTransform);
                    mAnimation.CrossFade("catch", 0.1f);
                    mPlayer.mAnimation.CrossFade("struggle", 0.1f);
                    // The catch camera gets an offset from its current position to a point beside
                    // the boss, turned by the boss's rotation.
                    mPlayer.mCamera.mCatchLerpPos = (mPlayer.mBoss.mTransform.position + mPlayer.mBoss.mTransform.rotation * new Vector3(4f, -2.8f, 4f)) - mPlayer.mCamera.mTransform.position;
                    mPlayer.mCamera.SetState(CameraController.CameraState.CatchPlayer);
                    mStateSuperMan = EN_SUPERMAN.CATCHTOSKY;
                }
                break;
            //抓住玩家后飞到空中
            case EN_SUPERMAN.CATCHTOSKY:
                // The step is 15 * fixedDeltaTime, so the speed does not depend on a tuned
                // per-call distance.
                mTransform.localPosition = Vector3.MoveTowards(mTransform.localPosition, new Vector3(0, 15, -30), 15 * Time.fixedDeltaTime);
                if (Vector3.Distance(mTransform.localPosition, new Vector3(0, 15, -30)) < 0.5f)
                {
                    mStateSuperMan = EN_SUPERMAN.WAITQTE;
                    // Saves the HP bar fill before any QTE clicks change it.
                    UIManager.Instance.mGameMainScript.mBeforeClickFillAmount = UIManager.Instance.mGameMainScript.mBossHpScript.fillAmount;
                    // Starts a 5-second click QTE. WhenQteClick runs on each click and QteClickEnd
                    // runs when it ends, and QteClickEnd is what moves the state out of WAITQTE.
                    QTEManager.Instance.SwipeOperation(QTEManager.EN_OPERATION.Click, null, 5f, QteClickEnd, WhenQteClick, false);
                    UIManager.Instance.ShowHandClickInBossQTE(new Vector3(21f,-254f,0f),mBossClickTimeSlotPos,5f);
                    mClickTimes = 0;
                }
                break;
            //等待QTE
            case EN_SUPERMAN.WAITQTE:
                // Does nothing, because only the QTE callbacks move the boss out of this state.
                break;
            //抛出玩家，然后自己降落
            case EN_SUPERMAN.THROW:
                // Phase 1 counts down the 0.25 seconds set in _OnInit or at the end of the last
                // throw.
                if (mThrowTime > 0 && mThrowTime < 100)
                    mThrowTime -= Time.fixedDeltaTime;
                else if (mThrowTime <= 0)
                {
                    mPlayer.mIsCatchByBoss = false;
                    mPlayer.mTransform.parent = mBossField.transform;
                    iTween.MoveTo(mPlayer.gameObject, iTween.Hash("position", mPlayer.mTransform.localPosition + mPlayer.mTransform.localRotation * new Vector3(0, -8f, 0),
                        "time", 0.8f, "islocal", true));
                    // 200 is above the countdown range, so later calls go to the last branch and
                    // wait for "drop" to end.
                    mThrowTime = 200;
                }
                else if (!(mAnimation.IsPlaying("drop")))
                {
                    mPlayer.mTransform.parent = mBossField.parent;
                    mTransform.localScale = new Vector3(700, 700, 700);
                    mAnimation.CrossFade("fly", 0.1f);
                    // The delay is reset so that a later catch would count down from 0.25 again.
                    mThrowTime = 0.25f;
                    iTween.Stop(mPlayer.gameObject);
                    mPlayer.mCamera.SetState(CameraController.CameraState.Running);
                    mStateSuperMan = EN_SUPERMAN.ENTER;
                    // Damage applies only when the teach step is 0 or 9 and above, which skips the
                    // middle tutorial steps.
                    if (User.Instance.GetTeachStep() == 0 || User.Instance.GetTeachStep() >= 9)
                    {
                        bool emptyShield = true;
                        if (mPlayer.mEquips.Count > 0)
                        {
                            for (int i = 0; i < mPlayer.mEquips.Count; i++)
                            {
                                // The type check is exact, so a subclass of Shield is not counted.
                                // Each matching shield loses 1.
                                if ((mPlayer.mEquips[i]).GetType() == typeof(Shield))
                                {
                                    (mPlayer.mEquips[i] as Shield).SubHealth(1);
                                    emptyShield = false;
                                }
                            }
                        }
                        // A player with no Shield loses 100 health instead.
                        if (emptyShield)
                        {
                            mPlayer.mHealth -= 100;
                            mPlayer.mCamera.Shake(2.0f);
                        }
                    }
                    mCollider.enabled = true;
                }
                break;
        }
    }
    /// <summary>
    /// Restores play and the running camera after the boss intro.
    /// </summary>
    public override void ResumeShowBoss()
    {
        mPlayer.Resume();

        mPlayer.mCamera.SetState(CameraController.CameraState.Running);
    }
    public override void Destroy()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Runs on each QTE click. Every third click takes 1 HP and fires a task event; for example, 7
    /// clicks take 2 HP and leave the count at 1. The result is true once HP is 0 or lower.
    /// </summary>
    private bool WhenQteClick()
    {
        AudioController.Play("alalei_catch", mPlayer.mAudioTransform);
        AudioController.Play("flappybird_jump", Player.Instance.mAudioTransform);
        mPlayer.mCamera.Shake(0.3f);
        GameManager.Instance.mMatEffect.mEffectBossColor.Sparkle(GameManager.Instance.mMatEffect.ColorBossRed, 0.2f, 0.2f);
        ++mClickTimes;
        if (mClickTimes == 3)
        {
            TaskManager.Instance.FireEvent(CommonType.TaskSubType.AttackBossTimes, 1);
            --mHP;
            UIManager.Instance.mGameMainScript.UpdateBossHpChange(mHP, mMaxHP);
            mClickTimes = 0;
        }
        if (mHP <= 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Last step of the defeat chain. It gives the player and camera back to mArale, tears down the
    /// boss UI, reports the kill, plays the death sound from the boss data, ends the battle and
    /// destroys this object.
    /// </summary>
    private void BossFlyEnd()
    {
        mPlayer.mCamera.transform.parent = mPlayer.mArale;
        mPlayer.transform.parent = mPlayer.mArale;
        mPlayer.mCamera.SetState(CameraController.CameraState.Running);
        mPlayer.mIsCatchByBoss = false;
        DestroyUI();
        GameManager.Instance.mMatEffect.StartAutoCurve();
        OnDestroy();
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Kill, mBossId);
        mBossField.GetComponent<BossField>().WarnClear();
        AudioController.Play(DataManager.Instance.boss.Get(mBossId.ToString()).soundDead, Player.Instance.mAudioTransform);
        mPlayer.EndBattleInBossFly();
        mCollider.enabled = true;
        Destroy(this.gameObject);
    }
    private void DestroyUI()
    {
        UIManager.Instance.mGameMainScript.mBossSpace.SetActive(false);
        // Removes any iTween component still on the boss UI, so a running tween does not touch it
        // after it is hidden.
        if (UIManager.Instance.mGameMainScript.mBossSpace.GetComponent<iTween>() != null)
        {
            Destroy(UIManager.Instance.mGameMainScript.mBossSpace.GetComponent<iTween>());
        }
        // Resets the HP bar to full for the next boss.
        UIManager.Instance.mGameMainScript.mBossHpScript.fillAmount = 1f;
        mCamera.SetActive(false);
        // Shows the task bar again only while in a stage and only if it is hidden.
        if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE &&
            !UIManager.Instance.mGameMainScript.mTaskProgressBar.activeSelf)
        {
            UIManager.Instance.mGameMainScript.mTaskProgressBar.SetActive(true);
        }
    }
    /// <summary>
    /// Stops every tween on the boss and the player, kicks the player away, then waits 1 second
    /// before BossFlyEnd.
    /// </summary>
    private void BossInFly()
    {
        iTween.Stop(this.gameObject);
        iTween.Stop(mPlayer.gameObject);
        mPlayer.KickFly(this.gameObject);
        // A tween from 1 to 1 changes nothing and is used only as a 1-second delay. It is attached
        // to the player but calls back on this object.
        iTween.ValueTo(mPlayer.gameObject, iTween.Hash(
            "from", 1f, "to", 1f,
            "OnUpdate", "Onupdate",
            "OnComplete", "BossFlyEnd",
            "OncompleteTarget", this.gameObject,
            "time", 1f));
    }
    /// <summary>
    /// Spawns an explosion 1 unit in front of the boss, removes it after 2 seconds, and queues
    /// BossInFly 0.1 seconds later.
    /// </summary>
    private void CreateBoomEffect()
    {
        GameObject boomEffect = Instantiate(GameManager.Instance.mBoomEffect,
            mTransform.position + mTransform.rotation * new Vector3(0, 0, 1.0f), Quaternion.identity) as GameObject;
        Destroy(boomEffect, 2);
        iTween.ValueTo(mPlayer.gameObject, iTween.Hash(
            "from", 1f, "to", 1f,
            "OnUpdate", "Onupdate",
            "OnComplete", "BossInFly",
            "OncompleteTarget", this.gameObject,
            "time", 0.1f));
        // Sets the struggle speed back to normal after QteClickEnd slowed it to 0.05.
        mPlayer.mAnimation["struggle"].speed = 1f;
        AudioController.Play("touch_shit", Player.Instance.mAudioTransform);
        AudioController.Play("super_dead", Player.Instance.mAudioTransform);
    }
    //QTE点击结束
    public void QteClickEnd(bool isSucess, float totalTime)
    {
        // On success, the boss and player are moved under the field so their local-space tweens
        // share one frame.
        if (isSucess)
        {
            mPlayer.mTransform.parent = mBossField;
            mPlayer.mCamera.gameObject.transform.parent = mBossField;
            // The boss rises to a fixed local point over 3 seconds, and the player drifts 1 unit
            // back and slightly down with it.
            iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0,16f,-31f), "isLocal", true,
                "time", 3f, "onCompleteTarget", this.gameObject, "easeType", iTween.EaseType.linear));
            iTween.MoveTo(mPlayer.gameObject, iTween.Hash("position", mPlayer.mTransform.localPosition +
                mPlayer.mTransform.localRotation * new Vector3(0,-0.05f,-1f), "isLocal", true,
                "time", 3f, "easeType", iTween.EaseType.linear));
            // A 1.5-second delay before CreateBoomEffect, so the explosion comes partway through
            // the 3-second rise.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1f, "to", 1f,
                "OnUpdate", "Onupdate",
                "OnComplete", "CreateBoomEffect",
                "OncompleteTarget", this.gameObject,
                "time", 1.5f));
            // Both grab animations slow to 0.05, which nearly freezes them during the rise.
            mAnimation["befly"].speed = 0.05f;
            mPlayer.mAnimation["struggle"].speed = 0.05f;
            mPlayer.mCamera.SetState(CameraController.CameraState.Wait);
            mAnimation.CrossFade("befly", 0.1f);
            mPlayer.MultiRateUp(1);
        }
        else
        {
            // On failure, the drop animation plays and THROW later releases and damages the
            // player.
            mAnimation.CrossFade("drop", 0.1f);
            mStateSuperMan = EN_SUPERMAN.THROW;
        }
        UIManager.Instance.StopHandClickInBossQTE();
    }
    //若是新手教学界面
    private void ShowIntro()
    {
        DCEvent.onEvent("教学：躲避超人撞击");
        UIManager.Instance.InGameIntro(0, 280, 150, 220, 100, new Vector3(-148, 34, 0),
            new Vector3(15, -115, 0), UIManager.EN_ORIENTATION.RightDown, "躲避话梅超人的撞击");
        // Marks the boss tutorial as done both here and in saved user data, and advances the teach
        // step to 8 before saving.
        mBossTutorial = 1;
        User.Instance.SetBossTutorial(1);
        mPlayer.mTutorial = 1;
        User.Instance.SetTeachStep(8);
        UIManager.Instance.mMainMenuScript.mTeachStep = 8;
        User.Instance.Save();
    }
    //扔出炸弹，全局时间暂停但不让超人停下
    private void OnThrowOut(GameObject obj)
    {
        // Puts the boss in ATTACK so the next OnMoveEnd checks the throw quota once "throw" ends.
        mStateSuperMan = EN_SUPERMAN.ATTACK;
        mAnimation.CrossFade("throw", 0.1f);
        if (obj.GetComponentInChildren<Bomb>() != null)
        {
            obj.GetComponentInChildren<Bomb>().mBoss = this;
        }
        // Waits 0.2 seconds, then calls _OnThrowOut on this object with the thrown object.
        iTween.ValueTo(obj, iTween.Hash("from", 1f, "to", 0f,
            "time", 0.2f, "OnUPdate", "OnUpDate",
            "OnComplete", "_OnThrowOut",
            "OnCompleteTarget", this.gameObject, "OnCompleteParams", obj));
    }
    /// <summary>
    /// Computes where the thrown object lands: its target lane, 2 units ahead of the field. It then
    /// sends the object along a three-point arc and tilts it, and ReleaseBomb runs when the tilt
    /// ends.
    /// </summary>
    private void _OnThrowOut(GameObject obj)
    {
        Vector3 endPos = mPlayer.GetLanePosition(obj.GetComponent<ThrowByBoss>().mTargetPos, mBossField.position + mBossField.rotation * new Vector3(0, 0, 2.0f)
            , mBossField.rotation);
        // Probes the terrain layer straight down, from 20 above to 100 below the landing point.
        if (Physics.Linecast(endPos + new Vector3(0, 20.0f, 0), endPos + new Vector3(0, -100.0f, 0), out mHitInfo, Player.Instance.GetTerrainLayer()))
        {
            if (obj.name == "pack")
            {
                // The "pack" object rests 0.9 above the ground, other objects rest 0.7 above it,
                // and they tilt on different axes.
                endPos.y = mHitInfo.point.y + 0.9f;
                //话梅旋转的角度
                iTween.RotateBy(obj, iTween.Hash("z", -5f, "time", 0.5f, "easeType", iTween.EaseType.easeOutQuad,
                    "oncomplete", "ReleaseBomb", "oncompletetarget", this.gameObject, "oncompleteparams", obj));
            }
            else
            {
                endPos.y = mHitInfo.point.y + 0.7f;
                iTween.RotateBy(obj, iTween.Hash("x", -5f, "time", 0.5f, "easeType", iTween.EaseType.easeOutQuad,
                    "oncomplete", "ReleaseBomb", "oncompletetarget", this.gameObject, "oncompleteparams", obj));
            }
        }
        else
        {
            // If no ground is found, no arc or tilt starts, so ReleaseBomb never runs for this
            // object.
            Debug.Log("bomb on hole");
            return;
        }
        // The middle point lies halfway across but 3 units above the start height. For example, a
        // start y of 5 with an end y of 1 puts the peak at y 8.
        Vector3[] path = new Vector3[3];
        path[0] = obj.transform.position;
        path[2] = endPos;
        path[1] = path[0] + (path[2] - path[0]) * 0.5f;
        path[1].y = path[0].y + 3.0f;

        iTween.MoveTo(obj, iTween.Hash("path", path, "time", 0.5f, "easeType", iTween.EaseType.easeOutQuad));
    }
    /// <summary>
    /// Lands a thrown object. It plays its sound, faces it across or along the field, moves it from
    /// the boss's clean-up list into region 1's obstacles, and shows the tutorial hint chosen in
    /// DropBomb.
    /// </summary>
    private void ReleaseBomb(GameObject obj)
    {
        if(obj.name == "pack")
        {
            AudioController.Play("destroy_failrock",Player.Instance.mAudioTransform);
            obj.transform.rotation = mBossField.transform.rotation * Quaternion.Euler(0, 90, 0);
        }
        else
        {
            AudioController.Play("shit_onfloor", Player.Instance.mAudioTransform);
            obj.transform.rotation = mBossField.transform.rotation * Quaternion.Euler(0, 180, 0);
        }
        RemoveCleanObj(obj);
        RegionManager.Instance.GetRegion(1).AddObstacle(obj);
        obj.transform.localScale = Vector3.one;
        if (mBossTutorial == 0)
        {
            if (mTutorialType == 1)
            {
                UIManager.Instance.InGameIntro(-9, 280, 150, 200, 50, new Vector3(120, 84, 0),
                new Vector3(15, -70, 0), UIManager.EN_ORIENTATION.LeftDown, Localization.Get("lbl_ngui_tdbgj"));
                DCEvent.onEvent("教学：踢大便攻击超人");
            }
            else if (mTutorialType == 2)
            {
                UIManager.Instance.InGameIntro(2, 280, 150, 200, 100, new Vector3(-35, 82, 0),
                    new Vector3(135, -74, 0), UIManager.EN_ORIENTATION.RightDown, Localization.Get("lbl_ngui_dbzaw"));
                DCEvent.onEvent("教学：躲避超人障碍物");
            }
        }
    }
    /*
     * 一个怪物抛掷一次炸弹，
     * type  0， (炸弹 话梅)         //炸弹类型的话梅只有第三次击溃会投掷一次
     * type  1，(大石头 鸡蛋)         //第一次战斗之后，打败一次两率提升一次
     * type  2，(第一次击溃之后就可能产生大石头和红鸡蛋)      
     */
    private void DropBomb(int pos, int num)
    {
        // Type 2 usually drops to 0: it becomes 1 with a 10% chance and otherwise 0.
        if (num == 2)
        {
            num = 0;
            if (Random.Range(0.0f, 1.0f) <= 0.1f)
            {
                num = 1;
            }
        }
        // A type 1, including one just upgraded from 2, becomes 2 with a 20% chance. From 2 that
        // gives 90% type 0, 8% type 1 and 2% type 2.
        if (num == 1 && Random.Range(0.0f, 1.0f) >= 0.8f)
        {
            num = 2;
        }
        Vector3 pos_1 = mPlayer.GetLanePosition(pos, mBossField.position + mBossField.rotation * new Vector3(0, 0, 4.0f), mBossField.rotation);
        // The ground point is lowered by 0.3, and the spawn adds 5, so the object appears 4.7
        // above the ground.
        if (Physics.Linecast(pos_1 + new Vector3(0, 20.0f, 0), pos_1 + new Vector3(0, -100.0f, 0), out mHitInfo, Player.Instance.GetTerrainLayer()))
        {
            pos_1.y = mHitInfo.point.y - 0.3f;
        }
        else
        {
            Debug.Log("bomb on hole");
            return;
        }
        GameObject bomb;
        // In the tutorial, mBombStep picks a fixed object and num is ignored. Any step other than
        // 1 or 2 returns without spawning anything.
        if (mBossTutorial == 0)
        {
            switch (mBombStep)
            {
                case 1:
                    mTutorialType = 1;
                    bomb = RegionManager.Instance.MapObjPool.Spawn("bullet");
                    bomb.transform.position = (pos_1 + new Vector3(0, 5f, 0));
                    bomb.transform.rotation = Quaternion.identity;
                    mBombStep++;
                    break;
                case 2:
                    mTutorialType = 2;
                    bomb = RegionManager.Instance.MapObjPool.Spawn("pack");
                    bomb.transform.position = (pos_1 + new Vector3(0, 5f, 0));
                    bomb.transform.rotation = Quaternion.identity;
                    mBombStep++;
                    break;
                default:
                    return;
            }
        }
        else
        {
            // Outside the tutorial, the "pack" object faces across the field and others face back
            // along it, matching ReleaseBomb.
            bomb = RegionManager.Instance.MapObjPool.Spawn(mBomb[num]);
            bomb.transform.position = (pos_1 + new Vector3(0, 5f, 0));
            if (bomb.name == "pack")
            {
                bomb.transform.rotation = mBossField.transform.rotation * Quaternion.Euler(0, 90, 0);
            }
            else
            {
                bomb.transform.rotation = mBossField.transform.rotation * Quaternion.Euler(0, 180, 0);
            }
        }
        wlUtil.EnableCollider(bomb);
        bomb.transform.localScale = Vector3.one;

        // Registered for clean-up here; ReleaseBomb removes it again once it lands.
        AddCleanObj(bomb);
        bomb.transform.parent = mBossField;
        bomb.GetComponent<ThrowByBoss>().mTargetPos = pos;

        // A MoveBy of zero over 0.3 seconds only delays OnThrowOut.
        iTween.MoveBy(bomb, iTween.Hash("amount", Vector3.zero, "time", 0.3f, "oncomplete", "OnThrowOut",
            "oncompletetarget", this.gameObject, "oncompleteparams", bomb));
    }

    /// <summary>
    /// Throws one, two or three objects chosen by mLevel, or the fixed tutorial throws. Each call
    /// counts toward the rush quota, including tutorial calls.
    /// </summary>
    public override void Attack()
    {
        mBombLane = 2;
        mBulletLane = 2;
        mBombCount++;
        int mBombAttackType = 0;// 0--------一个炸弹  1--------两个但可能有石头或者鸡蛋  2-------三个
        // Levels below 3 throw one. Levels 3–4 throw one or two, 5–6 throw two, 7–8 throw two or
        // three, and 9–10 throw three. A level of 11 or above matches no branch and keeps 0.
        if (mLevel < 3) mBombAttackType = 0;
        if (mLevel >= 3 && mLevel < 5) mBombAttackType = Random.Range(0, 2);
        if (mLevel >= 5 && mLevel < 7) mBombAttackType = 1;
        if (mLevel >= 7 && mLevel < 9) mBombAttackType = Random.Range(1, 3);
        if (mLevel >= 9 && mLevel < 11) mBombAttackType = 2;
        // The tutorial check reads saved user data rather than mBossTutorial. Step 1 throws into
        // lane 0 and step 2 into lane 1.
        if (User.Instance.GetBossTutorial() == 0)
        {
            switch (mBombStep)
            {
                case 1:
                    DropBomb(0, 0);
                    break;
                case 2:
                    DropBomb(1, 0);
                    break;
            }
            return;
        }
        switch (mBombAttackType)
        {
            case 0://一个
                {
                    int bombType;
                    int randomLane = SetBomb(out bombType);
                    DropBomb(randomLane, bombType);
                }
                break;
            case 1://两个，可能是大石头或者鸡蛋
                {
                    int bombType;
                    int randomLane = SetBomb(out bombType);
                    DropBomb(randomLane, bombType);
                    randomLane = SetBomb(out bombType);
                    DropBomb(randomLane, bombType);
                }
                break;
            case 2://三个，可能出现大石头和鸡蛋
                {
                    // Three throws, one into each of lanes -1, 1 and 0, each with a type from
                    // GetBombTypeByLevel.
                    DropBomb(-1, GetBombTypeByLevel());
                    DropBomb(1, GetBombTypeByLevel());
                    DropBomb(0, GetBombTypeByLevel());
                }
                break;
            default:
                Debug.Log("!!!!!!!!!!!!");
                break;
        }
    }

    /// <summary>
    /// Attack delays get shorter at higher levels and become ten times shorter once HP is at or
    /// below a third. For example, at level 2 the delay is 0.25–0.5 normally and 0.025–0.05 when
    /// low.
    /// </summary>
    public float GenNextAttackTime()
    {
        if (mHP <= mMaxHP / 3)
            return Random.Range(0.05f / mLevel, 0.1f / mLevel);
        else
            return Random.Range(0.5f / mLevel, 1f / mLevel);
    }
}
