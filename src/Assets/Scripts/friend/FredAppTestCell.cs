/// <summary>
/// 好友申请的一行：名字，最高分，同意和拒绝按钮
/// </summary>
public class FredAppTestCell : TableViewCell
{
    /// <summary>
    /// item needs at least two entries: item[0] goes to the name label and item[1] to the score
    /// label.
    /// </summary>
    public void Init(string[] item, UIEventListener.VoidDelegate agree, UIEventListener.VoidDelegate refuse)
    {
        SetText("name", item[0]);
        SetText("score", item[1]);
        SetClick("btns/agree", agree);
        SetClick("btns/refuse", refuse);
    }
}
