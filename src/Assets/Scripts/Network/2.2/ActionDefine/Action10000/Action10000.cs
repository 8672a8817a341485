/*
 * Runs the login exchange. SendParameter sends device, account, local score and server settings
 * taken from GameSetting and User. DecodePackage reads the reply in a fixed order into one
 * ActionResult: first a header with session and user identifiers, then, unless GuideID is 10001, a
 * profile block with assets, check-in state, friends and pending applications. Lists are stored as
 * a count key plus index-suffixed keys. Finally the decoded user and session IDs are handed to
 * NetWriter's static setters.
 */
using UnityEngine;
public class Action10000 : BaseAction
{
    /// <summary>
    /// A new result is built by each DecodePackage call; the field stays null until the first reply
    /// has been decoded.
    /// </summary>
    private ActionResult actionResult;
    
    public Action10000()
		: base(10000)
	{
	}

    /// <summary>
    /// The field names and their order form the request; RetailUser is always sent as an empty
    /// string.
    /// </summary>
    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeInt32("MobileType", GameSetting.Instance.MobileType);
        writer.writeString("Pid", GameSetting.Instance.Pid);
        writer.writeString("Pwd", GameSetting.Instance.Password);
        writer.writeInt32("LocalMaxScoreFlag", User.Instance.GetLocalMaxScoreFlag());
        writer.writeInt32("LocalMaxScore", User.Instance.GetLocalMaxScore());
        writer.writeInt32("LocalRoleId", User.Instance.GetLocalRoleId());
        writer.writeInt32("ScreenX", GameSetting.Instance.ScreenX);
        writer.writeInt32("ScreenY", GameSetting.Instance.ScreenY);
        writer.writeString("RetailID", GameSetting.Instance.RetailID);
        writer.writeInt32("GameType", GameSetting.Instance.GameID);
        writer.writeInt32("ServerID", GameSetting.Instance.ServerID);
        writer.writeString("RetailUser", string.Empty);
        writer.writeString("ClientAppVersion", GameSetting.Instance.ClientAppVersion);
    }


    /// <summary>
    /// Each read advances the reader, so the reads must follow the server's write order exactly;
    /// adding, dropping or reordering one read shifts every field after it.
    /// </summary>
    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["SessionID"] = reader.readString();
        actionResult["UserID"] = reader.readString();

        actionResult["UserType"] = reader.getInt();
        actionResult["LoginTime"] = reader.readString();
        actionResult["GuideID"] = reader.getInt();
        actionResult["PassportId"] = reader.readString();
        actionResult["RefeshToken"] = reader.readString();
        actionResult["QihooUserID"] = reader.readString();
        actionResult["Scope"] = reader.readString();
        // This value is read and discarded only to keep the reader aligned with the next field.
        reader.getInt(); 

        // When GuideID equals 10001 the reply has no profile block, and the result holds only the
        // header fields above.
        if ((int)actionResult["GuideID"] != 10001)
        {
            // Stored as an int under "UserId", a separate key from the string "UserID" read in the
            // header.
            actionResult["UserId"] = reader.getInt();
            actionResult["Name"] = reader.readString();
            actionResult["MaxScore"] = reader.getInt();
            actionResult["Date"] = reader.readString();
            actionResult["VIPlevel"] = reader.getInt();
            
            User.Instance.newVipLevel = actionResult.Get<int>("VIPlevel");
            Debug.Log("User.Instance.newVipLevel: " + User.Instance.newVipLevel);

            actionResult["RestVipReceDays"] = reader.getInt();
            actionResult["LastVipReceDate"] = reader.readString();
            // Each list is flattened: with a count of 2 the keys are AssetType0, AssetSum0,
            // AssetType1 and AssetSum1. A count of 0 adds no indexed keys, so readers should loop
            // up to the stored count.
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
            actionResult["RecoveryData"] = reader.readString();

            actionResult["PID"] = reader.readString();
            actionResult["PWD"] = reader.readString();
        }
        // Runs on both branches, so the identifiers from the header are handed to NetWriter even
        // when the profile block is absent.
        NetWriter.setUserID(actionResult["UserID"].ToString());
        NetWriter.setSessionID(actionResult.Get<string>("SessionID"));
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
