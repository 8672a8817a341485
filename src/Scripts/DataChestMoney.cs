#region 宝箱表 ---------------------------------------------------------
/// <summary>
/// 钻石抽奖（转盘8格）
/// </summary>
public class DataChestMoney : DataChestBase
{
};
#endregion ------------------------------------------------------------
