/// <summary>
/// 好友邮件的一行：好友名，收取体力按钮
/// </summary>
public class FMailTestCell : TableViewCell
{
	/// <summary>
	/// Reads only names[0]; assigning onClick replaces any earlier receive handler.
	/// </summary>
	public void Init(string[] names, UIEventListener.VoidDelegate receipt)
	{
		SetText("name", names[0]);
		SetClick("btns/receive", receipt);
	}
}
