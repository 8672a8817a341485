/*
 * Plays a 3-2-1-go countdown and then hands control back to the game. test activates the object,
 * shows the speed panel and the main game UI, starts a shake rotation, overwrites fields of the
 * resulting iTween, and launches the CountdownContinue coroutine. Each second the coroutine swaps
 * the digit sprite with a sound and a scale pop. After four seconds it restores the menus, may
 * re-enable the boss camera, and tweens the object upward. When that tween completes,
 * FlyAwayAndSetPositionRotation hides the object, restores its pose, continues any mini game that
 * holds the player, and resumes the player. Init must run first, because it captures the rotation
 * and the digit sprite.
 */
using UnityEngine;
using System.Collections;

public class CountDownScene : MonoBehaviour
{
    /// <summary>
    /// Rotation at Init time; it is restored after each countdown so that the shake does not carry
    /// over.
    /// </summary>
    private Quaternion mQua;

    public UISprite mCountdownPic { get; set; }

    public void Init()
    {
        mQua = gameObject.transform.localRotation;
        mCountdownPic = wlUtil.Find(UIManager.Instance.mCountDownScene, "lb").GetComponent<UISprite>();
    }

    void Start()
    {
    }

    void Update()
    {

    }

    IEnumerator CountdownContinue()
    {
        mCountdownPic.spriteName = "pause3";
        NumChangeEffect();
        yield return new WaitForSeconds(1.0f);
        mCountdownPic.spriteName = "pause2";
        NumChangeEffect();
        yield return new WaitForSeconds(1.0f);
        mCountdownPic.spriteName = "pause1";
        NumChangeEffect();
        yield return new WaitForSeconds(1.0f);
        mCountdownPic.spriteName = "pausego";
        NumChangeEffect();
        yield return new WaitForSeconds(1.0f);
        UIManager.Instance.mMainMenu.SetActive(false);
        UIManager.Instance.mMainMenuBtn.SetActive(true);
        UIManager.Instance.mMainMenus.SetActive(true);
        // Outside a stage the boss camera always returns; inside a stage it returns only when the
        // task isn't TASK_BOSS_FOLLOW.
        if ( Player.Instance.mBoss != null )
        {
            //只在闯关显示
            if ( StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE )
            {
                if ( StageManager.Instance.GetTaskType()!=StageManager.ConstituteStageMapChunksTask.TASK_BOSS_FOLLOW )
                {
                     Player.Instance.mBoss.mCamera.SetActive(true);
                }
            }
            else 
            {
                Player.Instance.mBoss.mCamera.SetActive(true);
            }
           
        }
        // The oncomplete method is looked up by name on gameObject when the 0.3 s move finishes.
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0f, 642f, 0f),
                                              "Time", 0.3f, "isLocal", true, "oncomplete", "FlyAwayAndSetPositionRotation", "oncompletetarget", gameObject));



    }

    public void test()
    {
        gameObject.SetActive(true);
        UIManager.Instance.mGameMainScript.mInitSpeedPanel.ShowPanel();
        UIManager.Instance.mGameMain.SetActive(true);
        iTween.ShakeRotation(gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 5f), "Time", 4, "easeType", iTween.EaseType.easeInQuart));
        // Relies on ShakeRotation having just added an iTween component to this object; the next
        // lines set its private fields by name through reflection.
        iTween iTweenScript = gameObject.GetComponent<iTween>();
        wlUtil.SetPrivateField(iTweenScript, "reverse", true);
        wlUtil.SetPrivateField(iTweenScript, "runningTime", 0f);
        wlUtil.SetPrivateField(iTweenScript, "percentage", 1f);
        // The coroutine runs alongside the shake, which was given 4 seconds, matching the four
        // 1-second steps.
        StartCoroutine(CountdownContinue());
    }

    private void NumChangeEffect()
    {
        AudioController.Play("clock_ring");
        wlUtil.SetOriginSize(mCountdownPic);
        // ScaleFrom animates from 2x back to the sprite's current scale over 1 s, which fills each
        // step's wait.
        iTween.ScaleFrom(mCountdownPic.gameObject, iTween.Hash("Scale", new Vector3(2f, 2f, 2f),
                                                   "time", 1f, "easeType", iTween.EaseType.easeOutElastic));
    }

    private void FlyAwayAndSetPositionRotation()
    {
        gameObject.SetActive(false);
        // Restores the starting position and rotation so that the next test call begins from the
        // same pose.
        gameObject.transform.localPosition = new Vector3(0f, -211f, 0f);
        gameObject.transform.localRotation = mQua;

        // Only a mini game that currently holds the player's pause or control is told to continue.
        if(GameManager.Instance.IsInMiniGame())
        {
            if (GameManager.Instance.MiniGame.IsTakePlayerPause() || GameManager.Instance.MiniGame.IsTakePlayerControl())
            {
                GameManager.Instance.MiniGame.Continue();
            }
        }
        Player.Instance.Resume();
    }
}
