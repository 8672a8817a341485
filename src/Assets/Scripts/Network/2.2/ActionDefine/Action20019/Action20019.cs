/// <summary>
/// Request 20019 sends a new score and a role ID as 32-bit ints, then a time string, in that order.
/// It reads back one int, stored under MaxScore in the result.
/// </summary>
public class Action20019 : BaseAction
{
    private ActionResult actionResult;

    public Action20019()
		: base(20019)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeInt32("NewScore", actionParam.Get<int>("NewScore"));
        writer.writeInt32("RoleId", actionParam.Get<int>("RoleId"));
        writer.writeString("NewScoreTm", actionParam.Get<string>("NewScoreTm"));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["MaxScore"] = reader.getInt();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
