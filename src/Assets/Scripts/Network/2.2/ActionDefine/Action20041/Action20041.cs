/// <summary>
/// Request 20041 sends a promote ID and decodes a result int, then a count kept as payRecordNum
/// with that many price, payType and date records keyed by index. A playerDataState int and a
/// playerData string come after the records and are read even when the count is zero.
/// </summary>
public class Action20041 : BaseAction
{
    private ActionResult actionResult;

    public Action20041()
		: base(20041)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("PromoteId", actionParam.Get<string>("PromoteId"));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["result"] = reader.getInt();
        int count = reader.getInt();
        actionResult["payRecordNum"] = count;
        for (int i = 0; i < count; i++)
        {
            actionResult["price" + i.ToString()] = reader.getInt();
            actionResult["payType" + i.ToString()] = reader.getInt();
            actionResult["payDateTime" + i.ToString()] = reader.readString();
        }
        actionResult["playerDataState"] = reader.getInt();
        actionResult["playerData"] = reader.readString();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
