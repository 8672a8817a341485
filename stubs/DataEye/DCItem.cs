// Stand-in for the DataEye analytics SDK's DCItem: item purchases and uses, recorded.
public class DCItem
{
	public static void buy(string itemId, string itemType, int itemCount, long virtualCurrency, string currencyType, string reason)
	{
		DCAgent.Record("DCItem.buy", itemId, itemType, itemCount, virtualCurrency, currencyType, reason);
	}

	public static void consume(string itemId, string itemType, int itemCount, string reason)
	{
		DCAgent.Record("DCItem.consume", itemId, itemType, itemCount, reason);
	}
}
