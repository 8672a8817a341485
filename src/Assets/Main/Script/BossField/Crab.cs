/*
 * Drives a crab boss fight as a state machine stepped through OnMoveEnd, where each state counts
 * down its own timer or waits for the mouth-opening animation to end. Regular attacks launch
 * saliva at a lane. After five of them the crab spits skulls that leave obstacle props with
 * warning arrows, then spits saliva at the camera that turns into clickable score bubbles, then
 * jumps. Once per fight, at two thirds health or less, the jump becomes a bite that carries the
 * player into a click QTE; it ends either with the crab killed or with the player dropped back.
 * Update separately spawns random obstacle props and reads bubble clicks, and no props spawn while
 * mInSpit is set. Many steps are chained through iTween completion callbacks named by string, so
 * those method names must stay in step with the hashes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Crab : Boss
{


    //raycast射下去
    private RaycastHit mHitInfo;
    //舌头上的骷髅 一次5个
    public  GameObject[] mBomb;

    //几种状态
    enum EN_CRAB { ENTER, STAND, ATTACK, WAIT, SPIT, WAITSPIT ,SPIT_CAMERA ,WAIT_SPIT_CAMERA , JUMP , BITE_PLAYER , MOVE_BITE_PLAYER , WAIT_QTE ,WAIT_SPIT_ARALE}
    /// <summary>
    /// Current phase; OnMoveEnd switches on it, and the QTE and fall callbacks also overwrite it.
    /// Its default is ENTER, the first enum member.
    /// </summary>
    private EN_CRAB mStateCrab;
    // mNeedBomb 多少次普通攻击后吐一次骷髅
    private float mNeedBomb;
    //已经攻击次数
    private float mBombCount;
    // 吐完骷髅等多久才能吐
    private float mWaitTime;
    //创建骷髅间隔
    private float mSpitTime;
    

    /// <summary>
    /// World height of the ground under the crab at init; skull arcs and the camera-saliva spawn
    /// height are measured from it.
    /// </summary>
    private float mGroundHeight;
    //已经吐出多少骷髅
    private int mSpitCount;
    //吐出骷髅的最大值
    private int mSpitMax;
    //正常攻击的次数
    private int mAttackCount;
    //产生道具的计时器
    private float mCreateAttackTime;
    //多久以后产生
    private float mNextCreateAttackTime;

    //最大灯泡数量
    private  int MAX_BUBBLE_NUM = 10;
    //近景攻击次数
    private int mSpitCameraCount;
    //等待多久喷近景
    private float mWaitSpitCameraTime;
    //螃蟹跳之前等待多久
    private float mWaitJumpTime;
    //螃蟹跳多久
    private float mJumpTime;
    
    
    /// <summary>
    /// Live camera bubbles in creation order; index 0 is the oldest, which CreateBubble drops when
    /// the count passes MAX_BUBBLE_NUM.
    /// </summary>
    private List<GameObject> mBubbles;
    /// <summary>
    /// Set once the bite approach gets within 5 units, so the approach checks don't start the QTE a
    /// second time.
    /// </summary>
    private bool mBeginQTE;
    /// <summary>
    /// Makes the open-mouth crossfade fire only once during the bite approach.
    /// </summary>
    private bool mMouthOpened;
    /// <summary>
    /// Approach speed toward the bite spot in units per second; cut to 1.5 when the QTE starts.
    /// </summary>
    private float mMoveBiteSpeed;
    /// <summary>
    /// Counts QTE clicks; WhenQteClick resets it as soon as it reaches 1.
    /// </summary>
    private int mClickTimes;
    /// <summary>
    /// Crab local position when the bite begins; the failed-QTE drop and the return path aim at it.
    /// </summary>
    private Vector3 mPosBeforeBite;
    /// <summary>
    /// Lane chosen by Attack; other methods use locals of the same name instead.
    /// </summary>
    private int lane;
    /// <summary>
    /// True from the start of the skull spit until the crab is back in STAND; CreateAttackProp
    /// spawns nothing meanwhile.
    /// </summary>
    private bool mInSpit;
    /// <summary>
    /// Limits the bite to one per fight.
    /// </summary>
    private bool mAlreadyBite;
    private GameObject mMouth;
    

    /// <summary>
    /// Runs the random obstacle timer and bubble clicks only while not paused; the fight's state
    /// machine is driven from OnMoveEnd instead.
    /// </summary>
    void Update(){
        if( !isPause )	{
            mCreateAttackTime += Time.deltaTime;
            if( mCreateAttackTime >= mNextCreateAttackTime )
            {
                mCreateAttackTime = 0;
                // The next interval is redrawn in 3 to 5 seconds after every spawn attempt, even
                // when CreateAttackProp returns early.
                mNextCreateAttackTime = Random.Range(3f,5f);
                CreateAttackProp();
            }
            UpdateClickBubble();
        }
    }
    /// <summary>
    /// Handles one left click per frame: a raycast limited to the bubble layer, reaching 100 units
    /// from the player's camera, picks the bubble hit.
    /// </summary>
    private void UpdateClickBubble(){
        if(mBubbles.Count == 0) return;
        if(Input.GetMouseButtonDown(0)){
            Vector3 screenPos = Input.mousePosition;
            
            
            Camera mainCamera = mPlayer.mCamera.GetComponent<Camera>();
            Ray ray = mainCamera.ScreenPointToRay(screenPos); 
            int layerMask = 1 << LayerMask.NameToLayer("bubble");
            float distance = 100.0f;
            RaycastHit  hit;
            bool isCollider = Physics.Raycast(ray,out hit ,distance,layerMask);
            if(isCollider){
               for(int i =0 ; i < mBubbles.Count ; i++){
                   // The hit collider must belong to the bubble object itself; a hit on any other
                   // object matches nothing and scores nothing.
                   if(mBubbles[i] == hit.collider.gameObject){
                      DestroyBubble(i);
                       //加分
                       Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("ui"));
                       Vector3 pos = uiCamera.ScreenToWorldPoint(screenPos);
                       UIManager.Instance.mGameMainScript.ShowAddScoreEffect(500,pos,false);
                       mPlayer.AddScore(500);
                       break;
                   } 
               }
                
            }
        }
    }

    /// <summary>
    /// Drops a lane obstacle with a warning arrow ahead of the player; the pair is removed three
    /// seconds later by _CreateAttackProp.
    /// </summary>
    private void CreateAttackProp()
    {
        if( mPlayer.GetState() == Player.RoleState.Dead )
            return;
        if(mInSpit) return;
        GameObject[]  o = new GameObject[2];
        o[0] = RegionManager.Instance.MapObjPool.Spawn("CrabAttack");
        AddCleanObj(o[0]);
        o[0].transform.parent = mBossField;
        // Lane -1, 0 or 1, so x lands on -2.8, 0 or 2.8 in the boss field's local space.
        int lane = Random.Range(-1,2);
        o[1] = Instantiate(GameManager.Instance.mJiantou1) as GameObject;
        AddDestroyObj(o[1]);
        o[1].transform.parent = mBossField;
        o[0].transform.localPosition =  new Vector3(2.8f * lane,-0.06f,-2);
        o[1].transform.localRotation = Quaternion.Euler(0, -90 ,0);
        o[1].transform.localPosition = new Vector3(2.8f * lane, -0.4f, -2.8f - 0.7f);
        // Both objects are placed in boss-field space and then unparented, so they keep their
        // world spot while the field moves on.
        o[1].transform.parent = null;
        o[0].transform.parent = null;
        // The 0-to-1 value tween is a three-second timer on the arrow that carries the pair to
        // _CreateAttackProp.
        iTween.ValueTo(o[1], iTween.Hash("from", 0f, "to", 1f, "time", 3f, "OnUpdate", "onupdate",
                "onComplete", "_CreateAttackProp", "onCompleteTarget", this.gameObject, "OnCompleteparams", o));
    }
    /// <summary>
    /// Shared cleanup for both prop spawners: o[0] is a pooled prop, o[1] an instantiated arrow.
    /// </summary>
    private void _CreateAttackProp(GameObject[] o){
        RemoveCleanObj(o[0]);
        RemoveDestroyObj(o[1]);
        
        // The prop goes back to the pool only while it is still unparented; if it has gained a
        // parent in the meantime it is not despawned here.
        if(o[0].transform.parent == null)
            RegionManager.Instance.MapObjPool.Despawn(o[0]);
        Destroy(o[1]);
    }

    /// <summary>
    /// Sets up tuning and starts the entry path. Judge must run before mGroundHeight is read
    /// because it fills mHitInfo.
    /// </summary>
    public override void _OnInit() {
        mBubbles = new List<GameObject>();
        mCreateAttackTime = 0;
        // The int overload of Random.Range excludes the max, so the first spawn comes after 3 or 4
        // seconds.
        mNextCreateAttackTime = Random.Range(3, 5);
        
        //设置活动范围
        Judge(transform.position);
        //小螃蟹地面的高度
        mGroundHeight = mHitInfo.point.y;
        //停止攻击多少秒
        mWaitTime = 2f;
        mBombCount = 0;
        //吐完多少怪影响动作
        mNeedBomb = 5;
        // Mouth bone; SPIT_CAMERA spawns camera saliva from its world position.
        mMouth = wlUtil.Find(this.gameObject ,"Bone001/Bone024");
        //事件回调
        MoveOnPath("crab_enter");
        //小螃蟹移动速度
        mSpeed = 50;
        //摄像机调到小螃蟹出现的时间
        mLookBossTime = 0.4f;
        //小螃蟹出来表演的时间
        mShowBossTime = 1.44f;
        //当螃蟹爆炸效果出现时间只
        mBombEffectsTime = 0.3f;
        //进入时的位置
        mShowBossPos = new Vector3(0f, 2f, 15f);
        //爆炸效果出生位置
        BOOM_EFFECT_POS   =  new Vector3(0,0.00815f,0.009f);
        //小螃蟹吃到主角后开始QTE
        mBeginQTE = false;
        //螃蟹嘴巴已经张开
        mMouthOpened = false;
        mMoveBiteSpeed = 40;
        mBossClickTimeSlotPos = new Vector3(0f, 390f, 0f);
        mBody = wlUtil.Find(this.gameObject, "002");
        mInSpit = false;
        mAlreadyBite = false;
        mBossName = "crab";
        Debug.Log("now level is:" + mLevel);
        
    }





    /// <summary>
    /// Advances the fight one step per call. Timers subtract Time.fixedDeltaTime, so their second
    /// values hold only at one call per fixed step. States that wait on openMouth re-check each
    /// call until the clip stops playing.
    /// </summary>
    public override void OnMoveEnd()
    {
        switch (mStateCrab)
        {

            case EN_CRAB.ENTER:
                
                // Faces the crab along the boss field's yaw only, dropping any pitch or roll.
                mTransform.eulerAngles = new Vector3(0, mBossField.GetComponent<BossField>().mRotation.eulerAngles.y, 0);
                mStateCrab = EN_CRAB.STAND;
                //摄像机震动
                CameraController camera = FindObjectOfType<CameraController>();
                camera.Shake(2);
                //开始攻击时间
                mNextAttackTime = 2;
                break;

            case EN_CRAB.STAND:
                mAnimation.Play("jump");
                break;

            case EN_CRAB.ATTACK:
                // Decides only after the attack's mouth animation ends. mBombCount is raised in
                // Attack, so after five attacks (mNeedBomb) the skull phase starts.
                if (!mAnimation.IsPlaying("openMouth"))
                {
                    if (mBombCount >= mNeedBomb)
                    {
                        mBombCount = 0;
                        mStateCrab = EN_CRAB.WAIT;
                    }
                    else
                    {
                        mStateCrab = EN_CRAB.STAND;
                        mNextAttackTime = GenNextAttackTime();
                    }
                }
                    break;
           case  EN_CRAB.WAIT:
                // mWaitTime starts at 2 and is set back to 2 after use, giving a two-second pause
                // before every skull phase.
                mWaitTime -= Time.fixedDeltaTime;
                mAnimation.Play("jump");
               if(mWaitTime < 0){
                   mStateCrab = EN_CRAB.WAITSPIT;
                   // Blocks CreateAttackProp until the phase returns to STAND.
                   mInSpit = true;
                   mSpitMax = Random.Range(mLevel/3 + 2, mLevel/2 + 4);
                   // The random count above is overwritten, so the value used is 3 at every level.
                   mSpitMax = 3;
                   mSpitCount = 0;
                   // mAttackCount counts skulls that will leave an obstacle and also pushes later
                   // landing rows further out.
                   mAttackCount = 0;
                   mWaitTime = 2;
               }
                break;
            case EN_CRAB.WAITSPIT :
                // Double speed shortens each spit cycle; SPIT waits for this clip to stop before
                // looping.
                mAnimation["openMouth"].speed = 2;
                mAnimation.Play("openMouth");
                mStateCrab = EN_CRAB.SPIT;
                mSpitTime = 0.1f;
                break;
            case EN_CRAB.SPIT:
            mSpitTime -= Time.fixedDeltaTime;
            // Fires once per mouth opening: after a spawn mSpitTime is set to 100, so it cannot
            // reach zero again before WAITSPIT resets it to 0.1.
            if (mSpitTime <= 0 && mSpitCount < mSpitMax)
            {
                // The skull is placed at the mouth in crab space, then moved under an empty holder
                // in boss-field space. The holder carries the lane and distance, while the skull
                // only arcs up and down inside it.
                GameObject o = Instantiate(GameManager.Instance.mCrabSkull) as GameObject;
                o.transform.parent = mTransform;
                o.transform.localPosition = new Vector3(0.0f, 0.0065f, 0.005f);
                o.transform.localRotation = Quaternion.identity;
                GameObject fu = new GameObject();
                fu.transform.position = o.transform.position;
                fu.transform.parent = mBossField.transform;
                o.transform.parent = fu.transform;
                AddDestroyObj(fu);
                // Lane 0, 1, 2 maps to an x of minus one lane width, zero and plus one lane width.
                int lane = Random.Range(0, 3);
                float laneWidth = mPlayer.GetLaneWidth();
                float xOffset = 0.0f;
                if (lane == 0)
                {
                    xOffset = -laneWidth;
                }
                if (lane == 1)
                {
                    xOffset = 0.0f;
                }
                if (lane == 2)
                {
                    xOffset = laneWidth;
                }
                // Landing rows are 17 units apart. The first skull lands at z -10; if it leaves an
                // obstacle, the second uses row index 2 and lands at z 24.
                iTween.MoveTo(fu, iTween.Hash("x", xOffset, "z", -10 + 17 * (mSpitCount + mAttackCount), "isLocal", true, "time", 0.8f, "delay", 0.1f, "easeType", iTween.EaseType.linear));
                // 70% of skulls leave an obstacle when they land; the rest are named "no" and
                // leave only the landing effect.
                if (UnityEngine.Random.Range(0f, 1f) <= 0.7f)
                {
                    //炸弹与骷髅重叠y


                    if (UnityEngine.Random.Range(0f, 1f) <= 0f)
                        {
                            // Two-part name, a lane digit followed by the row; CleanUp reads the
                            // first character as a lane to avoid.
                            fu.name = lane.ToString() + (mSpitCount + mAttackCount).ToString();
                        }
                    else
                        {
                            // One-based row number read back by CleanUp, e.g. "1" for the first
                            // skull.
                            fu.name = (mSpitCount + mAttackCount + 1).ToString();
                            mAttackCount++;
                        }
                }
                else
                {
                    //炸弹第一行
                    fu.name = "no";
                }
                // The zero-amount MoveBy serves as a 0.1 s delay before Spit throws the skull.
                iTween.MoveBy(o, iTween.Hash("amount", Vector3.zero, "time", 0.1f, "oncomplete", "Spit", "oncompletetarget", this.gameObject, "oncompleteparams", o, "easeType", iTween.EaseType.linear));
                mSpitTime = 100.0f;
                // After one second the holder has landed, and CleanUp turns it into an obstacle or
                // just an effect.
                iTween.ValueTo(fu, iTween.Hash("from", 0f, "to", 1f, "onupdate", "OnUpdate", "time", 1f, "onComplete", "CleanUp", "onCompleteTarget", this.gameObject, "oncompleteparams", fu, "easeType", iTween.EaseType.linear));
                mSpitCount++;
            }
            // Once the open-mouth clip ends, the crab loops back for another skull or moves on to
            // the camera spit.
            if (!mAnimation.IsPlaying("openMouth"))
            {
                if (mSpitCount < mSpitMax)
                    mStateCrab = EN_CRAB.WAITSPIT;
                else
                {
                    mStateCrab = EN_CRAB.WAIT_SPIT_CAMERA;
                    // Int Random.Range excludes the upper bound: at level 2 this gives 3 or 4
                    // camera spits.
                    mSpitCameraCount = Random.Range( mLevel/2 + 2, mLevel/2 + 4);
                    mWaitSpitCameraTime = 2;
                }
            }
            break;

        case EN_CRAB.WAIT_SPIT_CAMERA:
            // The timer is set only when SPIT hands over, so the two-second jump happens before
            // the first camera spit; later returns find it already spent.
            if(mWaitSpitCameraTime > 0){
                mAnimation.Play("jump");
                mWaitSpitCameraTime -= Time.fixedDeltaTime;
            }else{
                mAnimation["openMouth"].speed = 2;
                mAnimation.Play("openMouth");
                mSpitTime = 0.1f;
                mStateCrab = EN_CRAB.SPIT_CAMERA;
            }
                break;
            case EN_CRAB.SPIT_CAMERA:
            mSpitTime -= Time.fixedDeltaTime;
            // Same once-per-opening gate as SPIT, with mSpitTime pushed to 100 after each shot.
            if(mSpitTime <= 0 && mSpitCameraCount > 0){
                Vector3 spitPos = mMouth.transform.position ;
                //口水想摄像机飞
                spitPos += Quaternion.Euler(0,180,0) * transform.rotation * new Vector3(0,-1f,-1.5f);
                spitPos.y = mGroundHeight + 0.8f;
                var go = Instantiate(GameManager.Instance.mCrabSaliva,spitPos,Quaternion.identity) as GameObject;

                // Without its collider this saliva is only a visual that flies at the screen.
                Destroy(go.GetComponentInChildren<BoxCollider>());
                AddDestroyObj(go);
                // Parented to the camera so the tween works in camera space: z 5 is in front of
                // the lens, and x and y scatter it across the view.
                go.transform.parent = mPlayer.mCamera.mTransform;
                go.transform.localRotation = Quaternion.identity;
                float xoffset =  Random.Range(-1f,1f);
                float yoffset = Random.Range(-1.3f,1.5f);
                // On completion CreateBubble replaces the saliva with a bubble at the same spot.
                iTween.MoveTo(go,iTween.Hash("position",new Vector3(xoffset, yoffset,5),"isLocal",true,"time",0.5f 
                    ,"onComplete","CreateBubble" , "OnCompleteTarget" , gameObject , "OnCompleteParams" ,go ,"easeType" , iTween.EaseType.linear) );
                mSpitCameraCount --;
                mSpitTime = 100f;
            }
            if(!mAnimation.IsPlaying("openMouth"))
            {
                if (mSpitCameraCount > 0)
                    mStateCrab = EN_CRAB.WAIT_SPIT_CAMERA;
                else
                {
                    mStateCrab = EN_CRAB.JUMP;
                    mWaitJumpTime = 2;
                }
            }
            break;
            case EN_CRAB.JUMP:
            // The bite is checked only after the two-second wait: HP at or below two thirds of max
            // and no earlier bite. With max 30, HP 18 gives 0.6 and bites, while HP 21 gives 0.7
            // and returns to STAND.
            if(mWaitJumpTime > 0){
                mAnimation.Play("jump");
                mWaitJumpTime -= Time.fixedDeltaTime;
            }else if(!mAlreadyBite && mHP*1f/mMaxHP <= 2f/3){
                // The animation is stopped for a tweened hop up and down 7 units over 0.4 s;
                // mJumpTime matches that span.
                mAnimation.Stop();
                iTween.MoveBy(gameObject,iTween.Hash("y",7 ,"time",0.2f ,"easeType" ,iTween.EaseType.easeOutQuad));
                iTween.MoveBy(gameObject,iTween.Hash("y",-7 , "time",0.2f ,"delay" , 0.2f,"easeType" ,iTween.EaseType.easeInQuad));
                mJumpTime = 0.4f;
                mStateCrab = EN_CRAB.BITE_PLAYER;
                mAnimation["openMouth"].speed = 1;
                mAlreadyBite = true;
            }else{
                // No bite: normal attacks resume after two seconds and props spawn again.
                mNextAttackTime = 2 ;
                mStateCrab = EN_CRAB.STAND;
                mInSpit = false;
            }
            break;
        case EN_CRAB.BITE_PLAYER:
            // Waits out the 0.4 s hop, then grabs the player.
            if(mJumpTime > 0){
                mJumpTime -= Time.fixedDeltaTime;
            }else{//准备咬
                mPlayer.mIsCatchByBoss = true;
                mPlayer.CatchByBoss();

                mStateCrab = EN_CRAB.MOVE_BITE_PLAYER;
                mPlayer.mCamera.Shake(0.8f);
                // Parented to the boss field so the local tween lifts the player to height 8.23 on
                // the centre lane.
                mPlayer.transform.parent = mBossField;
                iTween.MoveTo(mPlayer.gameObject,iTween.Hash("x",0f,"y",8.23f,"time",0.2f ,"easeType",iTween.EaseType.easeOutQuad ,"isLocal" , true));
                mPlayer.mAnimation.CrossFade("struggle",0.1f);
                mPlayer.mCamera.crabQTE = true;
                mPlayer.mCamera.crabQTETime = 2f;
                // Saved so a failed QTE can drop the crab back to this height and the return path
                // can end here.
                mPosBeforeBite = mTransform.localPosition;
            }
            break;
        case EN_CRAB.MOVE_BITE_PLAYER:
            // Closes in every call, also after the QTE starts: 40 units per second at first, 1.5
            // once the QTE begins.
            mTransform.localPosition = Vector3.MoveTowards(mTransform.localPosition,new Vector3(0,5,-32),mMoveBiteSpeed * Time.fixedDeltaTime);
            if(!mBeginQTE){
                // Opens the mouth once, on coming within 17 units of the target.
                if(!mMouthOpened && Vector3.Distance(mTransform.localPosition , new Vector3(0,5,-32)) < 17){
                    mMouthOpened = true;
                    mAnimation.CrossFade("openMouth",0.1f);
                }
                if(Vector3.Distance(mTransform.localPosition , new Vector3(0,5,-32)) < 5){
                    mBeginQTE = true;
                    mMoveBiteSpeed = 1.5f;
                    mAnimation["openMouth"].speed = 0.08f;
                    // Run speed is divided by ten during the QTE; both QTE outcomes multiply it
                    // back by ten.
                    mPlayer.mRunSpeed /= 10;
                    mPlayer.mAnimation["struggle"].speed = 0.5f;
                    // Five-second click QTE: WhenQteClick runs on each click and QteClickEnd gets
                    // the result.
                    QTEManager.Instance.SwipeOperation(QTEManager.EN_OPERATION.Click,null, 5f,QteClickEnd,WhenQteClick, false);
                    UIManager.Instance.ShowHandClickInBossQTE(new Vector3(91,-215,0), mBossClickTimeSlotPos,5f);
                    
                }
            }
                break;
            // Idle while tweens and the QTE callbacks drive the crab; those callbacks set the next
            // state.
            case EN_CRAB.WAIT_QTE:
                break;
            case EN_CRAB.WAIT_SPIT_ARALE:
                // After a failed QTE this waits for the bite animation to end, then moves the crab
                // back to where the bite began; __FallToGround resumes the fight.
                if (!mAnimation.IsPlaying("openMouth"))
                {
                Vector3[] path = new Vector3[3];
                path[2] = mPosBeforeBite;
                path[0] = mTransform.localPosition;
                path[1] = path[0] + (path[2] - path[1]) * 0.5f;
                // The middle path point is lifted five units so the return is an arc.
                path[1].y += 5;
                iTween.MoveTo(gameObject,iTween.Hash("path",path ,"time" , 0.8f ,"isLocal" , true,"MoveToPath" , false,"easeType" , iTween.EaseType.linear ,"OnComplete","__FallToGround"));
                     mStateCrab = EN_CRAB.WAIT_QTE;
                }
            break;
        }
    }
   
    void CreateBoomEffect()
    {
        // Undoes the divide by ten applied when the QTE started.
        mPlayer.mRunSpeed *=10;
        GameObject o = Instantiate(GameManager.Instance.mBoomEffect, mTransform.position + mTransform.rotation * new Vector3(0, 0f, 1), Quaternion.identity) as GameObject;
        // The effect is placed at the mouth offset in crab space, then handed to the boss field so
        // it stays behind when the crab is knocked away.
        o.transform.parent = mTransform;
        o.transform.localPosition = new Vector3(0f, 0.00631f, 0.006f);
        o.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        o.transform.parent = mBossField;
        Destroy(o, 2f);
        //爆炸后弹飞玩家
        iTween.ValueTo(mPlayer.gameObject,iTween.Hash("from",1f,"to",1f,"OnUpdate" ,"Onupdate","OnComplete" , "AraleFall","OncompleteTarget" ,gameObject ,"time", 1f) );
        mPlayer.mAnimation["struggle"].speed = 1;
        KickFlyCrab();

    }

    /// <summary>
    /// Hides the boss HUD and resets the HP bar to full; the task bar comes back only inside a
    /// stage.
    /// </summary>
    void DestroyUI(){
        UIManager.Instance.mGameMainScript.mBossSpace.SetActive(false);
        if(UIManager.Instance.mGameMainScript.mBossSpace.GetComponent<iTween>() != null){
            Destroy(UIManager.Instance.mGameMainScript.mBossSpace.GetComponent<iTween>());
        }
        UIManager.Instance.mGameMainScript.mBossHpScript.fillAmount = 1;
        mCamera.SetActive(false);
        if (StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE && !UIManager.Instance.mGameMainScript.mTaskProgressBar.activeSelf)
        {
            UIManager.Instance.mGameMainScript.mTaskProgressBar.SetActive(true);
         }
    }
    void AraleFall()
    {
        // Stops the timer tween and any other tween on the player so none moves it after the
        // reparenting below.
        iTween.Stop(mPlayer.gameObject);
        mPlayer.transform.parent = mPlayer.mArale;
        mPlayer.mIsCatchByBoss = false;
        mPlayer.mCamera.transform.parent = mPlayer.mArale;
        mPlayer.mCamera.SetState(CameraController.CameraState.Running);
        DestroyUI();
        GameManager.Instance.mMatEffect.StartAutoCurve();
        OnDestroy();
        TaskManager.Instance.FireEvent(
            CommonType.TaskSubType.Kill,
            mBossId,
            1
            );
        AudioController.Play(DataManager.Instance.boss.Get(mBossId.ToString()).soundDead, Player.Instance.mAudioTransform);
        mPlayer.EndBattleInBossFly();
        
    }

    /// <summary>
    /// Removes the whole crab object; reached from _KickFlyCrab after the fly-away arc.
    /// </summary>
    public override void Destroy()
    {
        Destroy(gameObject);
    }
    //爆炸后弹飞螃蟹
    void KickFlyCrab(){
        // Arc from the crab's spot to local (-45, 25, -80), with the middle point at height 45,
        // over two seconds.
        Vector3[] path = new Vector3[3];
        path[0] = mTransform.localPosition;
        path[2] = new Vector3(-45 ,25, -80);
        path[1] = path[0] + (path[2] - path[1]) * 0.5f;
        path[1].y = 45;
        iTween.MoveTo(gameObject,iTween.Hash("path",path , "time" , 2f , "easeType" , iTween.EaseType.easeOutCubic , "moveToPath" , false ,"isLocal", true,"OnComplete","_KickFlyCrab"));
        // iTween RotateBy counts in full turns, so the crab spins three times a second, looping
        // while it flies.
        iTween.RotateBy(gameObject,iTween.Hash("y" , 3f ,"easeType" , iTween.EaseType.linear , "loopType" , "loop" ,"time", 1f) );
    }

    void _KickFlyCrab(){
        Destroy();
    }
    
    /// <summary>
    /// Both branches park the state in WAIT_QTE, so OnMoveEnd does nothing while the tweens finish.
    /// </summary>
    void QteClickEnd(bool isSucess ,float totalTime){
        UIManager.Instance.StopHandClickInBossQTE();
        if(isSucess){
            mStateCrab = EN_CRAB.WAIT_QTE;
            mAnimation.CrossFade("jump",0.1f);
            mAnimation["jump"].speed = .3f;
            // On success the crab rises 4 units and backs 4 units along its own facing, after
            // which CreateBoomEffect fires.
            iTween.MoveTo(gameObject,iTween.Hash("position" , mTransform.localPosition + mTransform.rotation * new Vector3(0,4,-4),
                "time" , 1f ,"delay" , 0.3f ,"easeType" ,iTween.EaseType.linear ,"isLocal" , true ,"OnComplete" ,"CreateBoomEffect"));
        }else{
            mPlayer.mRunSpeed *= 10;
            mStateCrab = EN_CRAB.WAIT_QTE;
            // On failure the player rides with the crab as it drops to its pre-bite height;
            // FallToGround then throws the player out.
            mPlayer.transform.parent = mTransform;
            iTween.MoveTo(gameObject,iTween.Hash("y",mPosBeforeBite.y,"time",0.3f ,"easeType",iTween.EaseType.linear ,"isLocal" , true ,"movetopath" , false,"onComplete" , "FallToGround"));
        }
    }

    void FallToGround(){
        // Costs the player one health and replays the mouth animation; WAIT_SPIT_ARALE waits for
        // that clip before the crab returns.
        mPlayer.SubHealth(1f,"crab_qte");
        mPlayer.mCamera.Shake(1.2f);
        mAnimation["openMouth"].speed = 1;
        mAnimation.CrossFade("openMouth",0.1f);
        mStateCrab = EN_CRAB.WAIT_SPIT_ARALE;
        
      
        mPlayer.mTransform.parent = mBossField;
        Vector3[] path = new Vector3[3];
        path[0] = mPlayer.mTransform.localPosition;
        path[2] = new Vector3(0,4,-20);
        // Midpoint between the player and the landing spot, raised to height 6, forms the arc the
        // player slides along.
        path[1] = path[0] + (path[2] - path[0]) * 0.5f;
        path[1].y = 6;
        mPlayer.mAnimation["slide"].speed = 0.5f;
        mPlayer.mAnimation.Play("slide");
        // Starts after 0.4 s and lasts 0.8 s; _FallToGround then returns the player to mArale.
        iTween.MoveTo(mPlayer.gameObject,iTween.Hash("path",path,"MoveToPath" , false , "isLocal" , true ,"easeType",iTween.EaseType.linear ,"time" , 0.8f , "delay" ,0.4f ,
            "OnComplete"  , "_FallToGround","OnCompleteTarget" , this.gameObject));
    }

    void _FallToGround(){
        mPlayer.mAnimation["slide"].speed = 1;
        mPlayer.transform.parent = mPlayer.mArale;
        mPlayer.mIsCatchByBoss = false;
    }

    void __FallToGround(){

        // End of the crab's return path after a failed QTE: attacks resume in two seconds, props
        // spawn again and the camera leaves its QTE mode.
        mStateCrab = EN_CRAB.STAND;
        mInSpit = false;
        mNextAttackTime = 2;
        mPlayer.mCamera.crabQTE = false;
        mPlayer.mCamera.crabTime = 1.7f;
        mPlayer.mCamera.mCameraSpeedInBoss = 4;
    }
    bool WhenQteClick(){
        // Each click shakes the camera and the crab and removes one HP, because mClickTimes goes
        // back to 0 as soon as it hits 1. With 3 HP left, the third click returns true to the QTE
        // caller.
        mClickTimes ++;
        mPlayer.mCamera.Shake(0.3f);
        iTween.ShakeRotation(gameObject,iTween.Hash("amount" , new Vector3(20,20,20),"time" ,0.1f) );
        if(mClickTimes == 1){
            //任务
            TaskManager.Instance.FireEvent(
            CommonType.TaskSubType.AttackBossTimes,
            1
            );
            mHP -- ;
            UIManager.Instance.mGameMainScript.UpdateBossHpChange(mHP ,mMaxHP);
            mClickTimes = 0;
        }
        if(mHP <= 0)
            return true;

        return false;

    }

    /// <summary>
    /// 创建泡泡
    /// </summary>
    /// <param name="o"></param>
    void CreateBubble(GameObject o){
        // Replaces a camera saliva blob with a bubble at the same camera-local spot, scaling it up
        // from zero.
        GameObject go = Instantiate(GameManager.Instance.mGreenBubble) as GameObject;
        AddDestroyObj(go);
        go.transform.parent = mPlayer.mCamera.mTransform;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localPosition = o.transform.localPosition;
        go.transform.localScale = Vector3.zero;
        iTween.ScaleTo(go ,iTween.Hash("scale",new Vector3(1,1,1),"time",0.5f,"easeType",iTween.EaseType.easeOutBack));
        mBubbles.Add(go);
        // Caps the screen at MAX_BUBBLE_NUM: the eleventh bubble pops the oldest one, at index 0.
        if(mBubbles.Count > MAX_BUBBLE_NUM){
            DestroyBubble(0);
        }
        RemoveDestroyObj(o);
        Destroy(o);
    }

    void DestroyBubble(int num){
        // Pops the bubble at index num. It is removed from both the list and the destroy tracking;
        // the pop effect lasts one second.
        GameObject o = Instantiate(GameManager.Instance.mClickBubbleEffect) as GameObject;
        o.transform.parent = mPlayer.mCamera.mTransform;
        o.transform.localPosition = mBubbles[num].transform.localPosition;
        o.transform.localRotation = Quaternion.identity;
        RemoveDestroyObj(mBubbles[num]);
        Destroy(mBubbles[num]);
        mBubbles.RemoveAt(num);
        Destroy(o,1);
    }


    void Spit(GameObject o)
    {
        // The skull goes up to 8 above the ground in 0.4 s and down to 2.2 below it in the next
        // 0.4 s, while its holder travels to the landing row.
        o.transform.rotation = mTransform.rotation;
        iTween.MoveTo(o, iTween.Hash("y", mGroundHeight + 8f, "time", 0.4f, "isLocal", true, "easeType", iTween.EaseType.easeOutQuart));
        iTween.MoveTo(o, iTween.Hash("y", mGroundHeight - 2.2f, "time", 0.4f, "isLocal", true, "delay", 0.4f, "easeType", iTween.EaseType.easeInQuart));
    }

    IEnumerator WaitLaunch(Vector3 pos, GameObject o)
    {
        // The saliva sits in the mouth for 0.2 s and then flies 0.2 s to the lane target, where
        // Launch takes over.
        yield return new WaitForSeconds(0.2f);
        iTween.MoveTo(o, iTween.Hash("position", pos, "time", 0.2f, "easeType", iTween.EaseType.linear,
                           "oncomplete", "Launch", "onCompleteTarget", this.gameObject, "oncompleteparams", o));
    }
    public override void ResumeShowBoss()
    {
        // Resumes the player after the boss intro and switches the camera to its crab mode.
        mPlayer.Resume();
        mPlayer.mCamera.SetState(CameraController.CameraState.Crab);
    }
    void Launch(GameObject o)
    {
        float r;
        // Hands the saliva to its Blast component in the region at the boss's distance. Speed is
        // run speed plus 15: at run speed 20 that is 35, fSpeed becomes -35 and FireFrom gets
        // 80.5.
        float d = GetBossDistance();
        Region reg = RegionManager.Instance.GetRegionByOffset(d, out r);
        float mHackerSpeed = mPlayer.GetRunSpeed() + 15;
        o.GetComponent<Blast>().fSpeed = -mHackerSpeed;
        o.GetComponent<Blast>().FireFrom(r, mHackerSpeed * 2.3f, reg);
        o.GetComponent<Blast>().enabled = true;
    }


    void CleanUp(GameObject o){
        // Runs when a skull holder lands. Unless it is named "no", it drops an obstacle with an
        // arrow at the holder's row; the holder then gets a second effect and is destroyed after 1
        // + mSpitCount seconds.
        if(o.name != "no"){
            GameObject[]  go = new GameObject[2];
            go[0] = RegionManager.Instance.MapObjPool.Spawn("CrabAttack");
            AddCleanObj(go[0]);
            go[0].transform.parent = mBossField;
            int lane ;
            //要产生两个障碍的
            float offset = 0;
            // A name longer than one character is read as a lane digit plus a row: the first digit
            // minus one is the lane to skip, and the row uses the -10 offset.
            if(o.name.Length > 1){
                string sLane = (o.name).Substring(0,1);
                int iLane = int.Parse(sLane) - 1;
                do{
                    lane = Random.Range(-1,2);
                }while(lane == iLane);
                o.name = (o.name).Substring(1);
                offset = -10;
            }else{
                lane = Random.Range(-1,2);
                offset = -5;
            }
            // Row number; "1" with offset -5 puts the prop at z 12 and its arrow at z 10.5.
            int num = int.Parse(o.name);

            go[1] = Instantiate(GameManager.Instance.mJiantou1) as GameObject;
            AddDestroyObj(go[1]);
            go[1].transform.parent = mBossField;

            go[0].transform.localPosition =  new Vector3(2.8f * lane,-0.06f,offset + 17 * num);
            go[1].transform.localRotation = Quaternion.Euler(0, -90 ,0);
            go[1].transform.localPosition = new Vector3(2.8f * lane, -0.4f, offset - 0.7f - 0.8f + 17 * num);
            go[1].transform.parent = null;
            go[0].transform.parent = null;
            // Further rows stay longer, through the same _CreateAttackProp cleanup: row 1 clears
            // after 3 s, row 2 after 4 s.
            iTween.ValueTo(go[1], iTween.Hash("from", 0f, "to", 1f, "time", 2f + num, "OnUpdate", "onupdate",
                "onComplete", "_CreateAttackProp", "onCompleteTarget", this.gameObject, "OnCompleteparams", go));
        }
        // Unparented so the holder and its landing effect stay in place as the boss field moves.
        o.transform.parent = null;

        GameObject efrx = Instantiate(GameManager.Instance.mJiantou2) as GameObject;
        efrx.transform.parent = o.transform;
        efrx.transform.localRotation = Quaternion.Euler(0, -90, 0);
        efrx.transform.localPosition = new Vector3(0, -3.1f, -1.5f);

        iTween.ValueTo(o, iTween.Hash("from", 0f, "to", 1f, "onupdate", "OnUpdate", "time", 1f + mSpitCount,
                                   "onComplete", "_CleanUp", "onCompleteTarget", this.gameObject, "oncompleteparams", o,"easeType", iTween.EaseType.linear));
    }

    void _CleanUp(GameObject o)
    {
        RemoveDestroyObj(o);
        Destroy(o);
    }


    //确定boss的活动范围
    Vector3 Judge(Vector3 pos)
    {
        // Casts from 20 above to 100 below onto the player's standable layer. On a hit y becomes
        // ground plus 0.3; on a miss the input comes back unchanged. The hit is kept in mHitInfo.
        if (Physics.Linecast(pos + new Vector3(0, 20, 0), pos + new Vector3(0, -100, 0), out mHitInfo, Player.Instance.GetCanStandLayer()))
        {
            pos.y = mHitInfo.point.y + 0.3f;
        }
        return pos;
    }
    /// <summary>
    /// 开始攻击。
    /// </summary>
    public override void Attack()
    {
        // Aims at the player's current lane 80% of the time, otherwise at a random lane of -1, 0
        // or 1.
        lane = Random.Range(-1, 2);
        if (UnityEngine.Random.value < 0.8f)
        {
            lane = mPlayer.GetCurLane();
        }

        Vector3 pos = mPlayer.GetLanePosition(0,mBossField.position, mBossField.rotation);
        Vector3 l = mPlayer.GetLanePosition(-1,mBossField.position,mBossField.rotation);
        Vector3 r = mPlayer.GetLanePosition(1, mBossField.position, mBossField.rotation);
        Vector3 target = Vector3.zero;
        if (lane == -1)
        {
            target = l;
        }
        if (lane == 0)
        {
            target = pos;
        }
        if (lane == 1)
        {
            target = r;
        }
        // Grounds the lane point, then moves it 40 units back along the boss field's facing and
        // 0.3 up as the saliva's flight target.
        target = Judge(target);
        target += mBossField.rotation * new Vector3(0,0.3f,-40);
        mStateCrab = EN_CRAB.ATTACK;
        // At or below a third of max HP the mouth opens 1.5 times faster, so ATTACK ends sooner.
        if(mHP <= mMaxHP/3){
            mAnimation["openMouth"].speed = 1.5f;
        }else{
            mAnimation["openMouth"].speed = 1f;
        }
        mAnimation.CrossFade("openMouth", 0.1f);
        // Counts toward mNeedBomb; OnMoveEnd starts the skull phase at five.
        mBombCount ++;
        GameObject o = Instantiate(GameManager.Instance.mCrabSaliva) as GameObject;
        o.transform.parent = mTransform;
        o.transform.localPosition = new Vector3(0.00156f,0.00821f,0.004726f);
        o.transform.rotation = mTransform.rotation;
        AddDestroyObj(o);
        StartCoroutine(WaitLaunch(target, o));
    }
    public float GenNextAttackTime()
    {
        // Higher levels attack more often: level 2 gives 1 to 2 seconds, level 4 gives 0.5 to 1.
        return Random.Range(2f /mLevel, 4f /mLevel); // 攻击频率
    }
}
