/// <summary>
/// 充值记录列表，属于 PlayerAssetScene
/// </summary>
public class PayRecordTableViewTest : TableView<PlayerAssetScene>
{
	/// <summary>
	/// These are kept as plain strings, so a renamed target is not caught at compile time.
	/// </summary>
	protected override string GetObjectName { get { return "GetPayRecordTableViewTestObject"; } }
	protected override string ShowScrollName { get { return "ShowPayRecordScroll"; } }
}
