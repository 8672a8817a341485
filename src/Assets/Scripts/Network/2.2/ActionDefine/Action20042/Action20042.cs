/// <summary>
/// Sends five string key/value pairs to the server as action 20042 and reads back one integer,
/// stored under "result". SendParameter takes inputKey0–4 and inputValue0–4 from the ActionParam
/// and writes each pair key first. DecodePackage builds a new ActionResult, and GetResponseData
/// returns it, or null if no reply has been decoded yet.
/// </summary>
public class Action20042 : BaseAction
{
    private ActionResult actionResult;

    public Action20042()
		: base(20042)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("inputKey0", actionParam.Get<string>("inputKey0"));
        writer.writeString("inputValue0", actionParam.Get<string>("inputValue0"));
        writer.writeString("inputKey1", actionParam.Get<string>("inputKey1"));
        writer.writeString("inputValue1", actionParam.Get<string>("inputValue1"));
        writer.writeString("inputKey2", actionParam.Get<string>("inputKey2"));
        writer.writeString("inputValue2", actionParam.Get<string>("inputValue2"));
        writer.writeString("inputKey3", actionParam.Get<string>("inputKey3"));
        writer.writeString("inputValue3", actionParam.Get<string>("inputValue3"));
        writer.writeString("inputKey4", actionParam.Get<string>("inputKey4"));
        writer.writeString("inputValue4", actionParam.Get<string>("inputValue4"));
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
