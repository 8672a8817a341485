/// <summary>
/// 排名的一行：底图，前三名奖牌，名次，段位，角色头像，名字，分数
/// </summary>
public class WGTestCell : TableViewCell
{
    /// <summary>
    /// strs needs seven entries, in the order the lines below use them. A shorter array throws.
    /// </summary>
    public void Init(string[] strs)
    {
        SetSprite("bg", strs[0]);
        SetSprite("medal", strs[1]);
        // An empty medal name hides the medal.
        wlUtil.Find(gameObject, "medal").SetActive(strs[1] != string.Empty);
        SetText("rank", strs[2]);
        SetSprite("ladder", strs[3]);
        SetSprite("role_icon", strs[4]);
        SetText("name", strs[5]);
        SetText("score", strs[6]);
    }
}
