/// <summary>
/// Request 20012 sends the VIP level as a 32-bit int taken from the ActionParam and reads one int
/// reply, stored under result.
/// </summary>
public class Action20012 : BaseAction
{
    private ActionResult actionResult;

    public Action20012()
		: base(20012)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeInt32("VIPlevel", actionParam.Get<int>("VIPlevel"));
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
