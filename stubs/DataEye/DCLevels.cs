// Stand-in for the DataEye analytics SDK's DCLevels: level begin, completion and failure, recorded.
public class DCLevels
{
	public static void begin(string levelId)
	{
		DCAgent.Record("DCLevels.begin", levelId);
	}

	public static void complete(string levelId)
	{
		DCAgent.Record("DCLevels.complete", levelId);
	}

	public static void fail(string levelId, string failPoint)
	{
		DCAgent.Record("DCLevels.fail", levelId, failPoint);
	}
}
