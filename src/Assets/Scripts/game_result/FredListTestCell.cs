/// <summary>
/// 好友的一行：名字，最高分，赠送体力按钮（今天已送则显示灰色体力），删除按钮（左滑露出）
/// canScroll：好友是否多到要滚动列表（行本身不用它）
/// </summary>
public class FredListTestCell : TableViewCell
{
    /// <summary>
    /// item needs three entries. If item[2] is "0", the give button shows; any other value shows
    /// the gray one instead. Both click handlers are attached either way.
    /// </summary>
    public void Init(string[] item, UIEventListener.VoidDelegate give, UIEventListener.VoidDelegate delete, bool canScroll)
    {
        SetText("name", item[0]);
        SetText("score", item[1]);
        wlUtil.Find(gameObject, "give").SetActive(item[2] == "0");
        wlUtil.Find(gameObject, "Grayphysical").SetActive(item[2] != "0");
        SetClick("give", give);
        SetClick("delete", delete);
    }
}
