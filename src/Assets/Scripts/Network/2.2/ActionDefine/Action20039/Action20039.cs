public class Action20039 : BaseAction
{
    private ActionResult actionResult;

    public Action20039()
		: base(20039)
	{
	}

    // the save as user.dat holds it: what 10000's RecoveryData writes back and 20041's playerData shows
    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("UserData", User.Instance.ToSaveData());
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
