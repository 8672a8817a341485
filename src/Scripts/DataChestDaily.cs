#region 宝箱表 ---------------------------------------------------------
/// <summary>
/// 每日宝箱
/// </summary>
public class DataChestDaily : DataChestBase
{
};
#endregion ------------------------------------------------------------
