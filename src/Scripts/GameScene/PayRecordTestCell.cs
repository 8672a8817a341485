/// <summary>
/// 充值记录的一行：金额，时间，内购类型
/// </summary>
public class PayRecordTestCell : TableViewCell
{
	/// <summary>
	/// strs needs at least three entries: price, time, type. Fewer throws.
	/// </summary>
	public void Init(string[] strs)
	{
		SetText("price", strs[0]);
		SetText("time", strs[1]);
		SetText("type", strs[2]);
	}
}
