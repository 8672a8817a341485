/// <summary>
/// Request 20023 sends a campaign ID as an int and decodes a single campaign record: result, Id,
/// three strings, EventType with its two int params, two date strings and a closing State int.
/// Unlike the list in 20015, it carries no count, so all eleven fields are always read.
/// </summary>
public class Action20023 : BaseAction
{
    private ActionResult actionResult;

    public Action20023()
		: base(20023)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeInt32("CampaignId", actionParam.Get<int>("CampaignId"));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["result"] = reader.getInt();
        actionResult["Id"] = reader.getInt();
        actionResult["Name"] = reader.readString();
        actionResult["Content"] = reader.readString();
        actionResult["Reward"] = reader.readString();
        actionResult["EventType"] = reader.getInt();
        actionResult["Param1"] = reader.getInt();
        actionResult["Param2"] = reader.getInt();
        actionResult["DateStart"] = reader.readString();
        actionResult["DateEnd"] = reader.readString();
        actionResult["State"] = reader.getInt();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
