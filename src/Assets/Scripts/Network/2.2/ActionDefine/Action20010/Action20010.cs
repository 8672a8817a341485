/// <summary>
/// Request 20010 has no parameters. The reply is a player count followed by that many records of
/// name, max score and promote ID, stored under keys with the index appended, such as name0 and
/// maxScore0.
/// </summary>
public class Action20010 : BaseAction
{
    private ActionResult actionResult;

    public Action20010()
		: base(20010)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        int count = reader.getInt();
        actionResult["playerSum"] = count;
        for (int i = 0; i < count; i++)
        {
            actionResult["name" + i.ToString()] = reader.readString();
            actionResult["maxScore" + i.ToString()] = reader.getInt();
            actionResult["promoteId" + i.ToString()] = reader.readString();
        }
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
