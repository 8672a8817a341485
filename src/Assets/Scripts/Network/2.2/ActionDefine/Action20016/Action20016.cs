/// <summary>
/// Request 20016 sends a campaign ID string. It decodes the myRank and myScore ints, then a count
/// stored as LeaderSum, then that many pairs of user name and int value, keyed as UserName0, Value0
/// and so on.
/// </summary>
public class Action20016 : BaseAction
{
    private ActionResult actionResult;

    public Action20016()
		: base(20016)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("CampaignId", actionParam.Get<string>("CampaignId"));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["myRank"] = reader.getInt();
        actionResult["myScore"] = reader.getInt();
        int count = reader.getInt();
        actionResult["LeaderSum"] = count;
        for (int i = 0; i < count; i++)
        {
            actionResult["UserName" + i.ToString()] = reader.readString();
            actionResult["Value" + i.ToString()] = reader.getInt();
        }
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
