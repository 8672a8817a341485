/// <summary>
/// Request 20021 sends an exchange code and reads a result int followed by exactly three reward
/// triples of type, para and num. The triples are numbered 1 to 3 rather than from 0, so the last
/// count is RewardNum3.
/// </summary>
public class Action20021 : BaseAction
{
    private ActionResult actionResult;

    public Action20021()
		: base(20021)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("ExchangeCode", actionParam.Get<string>("ExchangeCode"));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["result"] = reader.getInt();
        for (int i = 1; i <= 3; i++)
        {
            actionResult["RewardType" + i.ToString()] = reader.getInt();
            actionResult["RewardPara" + i.ToString()] = reader.getInt();
            actionResult["RewardNum" + i.ToString()] = reader.getInt();
        }
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
