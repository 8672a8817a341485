/*
 * Requests the player's profile with an empty request body. The reply holds scalar fields, asset
 * pairs, friends and pending friend applications, flattened into one ActionResult with a count key
 * plus index-suffixed keys per list. The layout matches Action10000's profile block up to
 * ServerTime. After decoding, the VIP level is copied to User, and the result goes to the
 * application handler or the friend-list handler, depending on which friend window is open.
 */
using UnityEngine;

public class Action20002 : BaseAction
{

    private ActionResult actionResult;

    public Action20002()
		: base(20002)
	{

	}

    /// <summary>
    /// Nothing is written, so the request carries only what BaseAction adds.
    /// </summary>
    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
    }

    /// <summary>
    /// The reads must follow the server's field order; each one advances the reader, so a missed or
    /// extra read misaligns every later field.
    /// </summary>
    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["UserId"] = reader.getInt();
        actionResult["Name"] = reader.readString();
        actionResult["MaxScore"] = reader.getInt();
        actionResult["Date"] = reader.readString();
        actionResult["VIPlevel"] = reader.getInt();
        actionResult["RestVipReceDays"] = reader.getInt();
        actionResult["LastVipReceDate"] = reader.readString();
        // A count of zero adds no indexed keys; consumers should loop up to the count stored under
        // the matching Sum key.
        int count = reader.getInt();
        actionResult["OtherAssetSum"] = count;
        for (int i = 0; i < count; i++)
        {
            actionResult["AssetType" + i.ToString()] = reader.getInt();
            actionResult["AssetSum" + i.ToString()] = reader.getInt();
        }
        actionResult["QianDays"] = reader.getInt();
        actionResult["VipQianDays"] = reader.getInt();
        actionResult["QianDaysSate"] = reader.getInt();
        actionResult["VipQianDaysSate"] = reader.getInt();
        actionResult["LastQianDate"] = reader.readString();
        actionResult["LastVipQianDate"] = reader.readString();
        actionResult["PromoteId"] = reader.readString();
        count = reader.getInt();
        actionResult["FriendSum"] = count;
        for (int i = 0; i < count; i++)
        {
            actionResult["FriendId" + i.ToString()] = reader.readString();
            actionResult["FriendName" + i.ToString()] = reader.readString();
            actionResult["AddInTime" + i.ToString()] = reader.readString();
            actionResult["FredMaxScore" + i.ToString()] = reader.getInt();
            actionResult["EnergyGift" + i.ToString()] = reader.getInt();
            actionResult["EnergyGiveTime" + i.ToString()] = reader.readString();
            actionResult["EnergyGetTime" + i.ToString()] = reader.readString();
        }
        count = reader.getInt();
        actionResult["ApplicasSum"] = count;
        for (int i = 0; i < count; i++)
        {
            actionResult["AppFriendId" + i.ToString()] = reader.readString();
            actionResult["AppFriendName" + i.ToString()] = reader.readString();
            actionResult["AppFredScore" + i.ToString()] = reader.getInt();
            actionResult["ApplicaTime" + i.ToString()] = reader.readString();
        }
        actionResult["ServerTime"] = reader.readString();
        User.Instance.newVipLevel = actionResult.Get<int>("VIPlevel");
		UIManager u = UIManager.Instance;
		// The add window is checked first, so if both windows are active only the application
		// handler gets the result. If the friend scene or both windows are inactive, no handler
		// runs and the data is reachable only through GetResponseData.
		if(u.mFriendMainScene.activeSelf && u.mFredMainSceneScript.mAddWindow.activeSelf)
		{
			u.mFredApplication.Process(actionResult);
		}else if(u.mFriendMainScene.activeSelf && u.mFredMainSceneScript.mFriendWindow.activeSelf)
		{
			u.mFriendList.Process(actionResult);
		}        
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }

}
