/// <summary>
/// Request 20011 sends a mail ID as a string and reads back one int, kept under result in the
/// returned ActionResult.
/// </summary>
public class Action20011 : BaseAction
{
    private ActionResult actionResult;

    public Action20011()
		: base(20011)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("mailId", actionParam.Get<string>("mailId"));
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
