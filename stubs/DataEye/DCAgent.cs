// Stand-in for the DataEye analytics SDK's DCAgent: records the calls of the DataEye stand-ins and sends nothing.
using System.Collections.Generic;

public class DCAgent
{
	static DCAgent mInstance;

	// every DataEye call made, in order, e.g. "DCEvent.onEvent(点设置)"
	public static List<string> calls = new List<string>();

	public static DCAgent getInstance()
	{
		if (mInstance == null) mInstance = new DCAgent();
		return mInstance;
	}

	public void initWithAppIdAndChannelId(string appId, string channelId)
	{
		Record("DCAgent.initWithAppIdAndChannelId", appId, channelId);
	}

	public static void onKillProcessOrExit()
	{
		Record("DCAgent.onKillProcessOrExit");
	}

	internal static void Record(string call, params object[] args)
	{
		calls.Add(call + "(" + string.Join(",", args) + ")");
	}
}
