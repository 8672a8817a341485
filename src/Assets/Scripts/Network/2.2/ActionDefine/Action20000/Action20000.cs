/// <summary>
/// Request 20000 sends only the role name; the reply body is not read, so after decoding
/// GetResponseData returns an ActionResult with no entries.
/// </summary>
public class Action20000 : BaseAction
{
    private ActionResult actionResult;

    public Action20000()
		: base(20000)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("roleName", actionParam.Get<string>("roleName"));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
