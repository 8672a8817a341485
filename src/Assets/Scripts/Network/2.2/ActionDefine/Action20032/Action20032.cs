/// <summary>
/// Request 20032 sends a promote ID string and reads one int reply under result; 20033 sends the
/// same parameter with the same reply shape under its own ID.
/// </summary>
public class Action20032 : BaseAction
{
    private ActionResult actionResult;

    public Action20032()
		: base(20032)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("PromoteId", actionParam.Get<string>("PromoteId"));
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
