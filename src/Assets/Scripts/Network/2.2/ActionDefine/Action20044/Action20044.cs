/// <summary>
/// Sends an int Cycle and a string IsDelete as action 20044 and decodes one integer into "result",
/// which GetResponseData returns, or null before any reply.
/// </summary>
public class Action20044 : BaseAction
{
    private ActionResult actionResult;

    public Action20044()
		: base(20044)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeInt32("Cycle", actionParam.Get<int>("Cycle"));
        writer.writeString("IsDelete", actionParam.Get<string>("IsDelete"));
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
