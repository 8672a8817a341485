/// <summary>
/// The request carries the "FriendId" taken from ActionParam, and the reply's single integer is
/// kept under "result"; GetResponseData returns null until DecodePackage runs.
/// </summary>
public class Action20005 : BaseAction
{

    private ActionResult actionResult;

    public Action20005()
		: base(20005)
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
