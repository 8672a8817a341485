/// <summary>
/// Request 10001 sends role name, sex and head ID as strings and decodes a reply of eight fields
/// into a keyed ActionResult. The fields are read in a fixed order: the Name string, three ints for
/// score, VIP level and friend count, then four strings. This order must match the server's reply
/// exactly.
/// </summary>
public class Action10001 : BaseAction
{
    private ActionResult actionResult;

    public Action10001()
		: base(10001)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("roleName", actionParam.Get<string>("roleName"));
        writer.writeString("Sex", actionParam.Get<string>("Sex"));
        writer.writeString("HeadID", actionParam.Get<string>("HeadID"));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["Name"] = reader.readString();
        actionResult["MaxScore"] = reader.getInt();
        actionResult["VIPlevel"] = reader.getInt();
        actionResult["FriendSum"] = reader.getInt();
        actionResult["ServerTime"] = reader.readString();
        actionResult["RecoveryData"] = reader.readString();
        actionResult["PID"] = reader.readString();
        actionResult["PWD"] = reader.readString();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
