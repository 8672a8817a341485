/// <summary>
/// Request 20034 sends one Content string taken from the ActionParam and stores the one int read
/// from the reply under result.
/// </summary>
public class Action20034 : BaseAction
{
    private ActionResult actionResult;

    public Action20034()
		: base(20034)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("Content", actionParam.Get<string>("Content"));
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
