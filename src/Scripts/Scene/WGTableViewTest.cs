/// <summary>
/// 排名列表，属于 DataRankScene
/// </summary>
public class WGTableViewTest : TableView<DataRankScene>
{
    /// <summary>
    /// These are plain string names, and the compiler does not check them against anything.
    /// </summary>
    protected override string GetObjectName { get { return "GetWGTableViewTestObject"; } }
    protected override string ShowScrollName { get { return "ShowRankScroll"; } }
}
