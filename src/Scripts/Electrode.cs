/*
 * A boss electrode. On first contact it reports its kind to the boss's counter, then destroys
 * itself along with its linked mark object.
 */
using UnityEngine;

public class Electrode : MonoBehaviour
{
    bool isTriggered = false;
    Player mPlayer;
    public Robot.EN_ELECTRODE electrode;
    GameObject mMark;

    // Use this for initialization
    void Start()
    {
        isTriggered = false;
        mPlayer = Player.Instance;
    }

    /** 电极管碰撞器 */
    public void OnTriggerEnter(Collider c)
    {
        // Destroy only takes effect after the current frame, so this flag stops a second trigger
        // in the same frame from counting twice.
        if(isTriggered) return;
        isTriggered = true;

        mPlayer.mBoss.ChangeCount(electrode);

        Destroy(gameObject);
        Destroy(mMark);
		
    }

    #region Interface

    public void SetMark(GameObject o)
    {
        mMark = o;
    }

    public void DestroyMark()
    {
        Destroy(mMark);
    }

    #endregion
}
