// Stand-in for the DataEye analytics SDK's DCEvent: custom events, recorded.
public class DCEvent
{
	public static void onEvent(string eventId)
	{
		DCAgent.Record("DCEvent.onEvent", eventId);
	}

	public static void onEvent(string eventId, string label)
	{
		DCAgent.Record("DCEvent.onEvent", eventId, label);
	}
}
