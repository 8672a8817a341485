/*
 * Carries the arguments of one game-object load request: a name, a search name, a callback and an
 * opaque parameter. LoadInfoWithBundle pairs such a request with an AssetBundle.
 */
using System;
using UnityEngine;public class LoadInfo 
{
	private string cubeName;
	private VersionManager.OnGameObj func;
	/// <summary>
	/// Opaque to this class; it is stored and returned unchanged.
	/// </summary>
	private object param;
	private string findName;
	public string FindName
{
	get{ return findName;}
	set{findName = value;}
}
	public object Param
	{
		get
		{
			return param;
		}set
		{
			param = value;
		}
	}
	public string CubeName {
		get {
			return cubeName;
		}
		set {
			cubeName = value;
		}
	}
	public VersionManager.OnGameObj Func {
		get {
			return func;
		}
		set {
			func = value;
		}
	}
}
public class LoadInfoWithBundle
{
	private LoadInfo mLoadInfo;
	private AssetBundle mAssetBundle;
public LoadInfo MLoadInfo
{
	get
	{
		return mLoadInfo;
	}
	set
	{
		mLoadInfo = value ;
	}
}
	public AssetBundle MAssetBundle
{
	get
	{
		return mAssetBundle;
	}
	set
	{
		mAssetBundle = value ;
	}
}
}
