/// <summary>
/// Request 20008 sends no parameters and decodes a combined friend and mail listing. After the
/// server time, a friend count comes before that many four-field friend records, stored under keys
/// with the index appended, such as FriendName0. A mail count follows. Each mail has a long id,
/// state, type, text and date, then its own reward count and rewards keyed by mail and reward
/// index, so the second reward of mail 1 is rewardNum1_1. A zero count leaves that section empty,
/// and the read order must match the reply field for field.
/// </summary>
public class Action20008 : BaseAction
{
    private ActionResult actionResult;

    public Action20008()
		: base(20008)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["ServerTime"] = reader.readString();
        int count = reader.getInt();
        actionResult["FriendSum"] = count;
        for (int i = 0; i < count; i++)
        {
            actionResult["FriendId" + i.ToString()] = reader.readString();
            actionResult["FriendName" + i.ToString()] = reader.readString();
            actionResult["EnergyGift" + i.ToString()] = reader.getInt();
            actionResult["EnergyGiveTime" + i.ToString()] = reader.readString();
        }
        count = reader.getInt();
        actionResult["mailSum"] = count;
        for (int i = 0; i < count; i++)
        {
            actionResult["mailId" + i.ToString()] = reader.getLong();
            actionResult["mailState" + i.ToString()] = reader.getInt();
            actionResult["mailType" + i.ToString()] = reader.getInt();
            actionResult["text" + i.ToString()] = reader.readString();
            actionResult["mailDate" + i.ToString()] = reader.readString();
            int rewardSum = reader.getInt();
            actionResult["RewardSum" + i.ToString()] = rewardSum;
            for (int j = 0; j < rewardSum; j++)
            {
                actionResult["rewardType" + i + "_" + j] = reader.getInt();
                actionResult["rewardNum" + i + "_" + j] = reader.getInt();
                actionResult["rewardIntPara" + i + "_" + j] = reader.getInt();
                actionResult["rewardStrPara" + i + "_" + j] = reader.readString();
            }
        }
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
