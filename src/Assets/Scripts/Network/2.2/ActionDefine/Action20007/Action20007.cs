/*
 * Sends the ActionParam's "FriendId" string and decodes one integer reply into "result"; the
 * stored result is null until DecodePackage has run.
 */
using UnityEngine;

public class Action20007 : BaseAction
{

    private ActionResult actionResult;
    public Action20007() : base(20007) { }

    protected override void SendParameter(NetWriter writer, ActionParam actionParam)
    {
        writer.writeString("FriendId", actionParam.Get<string>("FriendId"));
    }


    protected override void DecodePackage(NetReader reader)
    {
        actionResult = new ActionResult();
        int result = reader.getInt();
        actionResult["result"] = result;
    }

    public override ActionResult GetResponseData()
    {
        return actionResult;
    }
}
