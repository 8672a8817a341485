/// <summary>
/// 好友申请列表，属于 FredApplication
/// </summary>
public class FredAppTableViewTest : TableView<FredApplication>
{
    /// <summary>
    /// Both properties only return fixed name strings to the TableView base.
    /// </summary>
    protected override string GetObjectName { get { return "GetFredAppTbVTestObject"; } }
    protected override string ShowScrollName { get { return "ShowFredAppScroll"; } }
}
