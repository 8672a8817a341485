/// <summary>
/// Request 20020 sends nothing and decodes a ladder reply. It reads an int MyLadder, then a count
/// kept as RankSum, then that many entries of rank, role ID, user name and long score keyed by
/// index. One more record with the same four fields follows, stored with a my prefix, and it is
/// read even when the count is zero.
/// </summary>
public class Action20020 : BaseAction
{
    private ActionResult actionResult;

    public Action20020()
		: base(20020)
	{
	}

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
    }

    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        actionResult["MyLadder"] = reader.getInt();
        int count = reader.getInt();
        actionResult["RankSum"] = count;
        for (int i = 0; i < count; i++)
        {
            actionResult["Rank" + i.ToString()] = reader.getInt();
            actionResult["RoleId" + i.ToString()] = reader.getInt();
            actionResult["UserName" + i.ToString()] = reader.readString();
            actionResult["Score" + i.ToString()] = reader.getLong();
        }
        actionResult["myRank"] = reader.getInt();
        actionResult["myRoleId"] = reader.getInt();
        actionResult["myUserName"] = reader.readString();
        actionResult["myScore"] = reader.getLong();
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
