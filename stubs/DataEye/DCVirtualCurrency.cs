// Stand-in for the DataEye analytics SDK's DCVirtualCurrency: payments, recorded.
public class DCVirtualCurrency
{
	public static void paymentSuccess(string orderId, int currencyAmount, string currencyType, string paymentType)
	{
		DCAgent.Record("DCVirtualCurrency.paymentSuccess", orderId, currencyAmount, currencyType, paymentType);
	}
}
