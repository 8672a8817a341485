/// <summary>
/// Request 20018 sends four strings, each read from the ActionParam under the same key name it is
/// written with, so callers must use these exact keys. The reply is one int stored under result.
/// </summary>
public class Action20018 : BaseAction
{
    private ActionResult actionResult;

    public Action20018()
		: base(20018)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("QianDays", actionParam.Get<string>("QianDays"));
        writer.writeString("QianDaysSate", actionParam.Get<string>("QianDaysSate"));
        writer.writeString("VipQianDays", actionParam.Get<string>("VipQianDays"));
        writer.writeString("VipQianDaysSate", actionParam.Get<string>("VipQianDaysSate"));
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
