/// <summary>
/// Request 20017 sends a campaign ID and a campaign score, both as strings; the reply body is not
/// read, so the result holds no entries.
/// </summary>
public class Action20017 : BaseAction
{
    private ActionResult actionResult;

    public Action20017()
		: base(20017)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("CampaignId", actionParam.Get<string>("CampaignId"));
        writer.writeString("CampaignScore", actionParam.Get<string>("CampaignScore"));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
