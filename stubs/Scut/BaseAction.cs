// Stands in for the Scut client's BaseAction: the base of the game's ActionNNNNN classes (request writer, answer reader).
public abstract class BaseAction
{
    private int mActionId;

    protected BaseAction(int actionId)
    {
        mActionId = actionId;
    }

    protected abstract void SendParameter(NetWriter writer, ActionParam actionParam);

    protected abstract void DecodePackage(NetReader reader);

    public abstract ActionResult GetResponseData();

    // 请求体：包头，然后是 SendParameter 写入的参数
    internal byte[] BuildRequest(int msgId, ActionParam actionParam)
    {
        NetWriter writer = new NetWriter(msgId, mActionId);
        SendParameter(writer, actionParam);
        return writer.ToBytes();
    }

    internal void Decode(NetReader reader)
    {
        DecodePackage(reader);
    }
}
