/// <summary>
/// Request 20037 sends only an Id string and keeps the one int from its reply under result in the
/// returned ActionResult.
/// </summary>
public class Action20037 : BaseAction
{
    private ActionResult actionResult;

    public Action20037()
		: base(20037)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("Id", actionParam.Get<string>("Id"));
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
