#region 宝箱表 ---------------------------------------------------------
/// <summary>
/// 免费宝箱
/// </summary>
public class DataChestFree : DataChestBase
{
};
#endregion ------------------------------------------------------------
