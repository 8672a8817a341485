/*
 * Pairs an asset-name callback with the AssetBundle it works on, exposed through plain get/set
 * properties.
 */
using System;
using UnityEngine;
public class LoadAllInfo 
{
	private VersionManager.OnGameObjByAssetName func;
	private AssetBundle mBundle;
	public VersionManager.OnGameObjByAssetName Func
	{
		get
		{
			return func;
		} set
		{
			func = value;
		}
	}
	public AssetBundle MBundle
	{
		get
		{
			return mBundle;
		} set
		{
			mBundle = value;
		}
	}
}
