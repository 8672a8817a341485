/// <summary>
/// Request 20025 sends a campaign ID as a 32-bit int and stores the single int reply under result
/// in the returned ActionResult.
/// </summary>
public class Action20025 : BaseAction
{
    private ActionResult actionResult;

    public Action20025()
		: base(20025)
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
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
