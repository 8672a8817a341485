/// <summary>
/// Request 20014 sends no parameters; its reply is one int, available as result in the ActionResult
/// once decoding has run.
/// </summary>
public class Action20014 : BaseAction
{
    private ActionResult actionResult;

    public Action20014()
		: base(20014)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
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
