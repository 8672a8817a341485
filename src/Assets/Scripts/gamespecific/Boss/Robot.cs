/*
 * Runs a robot boss fight as a state machine kept in mStateRobot and advanced inside the OnMoveEnd
 * override, where each call counts its timers down by Time.fixedDeltaTime. After the entrance
 * path, the robot alternates between bomb throws started by Attack and, once enough bombs have
 * been thrown, a one-sided ground slam. The first slam cycle after _OnInit leads to one big attack
 * chosen at random. In one, the player must clear a signal tower with a tap QTE before a missile
 * strikes; in the other, a magnet phase has the player collect electrodes of the robot's polarity
 * while it walks closer. Several timed steps chain through iTween callbacks named by string, so
 * those method names must stay in step with the hashes that mention them.
 */
using UnityEngine;

public class Robot : Boss {

    /// <summary>
    /// Polarity chosen at random in TAKE_MAGNET; ChangeCount adds to the player's electrode count
    /// only for electrodes matching it and subtracts otherwise.
    /// </summary>
    private EN_ELECTRODE mBossElectrode;

    /// <summary>
    /// Filled by judge's ground linecast; being a shared field, it only holds the latest hit.
    /// </summary>
    RaycastHit mHitInfo;

    public enum EN_ELECTRODE
    {
        ANODE,
        CATHODE
    }

    /// <summary>
    /// Guards WAIT_BEAT so that the slam effect and its damage happen once per slam; it is cleared
    /// when the robot starts jumping back.
    /// </summary>
    bool mIsCreatedBeatEffect;

    private enum EN_ROBOT
    {
        ENTER,
        STAND,
        ATTACK,
        WAIT,
        WAIT_BEAT,
        WAIT_JUMP_BACK,
        THROW_SIGNAL_TOWER,
        THROW_SIGNAL_END,
        WAIT_QTE,
        TAKE_MAGNET,
        CLOSE_TO_PLAYER,
        CLOSE_TO_BEAT,
        WAIT_CLOSE_TO_BEAT,
        WAIT_CLOSE_TO_BACK,
        WAIT_BOSS_BOOM,
        BOSS_BOOM
    }

    /// <summary>
    /// Current phase; OnMoveEnd switches on it, and Attack, MissileAttackPlayerEnd and
    /// MissileAttackBossEnd also set it from outside the switch.
    /// </summary>
    private EN_ROBOT mStateRobot;

    /// <summary>
    /// Names of pooled bomb prefabs, indexed by the value SetBomb hands back through its out
    /// parameter.
    /// </summary>
    public string[] mBomb;
    private GameObject mHead;

    int mNeedBomb; // 几波炸弹
    int mBombCount; // 纪录发射的炸弹数量

    float mBeatTime;
    float mWaitThrowTime;
    float mWaitBeatTime;
    float mWaitBackTime;

    float mAttackTime; // 一次扔炸弹间隔的时间
    float mWaitTime; // 发射炸弹后的等待时间

    /// <summary>
    /// Local z saved just before the lunge at the player; both return states lerp back to it and
    /// then snap to it exactly.
    /// </summary>
    float mZBeforeJump;

    public GameObject mBlast; // 射击后的爆炸效果
    /// <summary>
    /// Instantiated as a child of the robot when it lands at the end of the entrance path.
    /// </summary>
    [HideInInspector]
    public GameObject mExplosion;

    GameObject mRHand;
    GameObject mLHand;

    GameObject mTower;
    ParticleSystem mTowerParticle;
    GameObject mMissile;

    GameObject mMagnet;
    GameObject mHeadElec;

     /// <summary>
     /// Forward speed in local z units per second during CLOSE_TO_PLAYER, set to 0.7 when the
     /// magnet phase starts.
     /// </summary>
     float mInitSpeed;
     /// <summary>
     /// Accumulates toward 2 seconds between electrode launches; starting it at 1 makes the first
     /// launch come after one second, then every two seconds.
     /// </summary>
     float mLaunchTime;

    /// <summary>
    /// Countdown before the close-range slam lands; after it lands it is parked at 11 so
    /// WAIT_CLOSE_TO_BEAT neither counts down nor hits again.
    /// </summary>
    float mWaitCloseBeatTime;

    float mWaitBoomTime;

    /// <summary>
    /// Pause between a full electrode count and the boss taking damage.
    /// </summary>
    float mWaitBossBoomTime;

    /// <summary>
    /// Set when the first slam leads into a tower or magnet attack; only _OnInit clears it, so each
    /// robot does one big attack.
    /// </summary>
    bool mHaveUsedBig;

    /// <summary>
    /// Side of the slam, 1 or -1, chosen in ATTACK and read by WAIT and WAIT_BEAT to place the
    /// lunge, the effect and the hit.
    /// </summary>
    int lane;

    void Start()
    {
    }

    /// <summary>
    /// Also removes the thrown tower and missile, since they may be parented to the player or the
    /// field rather than to the robot.
    /// </summary>
    public override void Destroy()
    {
        if (mTower != null)
            Destroy(mTower);
        if (mMissile != null)
            Destroy(mMissile);
        Destroy(gameObject);
    }

