/// <summary>
/// Request 20027 sends a gift code and decodes a result int, a GiftCode string and a State int.
/// Three reward triples follow, keyed rewardType1 through rewardNum3, then start and end date
/// strings. These keys start with lower case, unlike the RewardType keys of 20021.
/// </summary>
public class Action20027 : BaseAction
{
    private ActionResult actionResult;

    public Action20027()
		: base(20027)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("GiftCode", actionParam.Get<string>("GiftCode"));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["result"] = reader.getInt();
        actionResult["GiftCode"] = reader.readString();
        actionResult["State"] = reader.getInt();
        for (int i = 1; i <= 3; i++)
        {
            actionResult["rewardType" + i.ToString()] = reader.getInt();
            actionResult["rewardPara" + i.ToString()] = reader.getInt();
            actionResult["rewardNum" + i.ToString()] = reader.getInt();
        }
        actionResult["DateStart"] = reader.readString();
        actionResult["DateEnd"] = reader.readString();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
