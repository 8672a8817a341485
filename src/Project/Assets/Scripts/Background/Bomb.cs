/*
 * A pooled map object with three behaviours chosen by mType. A BOMB hurts and shakes the player on
 * contact and is despawned. BULLET and ROBOT_BULLET, once touched, are reparented onto the boss
 * and tweened to a point on it; on arrival they despawn and deal one damage, and PlayEffect plays
 * an explosion 0.2 s after the touch. OnSpawned and OnDespawned set up and restore the tweened
 * arrow and positions so pooled copies can be reused.
 */
using System.Linq;
using UnityEngine;

public class Bomb : MonoBehaviour
{

    public int mTargetPos;
    public enum EN_BOMBTYPE
    {
        BOMB,
        BULLET,
        ROBOT_BULLET
    }
    public EN_BOMBTYPE mType;

    public Boss mBoss;
    public GameObject mArrow;
    public GameObject mBombEffects;
    public GameObject mEffectBoom;
    Vector3 mArrowPos;
    bool mTriggered;
    Vector3 mPosition;
    Collider mCollider;
    Player mPlayer;
    void Start()
    {
        // Without region data, OnSpawned is called here, so its setup still runs.
        if (!RegionManager.Instance.USE_REGION_DATA)
        {
            OnSpawned();
        }
        mCollider = this.collider;
        // Cached here and used by OnTriggerEnter for BOMB hits.
        mPlayer = Player.Instance;
    }

