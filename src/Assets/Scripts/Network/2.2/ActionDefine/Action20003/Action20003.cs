/// <summary>
/// Sends the "FriendId" string taken from the caller's ActionParam and decodes a single integer
/// reply under "result"; GetResponseData returns null before any reply is decoded.
/// </summary>
public class Action20003 : BaseAction
{
    private ActionResult actionResult;

    public Action20003()
		: base(20003)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("FriendId", actionParam.Get<string>("FriendId"));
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
