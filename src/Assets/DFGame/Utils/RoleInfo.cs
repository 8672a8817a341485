/*
 * RoleInfo holds a role's id, idle and sound strings; VersionFile holds a version number and path
 * and can serialize them.
 */
using System;
using System.IO;
using UnityEngine;public class RoleInfo
{
	private string id;
	private string idle;
	private string sound;
	public string Sound
	{
		get
		{
			return sound;
		}
		set
		{
			sound=value;
		}
	}
	public string Id
	{
		get
		{
			return id;
		}
		set
		{
			id=value;
		}
	}
	public string Idle
	{
		get
		{
			return idle;
		}
		set
		{
			idle=value;
		}
	}
}
public class VersionFile
{
	private int mVersion;
	private string mPath;
	/// <summary>
	/// Writes the version as a 4-byte int, then the path as a length-prefixed string, so a reader
	/// must use that same order.
	/// </summary>
	public virtual void Pack(BinaryWriter bw) {

		bw.Write(Version);
		bw.Write(mPath);



	}
	public virtual void UnPack(BinaryReader br)
	{



	}
	public int Version {
		get {
			return mVersion;
		}
		set {
			mVersion = value;
		}
	}
	public string MPath {
		get {
			return mPath;
		}
		set {
			mPath = value;
		}
	}
}
