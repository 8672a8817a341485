/// <summary>
/// 好友列表，属于 FriendList
/// </summary>
public class FredListTableViewTest : TableView<FriendList>
{
    /// <summary>
    /// Like the application list, this only supplies fixed name strings to TableView.
    /// </summary>
    protected override string GetObjectName { get { return "GetFredListTbVTestObject"; } }
    protected override string ShowScrollName { get { return "ShowFredListScroll"; } }
}
