/// <summary>
/// Request 20028 sends thirteen string parameters, param0 through param12. Each is taken from the
/// ActionParam key of the same name and written in ascending order, so the server receives them in
/// that sequence. The reply is a single int stored under result, and no other fields are read from
/// it.
/// </summary>
public class Action20028 : BaseAction
{
    private ActionResult actionResult;

    public Action20028()
		: base(20028)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("param0", actionParam.Get<string>("param0"));
        writer.writeString("param1", actionParam.Get<string>("param1"));
        writer.writeString("param2", actionParam.Get<string>("param2"));
        writer.writeString("param3", actionParam.Get<string>("param3"));
        writer.writeString("param4", actionParam.Get<string>("param4"));
        writer.writeString("param5", actionParam.Get<string>("param5"));
        writer.writeString("param6", actionParam.Get<string>("param6"));
        writer.writeString("param7", actionParam.Get<string>("param7"));
        writer.writeString("param8", actionParam.Get<string>("param8"));
        writer.writeString("param9", actionParam.Get<string>("param9"));
        writer.writeString("param10", actionParam.Get<string>("param10"));
        writer.writeString("param11", actionParam.Get<string>("param11"));
        writer.writeString("param12", actionParam.Get<string>("param12"));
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
