/// <summary>
/// Request 20033 sends a promote ID string and returns the single int from the reply under result,
/// the same shape as 20032 with a different action ID.
/// </summary>
public class Action20033 : BaseAction
{
    private ActionResult actionResult;

    public Action20033()
		: base(20033)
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
