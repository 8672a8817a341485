/// <summary>
/// Request 10002 carries no parameters; its reply is two strings, read in order and stored as
/// passportID and password in the result.
/// </summary>
public class Action10002 : BaseAction
{
    private ActionResult actionResult;

    public Action10002()
		: base(10002)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["passportID"] = reader.readString();
        actionResult["password"] = reader.readString();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
