/// <summary>
/// Request 20009 sends latitude and longitude as strings taken from the ActionParam, and its reply
/// holds a single int stored under result.
/// </summary>
public class Action20009 : BaseAction
{
    private ActionResult actionResult;

    public Action20009()
		: base(20009)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("latitude", actionParam.Get<string>("latitude"));
        writer.writeString("longitude", actionParam.Get<string>("longitude"));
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
