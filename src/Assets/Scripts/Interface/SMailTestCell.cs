/// <summary>
/// 系统邮件的一行：标题，主题，月，日，删除按钮（整行可点开邮件）
/// </summary>
public class SMailTestCell : TableViewCell
{
	/// <summary>
	/// strs needs at least four entries; indexes 0 to 3 fill the four labels in that order.
	/// </summary>
	public void Init(string[] strs, UIEventListener.VoidDelegate delete)
	{
		SetText("title", strs[0]);
		SetText("theme", strs[1]);
		SetText("month", strs[2]);
		SetText("day", strs[3]);
		SetClick("btns/delete", delete);
	}
}
