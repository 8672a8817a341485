/// <summary>
/// Request 20013 sends the VIP level as a 32-bit int, followed by an order number string; the reply
/// is a single int stored under result.
/// </summary>
public class Action20013 : BaseAction
{
    private ActionResult actionResult;

    public Action20013()
		: base(20013)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeInt32("VIPlevel", actionParam.Get<int>("VIPlevel"));
        writer.writeString("orderNum", actionParam.Get<string>("orderNum"));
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
