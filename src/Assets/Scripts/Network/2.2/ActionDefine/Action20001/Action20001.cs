/// <summary>
/// Sends the "promoteId" string taken from the caller's ActionParam and decodes a one-integer reply
/// into "result"; GetResponseData returns null until a reply is decoded.
/// </summary>
public class Action20001 : BaseAction
{
    private ActionResult actionResult;

    public Action20001()
		: base(20001)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("promoteId", actionParam.Get<string>("promoteId"));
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
