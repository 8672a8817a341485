/// <summary>
/// 系统邮件列表，属于 MailScene
/// </summary>
public class SMailTableViewTest : TableView<MailScene>
{
	/// <summary>
	/// MailScene gets the system mail view through this method name, and a missing receiver is
	/// ignored.
	/// </summary>
	protected override string GetObjectName { get { return "GetSMTableViewTestObject"; } }
	protected override string ShowScrollName { get { return "ShowSysMailScroll"; } }
}
