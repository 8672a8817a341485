/// <summary>
/// Request 20022 sends a mail ID string and a mail state int; the reply body is not read, so the
/// returned ActionResult has no entries.
/// </summary>
public class Action20022 : BaseAction
{
    private ActionResult actionResult;

    public Action20022()
		: base(20022)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("MailId", actionParam.Get<string>("MailId"));
        writer.writeInt32("MailState", actionParam.Get<int>("MailState"));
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
