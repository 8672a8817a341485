/*
 * Gives the current UTC time as fractional seconds since the Unix epoch.
 */
using System;

/// <summary>
/// 当前时间: 1970-01-01(UTC)起的秒数
/// </summary>
public static class SystemTime
{
	public static double time
	{
		get
		{
			return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}
	}
}
