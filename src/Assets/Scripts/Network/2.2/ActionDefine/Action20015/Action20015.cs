/// <summary>
/// Request 20015 takes no parameters and decodes a list whose length comes first and is kept as
/// campaignSum. Each entry has nine fields in a fixed order: an int id, three strings, three ints
/// and two date strings. Each field is stored under its name plus the entry index, so param1 of
/// entry 3 becomes param13 and the first entry's end date is dateEnd0.
/// </summary>
public class Action20015 : BaseAction
{
    private ActionResult actionResult;

    public Action20015()
		: base(20015)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        int count = reader.getInt();
        actionResult["campaignSum"] = count;
        for (int i = 0; i < count; i++)
        {
            actionResult["id" + i.ToString()] = reader.getInt();
            actionResult["name" + i.ToString()] = reader.readString();
            actionResult["content" + i.ToString()] = reader.readString();
            actionResult["reward" + i.ToString()] = reader.readString();
            actionResult["eventType" + i.ToString()] = reader.getInt();
            actionResult["param1" + i.ToString()] = reader.getInt();
            actionResult["param2" + i.ToString()] = reader.getInt();
            actionResult["dateStart" + i.ToString()] = reader.readString();
            actionResult["dateEnd" + i.ToString()] = reader.readString();
        }
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
