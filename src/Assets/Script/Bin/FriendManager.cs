/*
 * Sends friend, mail and location requests to the game server. Each public method wraps its
 * arguments in an ActionParam (or sends null) under a fixed numeric action code and hands the
 * caller's callback to Net.Instance.Send. The component is a singleton found or created on the
 * shared "GameManager" object. ShowFriend sends only once after Start because of mFlag.
 * UpdateLocal reads the device's GPS position in a coroutine before sending it. If the location
 * service is off, times out or fails, it calls the callback itself with a local result code.
 */
using UnityEngine;
using System.Collections;

public class FriendManager : MonoBehaviour
{
    public const int mPromoteIdLength = 8;
    /// <summary>
    /// Guards ShowFriend. Start clears it, the first ShowFriend call sets it, and nothing in this
    /// class sets it back to false.
    /// </summary>
    public bool mFlag;
    public string mPromoteId;

    private static FriendManager mInstance = null;
    public static FriendManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(FriendManager)) as FriendManager;
                if (mInstance == null)
                {
                    GameObject container = GameObject.Find("GameManager");
                    if (container == null)
                        container = new GameObject("GameManager");
                    mInstance = container.AddComponent<FriendManager>();
                }
                DontDestroyOnLoad(mInstance.gameObject);
            }
            return mInstance;
        }
    }

    void Start()
    {
        mFlag = false;
    }
    /// <summary>
    /// This request sends its argument under the key "promoteId", while the other friend requests
    /// use "FriendId".
    /// </summary>
    public void AddFriend(string promoteId, System.Action<ActionResult> func)
    {
        ActionParam actionParam = new ActionParam();
        actionParam["promoteId"] = promoteId;
        Net.Instance.Send(20001, func, actionParam, true);
    }

    /// <summary>
    /// Only the first call after Start reaches the server. Later calls return without sending and
    /// without invoking func, so their callbacks are not called.
    /// </summary>
    public void ShowFriend(System.Action<ActionResult> func)
    {
		if (!mFlag)
		{
            mFlag = true;
            Net.Instance.Send(20002, func, null, true);
        }
    }
    public void AgreeAddFriend(string friendId, System.Action<ActionResult> func)
    {
        ActionParam actionParam = new ActionParam();
        actionParam["FriendId"] = friendId;
        Net.Instance.Send(20003, func, actionParam, true);
    }

    public void GiveEnergyToFred(string friendId, System.Action<ActionResult> func)
    {
		ActionParam actionParam = new ActionParam();
		actionParam["FriendId"] = friendId;
        Net.Instance.Send(20004, func, actionParam, true);
    }

	public void ReceiptEnergy(string friendId, System.Action<ActionResult> func)
    {
		ActionParam actionParam = new ActionParam();
		actionParam["FriendId"] = friendId;
        Net.Instance.Send(20005, func, actionParam, true);
    }

	public void DeleteFriend(string friendId, System.Action<ActionResult> func)
    {
		ActionParam actionParam = new ActionParam();
		actionParam["FriendId"] = friendId;
        Net.Instance.Send(20006, func, actionParam, true);
    }
    public void RefuseAddFriend(string friendId, System.Action<ActionResult> func)
    {
        ActionParam actionParam = new ActionParam();
        actionParam["FriendId"] = friendId;
        Net.Instance.Send(20007, func, actionParam, true);
    }
    /// <summary>
    /// Saves the callback in AskForMailsCallBack and also passes it to Send, so other code can
    /// reach the most recent mail callback.
    /// </summary>
    public void AskForMails(System.Action<ActionResult> func)
    {
        AskForMailsCallBack = func;
        Net.Instance.Send(20008, func, null, true);
    }
	public float mLatitude;
	public float mLongitude;
    public System.Action<ActionResult> AskForMailsCallBack;
	public void UpdateLocal(System.Action<ActionResult> func)
	{
		StartCoroutine(_StartGPS(func));

	}
	/// <summary>
	/// Result codes filled in here before calling func: 100 when the user has location turned off,
	/// 200 when initialization times out, 300 when the service reports failure. On success the
	/// server's response reaches func through Send instead.
	/// </summary>
	IEnumerator _StartGPS(System.Action<ActionResult> func)
	{
        ActionResult actionResult = new ActionResult();
        if (!Input.location.isEnabledByUser)
		{
            actionResult["result"] = 100;
            func(actionResult);
			yield break;
		}
		// The arguments are the desired accuracy and the update distance, both in meters.
		Input.location.Start(500f,500f);
		
		// Polls once per second for at most 200 polls, about 200 seconds. If the status is still
		// Initializing after the 200th wait, maxWait is 0 and the loop ends.
		int maxWait = 200;
		while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
		{
			yield return new WaitForSeconds (1);
			maxWait--;
		}
		// A counter of 0 means every poll was used. This is treated as a timeout even if the
		// service became ready during the last wait.
		if (maxWait < 1)
		{
            actionResult["result"] = 200;
            func(actionResult);
			yield break;
		}
		if (Input.location.status == LocationServiceStatus.Failed)
		{
            actionResult["result"] = 300;
            func(actionResult);
            yield break;
		}
		// Takes a single reading from lastData once the status is no longer Initializing or
		// Failed, and keeps it in the public mLatitude and mLongitude fields.
		mLatitude = Input.location.lastData.latitude;
		mLongitude = Input.location.lastData.longitude;
		ActionParam para = new ActionParam ();
		para ["latitude"] = mLatitude;
		para ["longitude"] = mLongitude;
		// Location services are stopped only after the coordinates have been sent on this success
		// path.
		Net.Instance.Send(20009, func, para, true);

		Input.location.Stop ();
	
		yield break;
	}
    public void FindNearPlayer(System.Action<ActionResult> func)
    {
        Net.Instance.Send(20010, func, null, true);
    }
    public void DeleteSysMail(long mailId, System.Action<ActionResult> func)
    {
        ActionParam actionParam = new ActionParam();
        actionParam["mailId"] = mailId;
        Net.Instance.Send(20011, func, actionParam, true);
    }
}
