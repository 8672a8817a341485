/// <summary>
/// Request 20029 sends a gift code string and stores the one int in the reply under result, unlike
/// 20027, which decodes a full gift record.
/// </summary>
public class Action20029 : BaseAction
{
    private ActionResult actionResult;

    public Action20029()
		: base(20029)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("GiftCode", actionParam.Get<string>("GiftCode"));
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
