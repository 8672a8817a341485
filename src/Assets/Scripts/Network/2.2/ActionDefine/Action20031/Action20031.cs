/// <summary>
/// Request 20031 sends a ladder number as an int and decodes a count, kept as RankSum, followed by
/// that many entries of rank, role ID, user name and long score keyed by index. This is the same
/// list layout as in 20020, without its extra fields.
/// </summary>
public class Action20031 : BaseAction
{
    private ActionResult actionResult;

    public Action20031()
		: base(20031)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeInt32("LaddNo", actionParam.Get<int>("LaddNo"));
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        int count = reader.getInt();
        actionResult["RankSum"] = count;
        for (int i = 0; i < count; i++)
        {
            actionResult["Rank" + i.ToString()] = reader.getInt();
            actionResult["RoleId" + i.ToString()] = reader.getInt();
            actionResult["UserName" + i.ToString()] = reader.readString();
            actionResult["Score" + i.ToString()] = reader.getLong();
        }
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
