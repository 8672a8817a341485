/// <summary>
/// Request 20040 sends a price and a pay type as 32-bit ints; nothing is read from its reply, so
/// the result has no entries.
/// </summary>
public class Action20040 : BaseAction
{
    private ActionResult actionResult;

    public Action20040()
		: base(20040)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeInt32("price", actionParam.Get<int>("price"));
        writer.writeInt32("payType", actionParam.Get<int>("payType"));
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
