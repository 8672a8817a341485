/// <summary>
/// Request 20035 has no parameters. Its reply is a count stored as Sum and that many six-field
/// records: a long Id, four strings for name, user ID, content and send date, then an int State.
/// Each field is keyed with its index, such as Content2.
/// </summary>
public class Action20035 : BaseAction
{
    private ActionResult actionResult;

    public Action20035()
		: base(20035)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        int count = reader.getInt();
        actionResult["Sum"] = count;
        for (int i = 0; i < count; i++)
        {
            actionResult["Id" + i.ToString()] = reader.getLong();
            actionResult["Name" + i.ToString()] = reader.readString();
            actionResult["UserId" + i.ToString()] = reader.readString();
            actionResult["Content" + i.ToString()] = reader.readString();
            actionResult["SendDate" + i.ToString()] = reader.readString();
            actionResult["State" + i.ToString()] = reader.getInt();
        }
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
