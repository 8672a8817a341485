/// <summary>
/// Request 20038 sends five strings in a fixed order: FriendId, Content, RewardType, RewardSubType
/// and RewardNum. The reward values are written with writeString like the rest. The reply is one
/// int under result.
/// </summary>
public class Action20038 : BaseAction
{
    private ActionResult actionResult;

    public Action20038()
		: base(20038)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("FriendId", actionParam.Get<string>("FriendId"));
        writer.writeString("Content", actionParam.Get<string>("Content"));
        writer.writeString("RewardType", actionParam.Get<string>("RewardType"));
        writer.writeString("RewardSubType", actionParam.Get<string>("RewardSubType"));
        writer.writeString("RewardNum", actionParam.Get<string>("RewardNum"));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["result"] = reader.getInt();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
