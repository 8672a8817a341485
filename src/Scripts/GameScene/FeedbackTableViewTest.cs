/// <summary>
/// 反馈列表，属于 ProcFeedbackScene
/// </summary>
public class FeedbackTableViewTest : TableView<ProcFeedbackScene>
{
	/// <summary>
	/// Both names are string literals, so the compiler cannot catch a mismatch with whatever they
	/// name.
	/// </summary>
	protected override string GetObjectName { get { return "GetFeedbackTableViewTestObject"; } }
	protected override string ShowScrollName { get { return "ShowFeedbackScroll"; } }
}
