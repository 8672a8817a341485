/// <summary>
/// 好友邮件（体力）列表，属于 MailScene
/// </summary>
public class FMailTableViewTest : TableView<MailScene>
{
	/// <summary>
	/// MailScene receives this view through a method of this name, and SendMessage ignores a
	/// missing receiver.
	/// </summary>
	protected override string GetObjectName { get { return "GetWGTableViewTestObject"; } }
	protected override string ShowScrollName { get { return "ShowRankScroll"; } }
}
