/*
 * Collects the parsed objects of one map region, which Add sorts into land, scene, path and other
 * lists, and turns them into a pooled GameObject tree. CreateLink runs after all objects are
 * added; it records links between the other objects and sorts the lists. CreateRegion builds a
 * root named mName with obstacle, scene and path children. The prefab overload also adds a wlpool
 * child and can build the scene layer as static.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class RegionData  
{	
	/// <summary>
	/// These names become the child object names under each region root.
	/// </summary>
	public const string OBSTACLE_LAYER_NAME = "obstacle";
	public const string SCENE_LAYER_NAME = "scene";
	public const string PATH_LAYER_NAME = "path";
	public const string WLPOOL_LAYER_NAME = "wlpool";
	
	
	public string mName;
	public RegionObj mPathPoint;
	
	public bool mHasStartPoint;
	public bool mHasStartCamera;
	public Vector3 mStartRolePosition;
	public Quaternion mStartRoleRotation;
	public float mStartPercent;
	public Vector3 mStartCameraPosition;
	public Quaternion mStartCameraRotation;
	
	public List<RegionObj> mObjs = new List<RegionObj>();
	public List<RegionObj> mSceneObjs = new List<RegionObj>();
	public List<RegionObj> mLandObjs = new List<RegionObj>();
	
	public void Add(RegionObj o)
	{
		// Only one path point is kept, because a later PATHPOINT replaces the earlier one.
		if (o.type == CommonType.RegionType.LANDFORM)
		{
			mLandObjs.Add(o);		
		}
		else if (o.type == CommonType.RegionType.PATHPOINT)
		{
			mPathPoint = o;
		}
		else if (o.type == CommonType.RegionType.SCENEOBJ)
		{
			mSceneObjs.Add(o);	
		}
		else
		{
			mObjs.Add(o);
		}
	}

	public void CreateLink()
	{
		// For each other-object, every match that LinkIdx finds in the scan over all objects fills
		// the next slot of links. So k advances once per match as well as once per loop step.
		for (int i = 0 ; i < mObjs.Count ; ++i)
		{
			wlPathMovObj[] pm = mObjs[i].GetMovObjs();
			if (pm != null)
			{
				for (int k = 0 ; k < pm.Length ; ++k)
				{
					for (int j = 0 ;j < mObjs.Count; ++j)
					{
						int idx = mObjs[j].LinkIdx(pm);
						if (idx == -1)
						{
							continue;
						}
						mObjs[i].links[k] = idx;
						k++;
					}
				}
			}
			// Clear runs for every object, whether or not it had moving objects.
			mObjs[i].Clear();
		}
		
		// Sorting happens after the links are stored, so it reorders the lists without changing
		// the stored link values. RegionObj must be comparable, or Sort throws.
		mObjs.Sort();
		mSceneObjs.Sort();
	}
	
	#region 生成对像
	// 取得游戏对像
	public GameObject CreateRegion()
	{
		GameObject go = wlPool.Spawn("map", "region_proto");
		go.name = mName;
		go.transform.position = Vector3.zero;
		go.transform.rotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		
		GameObject obs = wlPool.Spawn("map", "empty_obj");
		// The root and each layer are set to the origin with identity rotation and unit scale
		// before parenting, so their world and local poses agree.
		obs.transform.position = Vector3.zero;
		obs.transform.rotation = Quaternion.identity;
		obs.transform.localScale = Vector3.one;
		obs.name = RegionData.OBSTACLE_LAYER_NAME;
		obs.transform.parent = go.transform;
		
		GameObject scene = wlPool.Spawn("map", "empty_obj");
		scene.transform.position = Vector3.zero;
		scene.transform.rotation = Quaternion.identity;
		scene.transform.localScale = Vector3.one;
		scene.name = RegionData.SCENE_LAYER_NAME;
		scene.transform.parent = go.transform;	
		
		// Needs a PATHPOINT added first, because mPathPoint.Create is called without a null check.
		GameObject pathGo = mPathPoint.Create(null);
		pathGo.name = PATH_LAYER_NAME;
		pathGo.transform.parent = go.transform;

		GameObject landobj = null;
		
		for (int j = 0 ; j < mLandObjs.Count; ++j)
		{
			landobj = mLandObjs[j].Create(null);
			landobj.transform.parent = scene.transform; 	
		}

		return go;
	}
		
	// 走你啦引擎优化方式-取得游戏对像
	public GameObject CreateRegion(List<GameObject> prefabs)
	{
		GameObject go = wlPool.Spawn("map", "region_proto");
		go.name = mName;
		go.transform.position = Vector3.zero;
		go.transform.rotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		
		
		GameObject obs = wlPool.Spawn("map", "empty_obj");
		obs.transform.position = Vector3.zero;
		obs.transform.rotation = Quaternion.identity;
		obs.transform.localScale = Vector3.one;
		obs.name = RegionData.OBSTACLE_LAYER_NAME;
		obs.transform.parent = go.transform;
		
		GameObject wlpool = wlPool.Spawn("map", "empty_obj");
		wlpool.transform.position = Vector3.zero;
		wlpool.transform.rotation = Quaternion.identity;
		wlpool.transform.localScale = Vector3.one;
		wlpool.name = RegionData.WLPOOL_LAYER_NAME;
		wlpool.transform.parent = go.transform;
			
		GameObject scene = null; 
		
		// Static mode builds the scene layer as a new GameObject instead of a pooled one, creates
		// the scene objects under it and marks the whole layer static. Otherwise mSceneObjs are
		// not instantiated here.
		if (RegionManager.Instance.USE_STATIC_SCENE==false)
		{
			scene = wlPool.Spawn("map", "empty_obj");
		}
		else
			scene = new GameObject();
		
		
		scene.transform.position = Vector3.zero;
		scene.transform.rotation = Quaternion.identity;
		scene.transform.localScale = Vector3.one;
		scene.name = RegionData.SCENE_LAYER_NAME;
		scene.transform.parent = go.transform;	
		
		GameObject pathGo = mPathPoint.Create(null);
		pathGo.name = PATH_LAYER_NAME;
		pathGo.transform.parent = go.transform;
		
		GameObject  RealResources;
		for (int j = 0 ; j < mLandObjs.Count; ++j)
		{ 
			RealResources = mLandObjs[j].Create(prefabs);
			RealResources.transform.parent = scene.transform; 	
		}
		
		if (RegionManager.Instance.USE_STATIC_SCENE)
		{
			for (int j = 0 ; j < mSceneObjs.Count; ++j)
			{
				RealResources = mSceneObjs[j].CreateSceneObj();	
				RealResources.transform.parent = scene.transform; 	
			}
			wlUtil.SetStatic(scene,true);
		}
		
		return go;	
	}
	#endregion
}