    /// <summary>
    /// Resets timers and counters for a fresh fight, finds the hand and head bones by their rig
    /// paths, and starts the "robot_enter" path with the state set to ENTER.
    /// </summary>
    public override void _OnInit()
    {
        // Local point on the robot where the boom effect is placed in BOSS_BOOM and
        // MissileAttackBossEnd.
        BOOM_EFFECT_POS = new Vector3(0f,0.009f,0.006f);
        mWaitThrowTime = 1f;
        mWaitBackTime = 0.5f;
        mWaitBeatTime = 1f;
        mWaitTime = 2f;
        mBombCount = 0;
        // Three bombs are thrown before the first slam; ATTACK raises this by three after each
        // slam, up to nine.
        mNeedBomb = 3;
        mBeatTime = 0.2f;
        mAttackTime = 2f;
        // The hands hold bombs, the tower, the magnet and the missile before release; the head
        // carries the electrode and, later, the tower.
        mRHand = wlUtil.Find(gameObject, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand");
        mLHand = wlUtil.Find(gameObject, "Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand");
        MoveOnPath("robot_enter");
        mAnimation["foward"].speed = 1.3f;
        mAnimation["thrownforward"].speed = 1.3f;
        mSpeed = 50f;
        mBody = wlUtil.Find(gameObject, "objdefault");
        mLookBossTime = 0.4f;
        mShowBossTime = 1.2f;
        mBombEffectsTime = 0.3f;
        mStateRobot = EN_ROBOT.ENTER;
        mShowBossPos = new Vector3(1f, 4.5f, 14f);
        mHead = wlUtil.Find(gameObject,"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head/Bip001 HeadNub");
        mIsCreatedBeatEffect = false;

        mHaveUsedBig = false;

        mBossName = "robot";

        mBossClickTimeSlotPos = new Vector3(0,390,0);
    }

    public override void ResumeShowBoss()
    {
        mPlayer.Resume();
        mPlayer.mCamera.SetState(CameraController.CameraState.Robot);
    }

    public override void OnMoveEnd()
    {
        // Single entry point for the phase logic; because timers drop by Time.fixedDeltaTime per
        // call, their values read as seconds only if the call comes once per physics step.
        switch(mStateRobot)
        {
            case EN_ROBOT.ENTER:
            // Landing from the entrance path: turn to the boss field's yaw, drop 0.35 to the
            // ground, play the landing explosion and camera shake, and schedule the first attack
            // two seconds later.
            mTransform.eulerAngles = new Vector3(0f, mBossField.GetComponent<BossField>().mRotation.eulerAngles.y, 0f);
            mTransform.localPosition += new Vector3(0f, -0.35f, 0f);
            mStateRobot = EN_ROBOT.STAND;
            CameraController cc = FindObjectOfType<CameraController>();
            GameObject boom = Instantiate(mExplosion, transform.position, Quaternion.identity) as GameObject;
            boom.transform.parent = transform;
            cc.Shake(2f);
            mNextAttackTime = 2f;
            break;

            case EN_ROBOT.STAND:
            // Idle walk; the robot leaves STAND through Attack, not from here.
            mAnimation.Play("foward");
            break;

            // 正在进攻
            case EN_ROBOT.ATTACK:
            // 攻击结束
            if(!mAnimation.IsPlaying("thrownforward"))
            {
                // 攻击炸弹次数是否达到连击次数
                if(mBombCount >= mNeedBomb)
                {
                    // Combo reached: the bomb count restarts, the next combo grows 3, 6, 9 and
                    // then stays at 9, and a random side is warned with a shadow before the slam.
                    mBombCount = 0;
                    mNeedBomb += 3;
                    if(mNeedBomb > 9)
                        mNeedBomb = 9;
                   
                        lane = 1;
                        if(UnityEngine.Random.Range(0f,1f) > 0.5f)
                            lane = -1;
                        mBossField.GetComponent<BossField>().WarnShadow(lane, 0.5f);
                        mStateRobot = EN_ROBOT.WAIT;
                                                
                }
                else
                {
                    // Combo not finished, so the robot returns to STAND with a short, level-scaled
                    // delay from GenNextAttackTime.
                    mStateRobot = EN_ROBOT.STAND;
                    mNextAttackTime = GenNextAttackTime();
                }
            }
            break;
            // 发射炸弹后等待的那段时间
            case EN_ROBOT.WAIT:
             // mWaitTime starts at 2 seconds and is reset to 2 when it runs out, leaving time to
             // leave the warned side before the lunge.
             mWaitTime -= Time.fixedDeltaTime;
            mAnimation.Play("foward");
            if(mWaitTime < 0)
            {                
                mBossField.GetComponent<BossField>().ShadowClear(0);      
                mAnimation.Play("beat2");
                // Saved so WAIT_JUMP_BACK can bring the robot back to this depth.
                mZBeforeJump = mTransform.localPosition.z;     
                        // 固定的冲锋路线
                float x = 0;
                if(lane == 1)
                {
                    // Lunge x targets for lane 1 and lane -1; the robot reaches local z -33 in
                    // 0.35 seconds after a 0.1 second delay.
                    x = 0.5f;
                }
                else
                {
                    x = -2.2f;
                }         
                iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(x, -0.5f, -33), "time", 0.35f, "delay", 0.1f, "islocal", true, "easeType", iTween.EaseType.easeOutQuad));
                mStateRobot = EN_ROBOT.WAIT_BEAT;
                mWaitTime = 2f;

                mPlayer.mCamera.robotBeatTime = 1.5f;
            } 
                  
            break;

            // 等等，起跳后准备敲下去
            case EN_ROBOT.WAIT_BEAT:
            // mWaitBeatTime runs from 1 down to 0. The hit lands once it drops to 0.5, and the
            // robot jumps back when it reaches 0. There the timer is reset to 1 before the check
            // below, so that check does not fire again in the same call.
            if(mWaitBeatTime > 0f)
            {
                mWaitBeatTime -= Time.fixedDeltaTime;
            }
            else
            {
                mWaitBeatTime = 1f;
                iTween.MoveBy(gameObject, iTween.Hash("y", 5, "time", 0.25f, "easeType", iTween.EaseType.easeOutQuad));
                iTween.MoveBy(gameObject, iTween.Hash("y", -5, "time", 0.25f, "delay", 0.25f, "easeType", iTween.EaseType.easeInQuad));
                mStateRobot = EN_ROBOT.WAIT_JUMP_BACK;
                mIsCreatedBeatEffect = false;
            }

                        
            // One hit per slam. The effect goes at x 1.4 or -1.4 on the slammed side, and a player
            // in that side lane or the centre lane 0 loses 1 health, so only the opposite outer
            // lane avoids it. Example: lane -1 hits players in lanes -1 and 0.
            if(mWaitBeatTime <= 0.5f)
            {
                if(!mIsCreatedBeatEffect)
                {
                    mIsCreatedBeatEffect = true;
                    float  x = 0;
                    if(lane == 1)
                    {
                        x = 1.4f;
                    }
                    else
                    {
                        x = -1.4f;
                    }
                    GameObject explosionwarning = Instantiate(GameManager.Instance.mRobotBeatEffect) as GameObject;
                    explosionwarning.transform.parent = mBossField.transform;
                    explosionwarning.transform.localPosition = new Vector3(x, 0, -30.5f);
                    Destroy(explosionwarning, 2);
                    mPlayer.mCamera.Shake(1.2f);
                    if(lane == 1)
                    {
                        if(mPlayer.GetCurLane() == 1 || mPlayer.GetCurLane() == 0)
                        {
                            mPlayer.SubHealth(1f,"robot_beat");
                            mPlayer.Shake(5f);
                        }
                    }
                    else if(lane == -1)
                    {
                         if(mPlayer.GetCurLane() == -1 || mPlayer.GetCurLane() == 0)
                         {
                            mPlayer.SubHealth(1f,"robot_beat");
                            mPlayer.Shake(5f);
                         }
                    }

                }
            }            
            break;

            // 带回去
            case EN_ROBOT.WAIT_JUMP_BACK:
            // Each call closes a share of the remaining gap equal to fixedDeltaTime * 5, for
            // example 10% at a 0.02 step; after 0.5 seconds the position snaps to the saved z and
            // x 0.
            Vector3 tempp = mTransform.localPosition;
            tempp.z = Mathf.Lerp(tempp.z,mZBeforeJump,Time.fixedDeltaTime * 5f);
            tempp.x = Mathf.Lerp(tempp.x,0f,Time.fixedDeltaTime * 5f);
            mWaitBackTime -= Time.fixedDeltaTime;
            
            if(mWaitBackTime <= 0f)
            {
                mWaitBackTime = 0.5f;
                mAnimation.Play("foward");
                // After the first slam there is a 50/50 choice between the tower and the magnet
                // attack; later slams go straight back to STAND after 2 seconds.
                if(mHaveUsedBig)
                {
                    mStateRobot = EN_ROBOT.STAND;              
                    mNextAttackTime = 2f;
                }
                else
                {
                    if(UnityEngine.Random.Range(0f,1f) >= 0.5f)
                    {
                        mStateRobot = EN_ROBOT.THROW_SIGNAL_TOWER;
                    }
                    else
                        mStateRobot = EN_ROBOT.TAKE_MAGNET;
                    mHaveUsedBig = true;
                }
                tempp.z = mZBeforeJump;
                tempp.x = 0f;
                mPlayer.mCamera.robotTime = 1f;
                mPlayer.mCamera.mCameraSpeedInBoss = 1f;
            }
            mTransform.localPosition = tempp;
            break;

            // 要开火箭了
            case EN_ROBOT.THROW_SIGNAL_TOWER:
            // One-second windup, then the tower is created in the right hand while the throw
            // animation plays.
            if(mWaitThrowTime > 0f)
                mWaitThrowTime -= Time.fixedDeltaTime;
            else
            {
                mWaitThrowTime = 1f;
                mStateRobot = EN_ROBOT.THROW_SIGNAL_END;
                mAnimation.CrossFade("thrownforward",0.1f);
                mTower = Instantiate(GameManager.Instance.mSignalTower) as GameObject;
                // Kept so WhenQteClick can step its colour and ChangeEffectSize can grow it.
                mTowerParticle = mTower.GetComponentInChildren<ParticleSystem>();
                mTower.transform.parent = mRHand.transform;
                mTower.transform.localPosition = new Vector3(-0.0023f,0.0014f,0.0002f); 
                // A zero-amount MoveBy works as a 0.34 second timer that passes the tower to
                // OnThrowSignalTower; the ValueTo finishes in ThrowMissile after 0.5 seconds.
                iTween.MoveBy(mTower, iTween.Hash("amount", Vector3.zero, "time", 0.34f, "oncomplete", "OnThrowSignalTower", "oncompletetarget", gameObject, "oncompleteparams", mTower));
            	iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "onUpdate", "OnUpdate", "time", 0.5f, "onComplete", "ThrowMissile"));
            }
            break;

            case EN_ROBOT.THROW_SIGNAL_END:
            if(!mAnimation.IsPlaying("thrownforward"))
            {
                mAnimation.CrossFade("foward",0.1f);
                mStateRobot = EN_ROBOT.WAIT_QTE;
            }
            break;

            // No timer runs here; QteClickEnd leads to MissileAttackPlayerEnd or
            // MissileAttackBossEnd, and both set the state back to STAND.
            case EN_ROBOT.WAIT_QTE:
            // 等待qte的结束    
            break;

            // 夹出了电结
            case EN_ROBOT.TAKE_MAGNET:
            if(mWaitThrowTime > 0f)
                mWaitThrowTime -= Time.fixedDeltaTime;
            else
            {
                mPlayer.mCamera.SetState(CameraController.CameraState.RobotTakeMagnet);
                mWaitThrowTime = 1f;
                // The electrode slot UI stays visible for the magnet phase and is hidden when the
                // phase ends by either route.
                UIManager.Instance.mGameMainScript.mRobotElectrodeSlot.SetActive(true);
				// Electrodes needed for the boss boom: 5 up to level 3, 9 for levels 4 to 6, and
				// 12 from level 7.
				if (Boss.mLevel <= 3)
				{
					mPlayer.mElectrodeMax = 5;
				}
				else if (Boss.mLevel >= 4 && Boss.mLevel <= 6)
				{
					mPlayer.mElectrodeMax = 9;
				}
				else if (Boss.mLevel >= 7)
				{
					mPlayer.mElectrodeMax = 12;
				}
				
                mAnimation.Play("xipan");

                mMagnet = Instantiate(GameManager.Instance.mMagnet) as GameObject;
                mMagnet.transform.parent = mRHand.transform;
                mMagnet.transform.localPosition = new Vector3(-0.002f,0.0025f,-0.001f);
				mMagnet.transform.localRotation = Quaternion.Euler(-17,-17,-54);

                mInitSpeed = 0.7f;

                // The UI electrode icon shows the chosen polarity by its rotation: 0 degrees for
                // ANODE and 180 for CATHODE.
                float tmp = UnityEngine.Random.Range(0f,1f);
                if(tmp >= 0.5f)
                {
                	mBossElectrode = EN_ELECTRODE.ANODE;
                	mHeadElec = Instantiate(GameManager.Instance.mAnode) as GameObject;
                	UIManager.Instance.mGameMainScript.mRobotElectrode.transform.localRotation = Quaternion.Euler(0f,0f,0f);
                	
                }
                else
                {
                	mBossElectrode = EN_ELECTRODE.CATHODE;
                	mHeadElec = Instantiate(GameManager.Instance.mCathode) as GameObject;
                	UIManager.Instance.mGameMainScript.mRobotElectrode.transform.localRotation = Quaternion.Euler(0f,0f,180f);
                }
                mHeadElec.transform.parent = mHead.transform;
                mHeadElec.transform.localScale = new Vector3(0.04f,0.04f,0.04f);
                mHeadElec.transform.localRotation = Quaternion.Euler(0f,-90f,-150f);
                mHeadElec.transform.localPosition = new Vector3(-0.0014f,-0.001f,0f);
                UIManager.Instance.mGameMainScript.mRobotElectrodeProgress.fillAmount = 0;
                mLaunchTime = 1f;
                mStateRobot = EN_ROBOT.CLOSE_TO_PLAYER;
            }
            break;

            case EN_ROBOT.CLOSE_TO_PLAYER:
            Vector3 tempp1 = mTransform.localPosition;
            // The robot creeps toward the player at mInitSpeed; reaching local z -33 ends the
            // phase with a close-range slam.
            tempp1.z += mInitSpeed * Time.fixedDeltaTime;
            mTransform.localPosition = tempp1;

            mLaunchTime += Time.fixedDeltaTime;
            if(mLaunchTime >= 2f)
            {
                mLaunchTime = 0f;
                LaunchElectrode();
            }

            if(tempp1.z >= -33f)
            {
                mStateRobot = EN_ROBOT.CLOSE_TO_BEAT;
                UIManager.Instance.mGameMainScript.mRobotElectrodeSlot.SetActive(false);
            } 
			// This is checked after the distance test, so a full electrode count wins even on the
			// tick the robot arrives.
			if (mPlayer.mElectrodeCount >= mPlayer.mElectrodeMax)
			{
				mWaitBossBoomTime = 0.5f;
				mStateRobot = EN_ROBOT.WAIT_BOSS_BOOM;
   
			}
            break;

			case EN_ROBOT.WAIT_BOSS_BOOM:
			// Enough electrodes: after 0.5 seconds the slot UI is hidden and BOSS_BOOM starts with
			// a 0.3 second timer.
			if (mWaitBossBoomTime > 0)
				mWaitBossBoomTime -= Time.fixedDeltaTime;
			else
			{
				UIManager.Instance.mGameMainScript.mRobotElectrodeSlot.SetActive(false);
				mStateRobot = EN_ROBOT.BOSS_BOOM;
				mWaitBoomTime = 0.3f;
				mPlayer.mElectrodeCount = 0;
			}
            break;

			case EN_ROBOT.BOSS_BOOM:
			// The exact match only holds on the first call after WAIT_BOSS_BOOM stores 0.3,
			// because the countdown below changes the value, so the effect and the 10 damage
			// happen once.
			if (mWaitBoomTime == 0.3f)
			{
				GameObject boomEffect = Instantiate(GameManager.Instance.mBoomEffect) as GameObject;
				boomEffect.transform.parent = mTransform;
				boomEffect.transform.localPosition = BOOM_EFFECT_POS;
				boomEffect.transform.localRotation = Quaternion.Euler(0,180, 0);  
				iTween.ShakeRotation(gameObject, iTween.Hash("amount", new Vector3(20, 20, 20), "time", 0.2f, "delay", 0.2f));
				TakeDamage(10);
				// On a killing blow the camera switches back to the Robot state; the return
				// sequence below still runs.
				if (mHP <= 0)
				{
					mPlayer.mCamera.SetState(CameraController.CameraState.Robot);
					mPlayer.mCamera.robotTime = 1;
					mPlayer.mCamera.mCameraSpeedInBoss = 1.2f;
				}
			}
			if (mWaitBoomTime > 0)
				mWaitBoomTime -= Time.fixedDeltaTime;
			else
			{
				// After 0.3 seconds the magnet and the head electrode are removed and the robot
				// hops back as it does after a close slam.
				Destroy(mMagnet);
				Destroy(mHeadElec);
                mAnimation.Play("foward");         
                iTween.MoveBy(gameObject, iTween.Hash("y", 5, "time", 0.25f, "easeType", iTween.EaseType.easeOutQuad));
                iTween.MoveBy(gameObject, iTween.Hash("y", -5, "time", 0.25f, "delay", 0.25f, "easeType", iTween.EaseType.easeInQuad));
                mWaitBackTime =  0.5f;
                mStateRobot = EN_ROBOT.WAIT_CLOSE_TO_BACK;
				
				mPlayer.mCamera.SetState(CameraController.CameraState.Robot);
				mPlayer.mCamera.robotTime = 1.7f;
				mPlayer.mCamera.mCameraSpeedInBoss = 3.5f;
			}
            break;

            case EN_ROBOT.CLOSE_TO_BEAT:
            // The robot reached the player without a full count: the magnet is dropped and a
            // point-blank slam lands 0.27 seconds into the "beat" animation.
            Destroy(mMagnet);
            Destroy(mHeadElec);
            mAnimation.Play("beat");
            mWaitCloseBeatTime = 0.27f;
            mStateRobot = EN_ROBOT.WAIT_CLOSE_TO_BEAT;
            break;

            case EN_ROBOT.WAIT_CLOSE_TO_BEAT:

            // The < 10 bound stops the parked value 11 from being counted down, so the blast below
            // fires once per close slam.
            if(mWaitCloseBeatTime > 0 && mWaitCloseBeatTime < 10)
            {
                mWaitCloseBeatTime -= Time.fixedDeltaTime;
            }

            if(mWaitCloseBeatTime < 0)
            {
                GameObject explosionwarning = Instantiate(GameManager.Instance.mBoomEffect) as GameObject;
                Destroy(explosionwarning, 2);

                explosionwarning.transform.parent = mBossField;
                explosionwarning.transform.localPosition = new Vector3(0, 0, -31.0f);

                mPlayer.mCamera.Shake(1.2f);
                mPlayer.Shake(5f);
				// Damage grows with level, for example 3 at level 1 and 4 at level 7.
				mPlayer.SubHealth(3 + (Boss.mLevel - 1) / 6, "robot_close_beat");
                mWaitCloseBeatTime = 11f;
            }

            // When the "beat" animation ends, the robot hops and returns through
            // WAIT_CLOSE_TO_BACK with a faster camera.
            if(!mAnimation.IsPlaying("beat"))
            {
                iTween.MoveBy(gameObject, iTween.Hash("y", 5, "time", 0.25f, "easeType", iTween.EaseType.easeOutQuad));
                iTween.MoveBy(gameObject, iTween.Hash("y", -5, "time", 0.25f, "delay", 0.25f, "easeType", iTween.EaseType.easeInQuad));
                mWaitBackTime =  0.5f;
                mStateRobot = EN_ROBOT.WAIT_CLOSE_TO_BACK;

                mPlayer.mCamera.SetState(CameraController.CameraState.Robot);
                mPlayer.mCamera.robotTime = 1.7f;
                mPlayer.mCamera.mCameraSpeedInBoss = 3.5f;
            }
            break;

            case EN_ROBOT.WAIT_CLOSE_TO_BACK:
            // Same return as WAIT_JUMP_BACK but without the big-attack choice; it always ends in
            // STAND with a 2 second delay.
            Vector3 tempp2 = mTransform.localPosition;
            tempp2.z = Mathf.Lerp(tempp2.z,mZBeforeJump,Time.fixedDeltaTime * 5f);
            tempp2.x = Mathf.Lerp(tempp2.x,0f,Time.fixedDeltaTime * 5f);
            mWaitBackTime -= Time.fixedDeltaTime;
            if(mWaitBackTime <= 0f)
            {
                mWaitBackTime = 0.5f;
                mAnimation.Play("foward");
                mStateRobot = EN_ROBOT.STAND;
                mNextAttackTime = 2;
                tempp2.z = mZBeforeJump;
                tempp2.x = 0f;
            }
            mTransform.localPosition = tempp2;
            break;
        }
    }

    /// <summary>
    /// Drops a world position onto standable ground. A line from 20 above to 100 below is cast on
    /// the player's stand layer, and on a hit y becomes the hit height plus 0.8. With no hit the
    /// position comes back unchanged.
    /// </summary>
    Vector3 judge(Vector3 pos)
    {
        if (Physics.Linecast(pos + new Vector3(0, 20, 0), pos + new Vector3(0, -100, 0), out mHitInfo, Player.Instance.GetCanStandLayer()))
        {
            pos.y = mHitInfo.point.y + 0.8f;
        }
        return pos;
    }

    // qte点击
    bool WhenQteClick()
    {
        // Runs on each QTE tap: it steps the tower particle colour and returns true to end the QTE
        // once the colour is fully red.
        AudioController.Play("flappybird_jump", Player.Instance.mAudioTransform);
        // The step shrinks as the level rises: 4/(2*1+18) = 0.2 at level 1 and 4/28 ≈ 0.143 at
        // level 5, so higher levels need more taps.
        float inc = 4f / ((float)Boss.mLevel * 2f + 18);
        Color color = mTowerParticle.startColor;
        // Channels change in a fixed order. Green rises until green or red reaches 1, then blue
        // falls to 0, then red rises to 1, and finally green falls. The QTE succeeds when green is
        // at or below 0 and red at or above 1.
        if(color.g < 1 && color.r < 1)
            color.g += inc;
        else if(color.b > 0)
            color.b -= inc;
        else if(color.r < 1)
        {
            color.r += inc;
        }
        else
        {
            color.g -= inc;
        }
        mTowerParticle.startColor = color;
        if(color.g <= 0 && color.r >= 1)
        {
            iTween.Stop(mTower);
            return true;
        }
        // On every tap that does not finish the QTE, the tower gets a short scale shake.
        iTween.ShakeScale(mTower, new Vector3(20f, 20f, 20f), 0.2f);
        
        return false;
    }

    /// <summary>
    /// Receives the QTE result. Success frees the player and sends the tower on a one-second path
    /// back to the robot, growing it and its particles before MissileAttackBoss. Failure sends the
    /// missile at the player.
    /// </summary>
    void QteClickEnd(bool isSucess, float totalTime)
    {
        UIManager.Instance.StopHandClickInBossQTE();
        if(isSucess)
        {
            mPlayer.mIsBindByBoss = false;
            // Reparented to the robot so the local path targets below are in the robot's space.
            mTower.transform.parent = mTransform;

            Vector3[] path = new Vector3[3];
            path[0] = mTower.transform.localPosition;
            path[2] = new Vector3(-0.0002f, 0.0185f, 0);
            path[1] = (path[2] - path[1]) * 0.5f + path[0];
            path[1].y = path[1].y;
            iTween.MoveTo(mTower, iTween.Hash("path", path, "time", 1.0f, "easeType", iTween.EaseType.linear, "isLocal", true, "movetopath", false, "onCompletetarget", gameObject, "onComplete", "MissileAttackBoss"));
            iTween.RotateBy(mTower, iTween.Hash("y", 10, "time", 1, "easeType", iTween.EaseType.linear));
            iTween.ScaleTo(mTower, iTween.Hash("scale", new Vector3(0.08f, 0.08f, 0.08f), "time", 1.0f, "easeType", iTween.EaseType.linear));
            // Particle start size rises from 0.9 to 3 through ChangeEffectSize over the same
            // second as the flight.
            iTween.ValueTo(mTower, iTween.Hash("from", 0.9f, "to", 3.0f, "time", 1.0f, "easeType", iTween.EaseType.linear, "OnUpdate", "ChangeEffectSize", "OnUpdateTarget", gameObject));
        }
        else
        {
            MissileAttackPlayer();
        }
    }

    void ChangeEffectSize(float size)
    {
        mTowerParticle.startSize = size;
    }

    // 导弹对玩家攻击
    void MissileAttackPlayer()
    {
        // Parenting to the player makes the local target a point on the player; stopping the
        // missile's move tweens first ends its looping path from _OnThrowMissile.
        mMissile.transform.parent = mPlayer.mTransform;
        iTween.Stop(mMissile,"mov");
        iTween.MoveTo(mMissile, iTween.Hash("position", new Vector3(0.083f,0.95f,-0.456f), "time", 0.5f, "easeType", iTween.EaseType.easeInQuad, "isLocal", true, "orienttopath", true, "onComplete", "MissileAttackPlayerEnd", "onCompleteTarget", gameObject));
    }

    void MissileAttackPlayerEnd()
    {
        // Missile damage rises with level, for example 2 at level 5 and 3 at level 10. The tower
        // and missile are then destroyed and the robot returns to STAND after 1 second.
        mPlayer.SubHealth(1 + Boss.mLevel / 5, "robot_missile");
        mPlayer.mCamera.Shake(1.3f);
        Destroy(mTower);
        Destroy(mMissile);
        mStateRobot = EN_ROBOT.STAND;
        mNextAttackTime = 1;
        mPlayer.mIsBindByBoss = false;
        mPlayer.Shake(5f);
    }

    // 导弹对boss攻击
    void MissileAttackBoss()
    {
        // The tower is pinned to the head, and the missile's loop is stopped before it dives to a
        // point near it.
        mTower.transform.parent = mHead.transform;
        mTower.transform.localPosition = new Vector3(0.000358461f, -0.0022818f, 0.0002642083f);
        mTower.transform.localRotation = Quaternion.Euler(-77f,-81.8f,173f);
        iTween.Stop(mMissile,"mov");
        iTween.MoveTo(mMissile, iTween.Hash("position", new Vector3(-0.0002766705f,0.01f,0.005635786f), "time", 0.5f, "easeType", iTween.EaseType.easeInQuad, "isLocal", true, "orienttopath", true, "onComplete", "MissileAttackBossEnd", "onCompleteTarget", gameObject));

    }

    void MissileAttackBossEnd()
    {
        iTween.ShakeRotation(gameObject, iTween.Hash("amount", new Vector3(10,10,10),"time",0.2f,"delay",0.2f));
        // The effect is placed relative to the robot and then moved under the boss field. Unity
        // keeps its world position on reparenting, so it stays where it appeared while the robot
        // moves, and it is destroyed after 2 seconds.
        GameObject boomEffect = Instantiate(GameManager.Instance.mBoomEffect) as GameObject;
        boomEffect.transform.parent = mTransform;
        boomEffect.transform.localPosition = BOOM_EFFECT_POS;
        boomEffect.transform.localRotation = Quaternion.Euler(0,180, 0); 
        boomEffect.transform.parent = mBossField;
        Destroy(boomEffect, 2);
        Destroy(mTower);
        Destroy(mMissile);
        TakeDamage(10);
        mStateRobot = EN_ROBOT.STAND;
        mNextAttackTime = 1;
    }

    /// <summary>
    /// Spawns count bombs in the right hand. The ValueTo then calls _DropBomb after 0.5 seconds,
    /// which throws one more from the left hand, so DropBomb(n) throws n + 1 bombs in total.
    /// </summary>
    void DropBomb(int count)
    {
        for(int i = 0; i < count; i++)
        {
            int end = -1;
            int temp = SetBomb(out end);
            // The value SetBomb returns is stored in ThrowByBoss.mTargetPos and later used by
            // OnThrowOut as a lane index; end picks the prefab name.
            GameObject o = RegionManager.Instance.MapObjPool.Spawn(mBomb[end]);
            o.transform.localScale = Vector3.one;
            // AddCleanObj here is paired with RemoveCleanObj in _OnThrowOut once the bomb lands.
            AddCleanObj(o);
            o.transform.parent = mRHand.transform;
            o.transform.rotation = mTransform.rotation;
            o.transform.localPosition = new Vector3(-0.0023f,0.0014f,0.0002f); 
            o.GetComponent<ThrowByBoss>().mTargetPos = temp; 

            // A zero-amount MoveBy acts as a 0.34 second hold in the hand before OnThrowOut;
            // _DropBomb holds for 0.17 seconds instead.
            iTween.MoveBy(o, iTween.Hash("amount", Vector3.zero, "time", 0.34f, "oncomplete", "OnThrowOut", "oncompletetarget", gameObject, "oncompleteparams",o));
        }  
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "onUpdate", "OnUpdate", "time", 0.5f, "onComplete", "_DropBomb"));
    }

    // 伸手释放能源塔
    void OnThrowSignalTower(GameObject tower)
    {
        // Parented to the player so the path end is a point above the player; the middle control
        // point is raised 7 units so the throw follows an arc.
        tower.transform.parent = mPlayer.transform;
        Vector3[] path = new Vector3[3];

        path[0] = tower.transform.localPosition;
        path[2] = new Vector3(-0.02f,1.45f,0.056f);
        path[1] = (path[2] - path[1]) * 0.5f + path[0];
        path[1].y += 7;

        iTween.MoveTo(tower, iTween.Hash("path", path, "time", 1.0f, "easeType", iTween.EaseType.easeOutCubic, "isLocal", true, "movetopath", false, "onCompletetarget", gameObject, "onComplete", "_OnThrowSignalTower", "onCompleteparams", tower));
        iTween.RotateTo(tower, iTween.Hash("rotation",new Vector3(0,-146,0),"time",1));
    }

    void _OnThrowSignalTower(GameObject tower)
    {
        // Once the tower is fixed to the player's head, the player is bound and a 5 second tap QTE
        // starts. WhenQteClick runs on each tap and QteClickEnd runs at the end.
        tower.transform.parent = mPlayer.mHead.transform;
        tower.transform.localPosition = new Vector3(-2.2f,-0.37f,0.02f);
        mPlayer.mIsBindByBoss = true;
        tower.animation.Play("rock");
        QTEManager.Instance.SwipeOperation(QTEManager.EN_OPERATION.Click, null, 5f, QteClickEnd, WhenQteClick, false);
        UIManager.Instance.ShowHandClickInBossQTE(new Vector3(21f, -254f, 0), mBossClickTimeSlotPos, 5.0f);
    }

    /// <summary>
    /// Reached from the ValueTo in THROW_SIGNAL_TOWER: the missile is created in the left hand and,
    /// after a 0.17 second hold, passed to OnThrowMissile.
    /// </summary>
    void ThrowMissile()
    {
        mMissile = Instantiate(GameManager.Instance.mLeafMissile) as GameObject;
        mMissile.transform.parent = mLHand.transform;
        mMissile.transform.localPosition = new Vector3(-0.0023f,0.0014f,0.0002f); 
        iTween.MoveBy(mMissile, iTween.Hash("amount", Vector3.zero, "time", 0.17f, "oncomplete", "OnThrowMissile", "oncompletetarget", gameObject, "oncompleteparams", mMissile));
    }

    // 伸手发导弹
    void OnThrowMissile(GameObject missile)
    {
        // Moves under the robot and flies for 0.5 seconds to a point in front of it before the
        // circling path starts.
        missile.transform.parent = mTransform;
        iTween.MoveTo(missile, iTween.Hash("position", new Vector3(0,0.009f,0.051f), "easeType", iTween.EaseType.linear, "time", 0.5f, "islocal", true, "onComplete", "_OnThrowMissile", "onCompleteTarget", gameObject, "onCompleteparams", missile));
        iTween.RotateBy(missile, iTween.Hash("x", 5f, "time", 0.5f, "easeType", iTween.EaseType.linear));
    }

    void _OnThrowMissile(GameObject missile)
    {
        // A nine-point figure-eight goes from the launch point through three points on each side
        // and back. It loops every 3 seconds until MissileAttackPlayer or MissileAttackBoss stops
        // it.
        wlUtil.Find(missile, "missile_tail").SetActive(true);
        Vector3[] path = new Vector3[9];
        path[0] = missile.transform.localPosition;
        path[1] = new Vector3(-0.0052f,0.015f,0.051f);
        path[2] = new Vector3(-0.0087f,0.009f,0.051f);
        path[3] = new Vector3(-0.0044f,0.004f,0.051f);
        path[4] = path[0];
        path[5] = new Vector3(0.0045f,0.015f,0.051f);
        path[6] = new Vector3(0.00847f,0.009f,0.051f);
        path[7] = new Vector3(0.0045f,0.004f,0.051f);
        path[8] = path[0];
        iTween.MoveTo(missile, iTween.Hash("path", path, "time", 3, "orienttopath", true, "isLocal", true, "movetopath", false, "looktime", 0.2f, "easeType", iTween.EaseType.linear, "loopType", "loop"));

    }

    /// <summary>
    /// Second stage of DropBomb: one bomb from the left hand with a shorter 0.17 second hold.
    /// </summary>
    void _DropBomb()
    {
        mBombLane = 2;
        mBulletLane = 2;
        int end = -1;
        int temp = SetBomb(out end);
        GameObject o = RegionManager.Instance.MapObjPool.Spawn(mBomb[end]);
        o.transform.localScale = Vector3.one;
        AddCleanObj(o);
        o.transform.parent = mLHand.transform;
        o.transform.rotation = mTransform.rotation;
        o.transform.localPosition = new Vector3(-0.0023f,0.0014f,0.0002f); 
        o.GetComponent<ThrowByBoss>().mTargetPos = temp; 

        iTween.MoveBy(o, iTween.Hash("amount", Vector3.zero, "time", 0.17f, "oncomplete", "OnThrowOut", "oncompletetarget", gameObject, "oncompleteparams",o));
    }

    public override void Attack()
    {
        // Starts a throw by entering ATTACK, where the end of "thrownforward" decides between
        // STAND and the slam; each call adds one to mBombCount however many bombs are dropped.
        mBombLane = 2;
        mBulletLane = 2;
        mStateRobot = EN_ROBOT.ATTACK;
        mAnimation.CrossFade("thrownforward",0.1f);
        mBombCount++;
        int attackCount = 0;
        
        // 前5关只发射一发
        if(mLevel < 5)
        {
            attackCount = 0;
        }
        
        // 5-9关50%机率发射两发
        if(mLevel >= 5 && mLevel < 9)
        {
            attackCount = UnityEngine.Random.Range(0, 2);
        }

        // 9-11关100%两发
        if(mLevel >= 9 && mLevel < 11)
        {
            attackCount = 1;
        }

        attackCount = 1;
        // Case 0 drops one bomb and case 1 drops two, each followed by the extra left-hand bomb
        // from _DropBomb.
        switch(attackCount)
        {
            case 0:
            DropBomb(1);
            break;

            case 1:
            DropBomb(2);
            break;

            default:
            Debug.Log("!!!!!!!!!!!!");
            break;
        }
    }

    // 生成下次进攻时间
    public float GenNextAttackTime()
    {
        //波次攻击
        if(mHP <= mMaxHP /3)
        {
            // At one third of max HP or below, delays are ten times shorter: level 2 gives 0.025
            // to 0.05 seconds instead of 0.25 to 0.5.
            return UnityEngine.Random.Range(0.05f / mLevel, 0.1f / mLevel);
        }

        return UnityEngine.Random.Range(0.5f / mLevel, 1f / mLevel);
    }

    // 吸进了电结后执行的操作
    public override void ChangeCount(EN_ELECTRODE electrode)
    {
        // A full count ignores further electrodes. Otherwise a matching polarity adds one, and the
        // other polarity subtracts one and turns the effect red, with the count clamped at zero.
        if(mPlayer.mElectrodeCount >= mPlayer.mElectrodeMax)
            return;

        // 电结吸过后的效果
        GameObject tt = Instantiate(GameManager.Instance.mCollectElectrodeEffect) as GameObject;
        Destroy(tt,1.0f);
        tt.transform.parent = mPlayer.mTransform;
        tt.transform.localRotation = Quaternion.identity;
        tt.transform.localPosition = new Vector3(0,0.7f,0.3f);
        if(electrode == mBossElectrode)
        {
            mPlayer.mElectrodeCount++;
        }
        else
        {
            mPlayer.mElectrodeCount--;
            Color c = new Color(1f,0,0);
            tt.GetComponent<ParticleSystem>().startColor = c;
        }

        if(mPlayer.mElectrodeCount < 0)
        {
            mPlayer.mElectrodeCount = 0;
        }  
        mPlayer.UpdateElectrodeSlot();

        Debug.Log(mPlayer.mElectrodeCount);
    }

    /// <summary>
    /// Releases a bomb onto the field. The target is the lane point 45 units along the field's
    /// negative z, dropped onto the ground by judge, and the bomb bounces there in 0.7 seconds
    /// before _OnThrowOut.
    /// </summary>
    void OnThrowOut(GameObject obj)
    {
        obj.transform.parent = mBossField;

        Vector3 b = mPlayer.GetLanePosition(obj.GetComponent<ThrowByBoss>().mTargetPos,mBossField.transform.position,mBossField.transform.rotation);
        b += mBossField.transform.rotation * new Vector3(0,0,-45);
        b = judge(b);
        // The local target takes x from the lane index times the lane width and keeps the ground
        // height found in world space, made relative to the field's y.
        Vector3 t = new Vector3(obj.GetComponent<ThrowByBoss>().mTargetPos * mPlayer.GetLaneWidth(),0,-45);
        t.y = b.y - mBossField.position.y;
        iTween.MoveTo(obj, iTween.Hash("position",t,"time",0.7f ,"easeType",iTween.EaseType.easeOutBounce,"onCompleteTarget",gameObject,"OnComplete","_OnThrowOut","onCompleteparams",obj,"islocal",true));
        iTween.RotateTo(obj, iTween.Hash("rotation",mTransform.rotation.eulerAngles,"time",0.3f));
    }

    /// <summary>
    /// Turns the landed bomb into a spinning region-1 obstacle moved by BombMove at speed -50.
    /// FireFrom gets the player's progress as a fraction of the path length, for example 0.25 a
    /// quarter of the way along.
    /// </summary>
    void _OnThrowOut(GameObject obj)    
    {
        RemoveCleanObj(obj);
        RegionManager.Instance.GetRegion(1).AddObstacle(obj);
        obj.transform.rotation = mTransform.rotation;
        obj.transform.localScale = Vector3.one;
        obj.GetComponentInChildren<Bomb>().mBoss = this;
        iTween.RotateBy(obj, iTween.Hash("x",20f,"time",1f,"easeType",iTween.EaseType.linear,"loopType","loop"));
        BombMove move = obj.GetComponent<BombMove>();
        move.FireFrom(mPlayer.mDistanceOnPath / RegionManager.Instance.GetRegion(1).GetPathPoint().GetLength(), 100);
        move.fSpeed = -50f;
        move.mBegin = true;       
    }

    /// <summary>
    /// Fires one anode and one cathode from the magnet toward two different lanes among x -2.8, 0
    /// and 2.8, each with a ground mark.
    /// </summary>
    void LaunchElectrode()
    {
        GameObject newAnode, newCathode, newCathodeMark, newAnodeMark;
        float xCathode = 0;
        float xAnode = 2.8f;
        // Each third of rand picks a layout, (0, 2.8), (2.8, -2.8) or (-2.8, 0), and the coin flip
        // below swaps it, so the two targets never share a lane.
        float rand = UnityEngine.Random.Range(0f, 1f);
        if(rand >= 0.33333334f && rand < 0.6666667f)
        {
            xCathode = 2.8f;
            xAnode = -2.8f;
        }
        else if(rand >= 0.6666667f)
        {
            xCathode = -2.8f;
            xAnode = 0;
        }

        if(UnityEngine.Random.Range(0f, 1f) > 0.5f)
        {
            float tempx = xCathode;
            xCathode = xAnode;
            xAnode = tempx;
        }

        newAnode = Instantiate(GameManager.Instance.mAnode) as GameObject;
        newCathode = Instantiate(GameManager.Instance.mCathode) as GameObject;
        newAnodeMark = Instantiate(GameManager.Instance.mAnodeMark) as GameObject;
        newCathodeMark = Instantiate(GameManager.Instance.mCathodeMark) as GameObject;

        // Placed under the magnet to take its launch point, then moved under the boss field,
        // keeping that world position.
        newAnode.transform.parent = mMagnet.transform;
        newAnode.transform.localPosition = new Vector3(-0.0548f,0.00147f,0.0216f);
        newAnode.transform.localRotation = Quaternion.Euler(90,60,0);
        newAnode.transform.parent = mBossField;

        newCathode.transform.parent = mMagnet.transform;
        newCathode.transform.localPosition = new Vector3(-0.057f,0.0009f,-0.0226f);
        newCathode.transform.localRotation = Quaternion.Euler(90,60,0);
        newCathode.transform.parent = mBossField;


        newAnodeMark.transform.parent = mBossField;
        // The anode and its mark use xCathode and the cathode uses xAnode, so each mark sits under
        // its own electrode's landing spot.
        newAnodeMark.transform.localPosition = new Vector3(xCathode,-0.42f,-29.5f);
        newAnodeMark.transform.localRotation = Quaternion.Euler(90,0,0);
        newAnode.GetComponent<Electrode>().SetMark(newAnodeMark);

        newCathodeMark.transform.parent = mBossField;
        newCathodeMark.transform.localPosition = new Vector3(xAnode,-0.42f,-29.5f);
        newCathodeMark.transform.localRotation = Quaternion.Euler(90,0,0);
        newCathode.GetComponent<Electrode>().SetMark(newCathodeMark);

        // Both electrodes fly for 2 seconds to local z -29.3, just above their marks at -29.5; on
        // arrival _LaunchElectrode removes them.
        iTween.MoveTo(newAnode, iTween.Hash("position",new Vector3( xCathode,0.4f, -29.3f),"islocal",true ,"easeType", iTween.EaseType.linear, "time", 2f, "onComplete", "_LaunchElectrode", "onCompleteTarget", gameObject,"OnCompleteParams",newAnode));
        iTween.RotateTo(newAnode, iTween.Hash("rotation", new Vector3(-85,0,28.3f), "time",2f,"isLocal",true));

        iTween.MoveTo(newCathode, iTween.Hash("position",new Vector3( xAnode,0.4f, -29.3f),"islocal",true ,"easeType", iTween.EaseType.linear, "time", 2f, "onComplete", "_LaunchElectrode", "onCompleteTarget", gameObject,"OnCompleteParams",newCathode));
        iTween.RotateTo(newCathode, iTween.Hash("rotation", new Vector3(-85,0,28.3f), "time",2f,"isLocal",true));
    }

    /// <summary>
    /// Removes an electrode that reached the ground, together with its mark.
    /// </summary>
    void _LaunchElectrode(GameObject o)
    {
        o.GetComponent<Electrode>().DestroyMark();
        Destroy(o);
    }

}
