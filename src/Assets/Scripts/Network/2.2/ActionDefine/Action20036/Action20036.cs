/// <summary>
/// Request 20036 sends Id, UserId and Content strings, in that order, and reads a single int under
/// result. The Id and UserId key names match those of the records decoded by 20035.
/// </summary>
public class Action20036 : BaseAction
{
    private ActionResult actionResult;

    public Action20036()
		: base(20036)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("Id", actionParam.Get<string>("Id"));
        writer.writeString("UserId", actionParam.Get<string>("UserId"));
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
