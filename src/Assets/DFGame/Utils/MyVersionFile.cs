/*
 * Records a current version number plus the name, version, path and state code of a temporary
 * file. The state code is a plain int with no range check. Pack is a virtual hook that writes
 * nothing here, so any serialization comes from subclasses.
 */
using System;using System.IO;public class MyVersionFile
{
	private int curVersion;
	private string tempfilename;
	private int tempfileVersion;
	private string tempfilePath;
	/// <summary>
	/// 0表示无 1表示已下载 2表示已生成
	/// </summary>
	private int tempfileState;
	

	public virtual void Pack(BinaryWriter bw) {}
	public int CurVersion
	{
		get
		{
			return curVersion;
		}
		set
		{
			curVersion = value;
		}
	}
	/// <summary>
	/// 参数中是不包含zip后缀的
	/// </summary>
	public string Tempfilename
	{
		get
		{
			return tempfilename;
		}
		set
		{
			tempfilename = value;
		}
	}
	public int TempfileVersion
	{
		get
		{
			return tempfileVersion;
		}
		set
		{
			tempfileVersion = value;
		}
	}
	/// <summary>
	/// 参数中是不包含zip后缀的
	/// </summary>
	public string TempfilePath
	{
		get
		{
			return tempfilePath;
		}
		set
		{
			tempfilePath = value;
		}
	}
	public int TempfileState
	{
		get
		{
			return tempfileState;
		}
		set
		{
			tempfileState = value;
		}
	}
}