    void OnSpawned()
    {
        // The position is recorded so OnDespawned can undo the z moves made by the bullet tweens.
        mPosition = transform.localPosition;
        mTriggered = false;
        iTween.Stop(gameObject);
        wlUtil.EnableCollider(gameObject);
        transform.parent.transform.localScale = Vector3.one;
        mBombEffects.SetActive(true);
        if (mArrow != null)
        {
            mArrowPos = mArrow.transform.localPosition;
            // On completion after 1 s, this value tween calls ArrowAppear, so the arrow shows one
            // second after spawning.
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "onupdate", "OnUpdate",
    "time", 1f, "onComplete", "ArrowAppear", "onCompleteTarget", gameObject));
            if (!mArrow.activeSelf)
            {
                iTween.MoveTo(mArrow, iTween.Hash("y", 1.2f, "time", 0.3f, "loopType", iTween.LoopType.pingPong, "isLocal", true));
            }
            mArrow.SetActive(false);
        }

        // The bomb effects are hidden after Boss.mBombEffectsTime seconds.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "onupdate", "OnUpdate",
    "time", Boss.mBombEffectsTime, "onComplete", "EffectsDisappear", "onCompleteTarget", gameObject));
    }

    void OnDespawned()
    {
        if (mArrow != null)
        {
            iTween.Stop(gameObject);
            iTween.Stop(mArrow);
            // Stops the arrow bob and restores the arrow's and this object's positions, so the
            // next spawn starts from the recorded layout.
            mArrow.transform.localPosition = mArrowPos;
        }
        transform.localPosition = mPosition;
    }

    void Update()
    {


    }

    void ArrowAppear()
    {
        mArrow.SetActive(true);
    }

    void EffectsDisappear()
    {
        mBombEffects.SetActive(false);
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.name == "collider_fronttest")
        {
            return;
        }
        if (mTriggered)
        {
            return;
        }

        if (c.gameObject.layer != LayerMask.NameToLayer("collider"))
        {
            return;
        }
        // Set before the type checks, so a BULLET or ROBOT_BULLET touched with no boss does not
        // trigger again until it is respawned.
        mTriggered = true;

        switch (mType)
        {
            case EN_BOMBTYPE.BOMB:
                // BOMB: the player loses one health with reason "bomb", player and camera are
                // shaken, then the parent is returned to the pool.
                mPlayer.SubHealth(1f, "bomb");
                mPlayer.Shake(5f);
                mPlayer.mCamera.Shake(1.3f);
                AudioController.Play("touch_bomb", Player.Instance.mAudioTransform);
                Boom();
                break;
            case EN_BOMBTYPE.ROBOT_BULLET:
                {
                    if (mBoss == null)
                    {
                        return;
                    }
                    // Stops the parent's "RotateBy" tween and zeroes its rotation before it is
                    // moved onto the boss.
                    iTween.Stop(transform.parent.gameObject, "RotateBy");
                    transform.parent.localRotation = Quaternion.Euler(0, 0, 0);
                    AudioController.Play("touch_shit", Player.Instance.mAudioTransform);
                    Player.Instance.AddScore(500);
                    UIManager.Instance.mGameMainScript.ShowAddScoreEffect(500, UIManager.Instance.mGameMainScript.SCREEN_CENTER_POINT, false);
                    GameObject boss = mBoss.gameObject;
                    transform.parent.parent = boss.transform;
                    // This object moves 4 units back in z over 0.15 s and returns after a 2.5 s
                    // delay. BULLET below uses the opposite signs.
                    iTween.MoveBy(gameObject, iTween.Hash("z", -4f, "time", 0.15f, "easeType", iTween.EaseType.easeOutQuad));
                    iTween.MoveBy(gameObject, iTween.Hash("z", 4f, "time", 0.15f, "delay", 2.5f, "easeType", iTween.EaseType.easeInCubic));

                    Vector3 pos = new Vector3(0, 0.012f, 0.0026f);
                    // The parent moves to a fixed local point on the boss in 0.3 s, then BoomBoss
                    // despawns it and deals one damage.
                    iTween.MoveTo(transform.parent.gameObject, iTween.Hash("islocal", true, "position", pos, "time", 0.3f,
                        "easeType", iTween.EaseType.linear, "oncomplete", "BoomBoss", "oncompletetarget", gameObject));
                    // Schedules PlayEffect 0.2 s later, before the parent arrives.
                    wlUtil.DelayCall(mBoss.gameObject, 0.2f, "PlayEffect", gameObject);
                }
                break;
            case EN_BOMBTYPE.BULLET:
                {
                    if (mBoss == null)
                    {
                        return;
                    }
                    AudioController.Play("touch_shit", Player.Instance.mAudioTransform);
                    if (mArrow != null)
                    {
                        mArrow.SetActive(false);
                    }
                    Player.Instance.AddScore(500);
                    UIManager.Instance.mGameMainScript.ShowAddScoreEffect(500, UIManager.Instance.mGameMainScript.SCREEN_CENTER_POINT, false);
                    GameObject boss = mBoss.gameObject;
                    transform.parent.parent = boss.transform;
                    iTween.MoveBy(gameObject, iTween.Hash("z", 4f, "time", 0.15f, "easeType", iTween.EaseType.easeOutQuad));
                    iTween.MoveBy(gameObject, iTween.Hash("z", -4f, "time", 0.15f, "delay", 2.5f, "easeType", iTween.EaseType.easeInCubic));

                    Vector3 pos = new Vector3(0, 0.005f, 0f);
                    iTween.MoveTo(transform.parent.gameObject, iTween.Hash("islocal", true, "position", pos, "time", 0.3f,
                        "easeType", iTween.EaseType.linear, "oncomplete", "BoomBoss", "oncompletetarget", gameObject));
                    wlUtil.DelayCall(mBoss.gameObject, 0.2f, "PlayEffect", gameObject);
                }

                break;
            default:
                break;
        }


    }

    void PlayEffect()
    {
        GameObject boom = null;
        // A pooled explosion is placed at the boss's BOOM_EFFECT_POS facing back, then moved under
        // GetBossField. Unity's parent setter keeps the world position, so it stays where it was
        // placed.
        boom = wlPool.Instantiate(mEffectBoom);
        boom.transform.parent = mBoss.transform;
        boom.transform.localPosition = mBoss.BOOM_EFFECT_POS;
        boom.transform.localRotation = Quaternion.Euler(0, 180f, 0);
        boom.transform.parent = mBoss.GetBossField();
        wlPool.Destroy(boom, 2f);
        AudioController.Play("touch_bomb", Player.Instance.mAudioTransform);
        // The boss's scale shakes by 20% of its current scale for 0.2 s.
        iTween.ShakeScale(mBoss.gameObject, iTween.Hash("amount", mBoss.transform.localScale * 0.2f, "time", 0.2f));
    }

    void Boom()
    {
        // Despawns the parent, which holds this object, rather than the object itself.
        RegionManager.Instance.MapObjPool.Despawn(transform.parent.gameObject);
    }

    void BoomBoss()
    {
        // The parent is despawned first, then the boss takes one damage.
        Boom();
        mBoss.TakeDamage(1);
    }

}
