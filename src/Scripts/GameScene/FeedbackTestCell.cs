/// <summary>
/// 反馈的一行：内容开头，月，日，处理状态，删除和查看按钮
/// </summary>
public class FeedbackTestCell : TableViewCell
{
	/// <summary>
	/// strs needs at least four entries, in the order content, month, day, state. A shorter array
	/// throws.
	/// </summary>
	public void Init(string[] strs, UIEventListener.VoidDelegate delete, UIEventListener.VoidDelegate show)
	{
		SetText("content", strs[0]);
		SetText("month", strs[1]);
		SetText("day", strs[2]);
		SetText("state", strs[3]);
		SetClick("btns/delete", delete);
		SetClick("btns/show", show);
	}
}
