/*
 * Keeps a sliding window of three path regions that the player runs along. Slot 0 is the region
 * just left, slot 1 is the current one and slot 2 is the next. When the player passes the end of
 * slot 1, a new region is generated, the window shifts and the oldest region is released. Regions
 * come from inspector prototypes, from per-map MapManager data loaded through VersionManager, or
 * from the dungeon tables in DataManager, and boss or mini-game regions can be swapped into the
 * last slot. Path queries turn a distance measured from the start of slot 1 into a region and a
 * 0–1 percent, and obstacles and scenery are shown only inside windows around the player. Map
 * loading runs AsyncCreateStage, then _CreateStage, setMap, AddMapPrefabs and OnLoadMap, which
 * builds the regions and calls the caller's callback once both asset bundles have finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class RegionManager : MonoBehaviour
{
	/// <summary>
	/// Polled in FixedUpdate: finished entries are removed, and successful ones are recorded
	/// through DownloadedMap.
	/// </summary>
	private List<wlDownload> mDownloading= new List<wlDownload>();

	/// <summary>
	/// 没有下载数据时第一次使用的地图=map1.wl+map2.wl
	/// </summary>
	public static string[] INIT_MAPS = {"map1.wl","0","map2.wl"	,"0"};
	/// <summary>
	/// Much of the code hard-codes index 1 as the current region and 2 as the next. Loops running
	/// from MAX_REGIONS-1 to MAX_REGIONS therefore touch only the last slot.
	/// </summary>
	public const int MAX_REGIONS=3;
	/// <summary>
	/// Obstacles are shown from mObstacleBackDistance behind the player to mObstacleShowDistance
	/// ahead, in path length units. Start lowers these and the scene distances to 10 and 100 on low
	/// quality.
	/// </summary>
	private float mObstacleShowDistance=200;
	private float mObstacleBackDistance=20;
	public float mSceneShowDistance=250;
	public float mSceneBackDistance=100;
	/// <summary>
	/// Picks a random prototype instead of cycling through them in order with mSequenceId. It
	/// applies only when mRegionProtos is non-empty.
	/// </summary>
	public bool mNeedRandom;
	
	private Region mNextRegion;
	private Region mCurRegion;	
	private Region mPrevRegion;
	/// <summary>
	/// Indexed 0 = previous region, 1 = current region, 2 = next region. Any slot may be null while
	/// the window is being rebuilt.
	/// </summary>
	private Region[] mRegions;
	/// <summary>
	/// When non-empty, GenNewRegion takes regions only from these and from mMiniRegion, and Awake
	/// switches off USE_REGION_DATA.
	/// </summary>
	public GameObject[] mRegionProtos;
	public bool UseStage;
	private int mStageId;
	public GameObject REGION_PROTO;

	public GameObject[] mMiniRegion;
	public bool USE_STATIC_SCENE;
	public bool ImmediatelyShowBoss=false;
	public float BOSS_REGION_IM_PERCENT=0.5f;
	
	
	
	#region auto region
	public int mCurMapId=1;
	/// <summary>
	/// Position in the current ordered region list. It is reset to 0 whenever a map or stage is
	/// (re)created.
	/// </summary>
	private int mSequenceId;
	/// <summary>
	/// While true, the next endless-mode region is the map's start dungeon. GenNewRegion clears it
	/// once that region has been produced.
	/// </summary>
	private bool mIsFirst=true;
	/// <summary>
	/// Number of asset bundles still loading for the current map. AddMapPrefabs sets it to 2 and
	/// OnLoadMap counts it down.
	/// </summary>
	private int MapMark;
	private EventDelegate.Callback mapFunc;
	public wlPoolMgr MapObjPool;
	private float mTranparentDistance;
	static RegionManager mInstance=null;
	/// <summary>
	/// Finds an existing component first. Otherwise it adds one to the "GameManager" object,
	/// creating that object if needed, and the host is kept across scene loads either way.
	/// </summary>
	public static RegionManager Instance
	{
		get
		{
			if (mInstance==null)
			{
				mInstance=FindObjectOfType(typeof(RegionManager)) as RegionManager;
				if (mInstance==null)
				{
					Debug.Log("not found");
					GameObject obj=GameObject.Find("GameManager");
					if (obj==null)
					{
						obj=new GameObject("GameManager");
					}
					
					mInstance = obj.AddComponent(typeof(RegionManager)) as RegionManager;
					
				}
				DontDestroyOnLoad(mInstance.gameObject);
			}
			return mInstance;
		}
	}
	#endregion
	
	/// <summary>
	/// Returns the previous value so a caller can restore it later. SetSceneBackDistance below
	/// works the same way.
	/// </summary>
	public float SetSceneShowDistance(float v)
	{
		float ret=mSceneShowDistance;
		mSceneShowDistance=v;
		return ret;
	}
	public float SetSceneBackDistance(float v)
	{
		float ret=mSceneBackDistance;
		mSceneBackDistance=v;
		return ret;
	}
	void FixedUpdate()
	{
		// Runs backwards so that RemoveAt does not shift entries that have not been visited yet.
		for(int i=mDownloading.Count-1;i>=0;i--)
		{
			if(mDownloading[i].loaded){
				wlLog.Debug("down update " + mDownloading[i].loaded+" "+mDownloading[i].isSucess);
				if(mDownloading[i].isSucess)
				{
					
					DownloadedMap(mDownloading[i].mapname,mDownloading[i].ver);
				}
				mDownloading.RemoveAt(i);
			}
		}
		
	}
	
	/// <summary>
	/// The collections and the pool are created here, so region generation must not run before
	/// Awake.
	/// </summary>
	void Awake()
	{
		mMaps=new Dictionary<int, MapManager>();
		mRegions=new Region[MAX_REGIONS];
		mToDelete=new BetterList<GameObject>();
		mToDeleteSub=new BetterList<GameObject>();
        MapObjPool=gameObject.AddComponent<wlPoolMgr>();
        if (mRegionProtos.Length>0)
        {
        	USE_REGION_DATA=false;
        }

	}
	void Start()
	{
		mIsFirst=true;
		mSequenceId=0;
		mIsShowObstacle=true;
		mNeedToBattle=false;
		// Reports map loading as finished to GameManager.
		GameManager.Instance.OnProgress(GameManager.LOADING_TYPE.MAP,1f);
		GameManager.Instance.mapLoaded=true;
		if(GameManager.Instance.IsLowQuality)
		{
			mObstacleBackDistance=10;
			mObstacleShowDistance=100;
			mSceneBackDistance=10;
			mSceneShowDistance=100;
		}
	}
	public void Show()
	{
	}
	/// <summary>
	/// The "downloading" preference holds comma-separated name,version pairs. For example,
	/// "a,1,b,2" with name b and version 3 becomes "a,1,b,3". When the preference is empty it is
	/// set to the single pair. When it is non-empty and the name is missing, the list is written
	/// back unchanged.
	/// </summary>
	public void UpdateDownFiles(string name,int ver)
	{
		string files=PlayerPrefs.GetString("downloading");
		string[] tt=null;
		if(files!=string.Empty)
		{
			tt=files.Split(',');
			for(int i=0;i<tt.Length;i+=2)
			{
				if(tt[i].CompareTo(name)==0)
				{
					tt[i+1]=ver.ToString();
					break;
				}
			}
		}else{
			tt=new string[2];
			tt[0]=name;
			tt[1]=ver.ToString();
		}
		PlayerPrefs.SetString("downloading",string.Join(",",tt));
	}
	/// <summary>
	/// Removes the file's pair from "downloading" by rebuilding the string without it, then sets or
	/// appends its version in "maps". For example, with "maps" empty and map3.wl at version 2, the
	/// result is "map1.wl,0,map2.wl,0,map3.wl,2".
	/// </summary>
	public void DownloadedMap(string filename,int ver)
	{
		wlLog.Debug("down complete " + filename);
		string files=PlayerPrefs.GetString("downloading");
		string[] tt=null;
		if(files!=string.Empty)
		{
			// Puts a comma before every pair except the first one kept, so the rebuilt string has
			// no leading comma.
			bool first=true;
			tt=files.Split(',');
			string jm=string.Empty;
			for(int i=0;i<tt.Length;i+=2)
			{
				if(tt[i].CompareTo(filename)==0)
				{
					continue;
				}
				if(!first)
				{
					jm+=',';
				}else
					first=false;
				
				jm+= tt[i]+ ',' + tt[i+1];
				
			}
			PlayerPrefs.SetString("downloading",jm);
		}
		files=PlayerPrefs.GetString("maps");
		string[] files1;
		if(files!=string.Empty)
			files1=files.Split(',');
		else
			files1=INIT_MAPS;
		bool isnewmap=true;
		for(int i=0;i<files1.Length;i+=2)
		{
			if(files1[i].CompareTo(filename)==0)
			{
				
				files1[i+1]=ver.ToString();
				isnewmap=false;
				break;
			}	
		}
		string newfiles=string.Join(",",files1);
		// Files not already in the list are appended as a new pair at the end.
		if(isnewmap)
		{
			newfiles+= ","+filename + "," + ver.ToString();
		}
		
		
		PlayerPrefs.SetString("maps",newfiles);
	}
	public bool isPrepareBattle
	{
		get{
			return mNeedToBattle;
		}
	}
	
	/// <summary>
	/// Tries the current region first, then the other non-null slots, and stops at the first region
	/// that reports it removed the object.
	/// </summary>
	public void RemoveObstacle(GameObject o)
	{
		if(! mRegions[1].RemoveObstacle(o))
		{		
			for(int i=0;i<MAX_REGIONS;i++)
			{
				if(i==1 || mRegions[i]==null)
					continue;
				if(mRegions[i].RemoveObstacle(o))
				{
					break;
				}
			}
		}
	}
	
	public void Init()
	{

	}
	/// <summary>
	/// A synchronous version of AsyncCreateStage. The regions are built inactive and become visible
	/// only when StartRun activates them.
	/// </summary>
	public void CreateStage(int stageId)
	{
		mStageId=stageId;
		int maptype = StageManager.Instance.GetMapType();
		mCurMapId=DataManager.Instance.gameLevel.Get(mStageId.ToString()).map_type[maptype];
		mSequenceId=0;
		CreateRegions();
		for(int i=0;i<MAX_REGIONS;i++)
		{
			if(mRegions[i]!=null)
				mRegions[i].gameObject.SetActive(false);
		}
	}
	
	public void ClearStage()
	{
	}
	
	public float GetTransparentDistance()
	{
		return mTranparentDistance;
	}
	
	public void StartRun()
	{
		for(int i=0;i<MAX_REGIONS;i++)
		{
			if(mRegions[i]!=null)
				mRegions[i].gameObject.SetActive(true);
		}
		// The player starts at the region's start percent of slot 1's length. For example, a
		// length of 400 and a percent of 0.5 give 200, so on normal quality obstacles are shown
		// from 180 to 400.
		float distance = mRegions[1].GetPathPoint().GetLength()*GetStartPercent();
		float remain=mRegions[1].ShowObstacle(distance-mObstacleBackDistance,distance+mObstacleShowDistance,true);
		// A positive return is treated as the part of the window past the end of slot 1, and it is
		// shown from the start of slot 2.
		if(remain>0)
		{
			mRegions[2].ShowObstacle(0,remain,false);
		}
		
		remain=mRegions[1].ShowScene(distance-mSceneBackDistance,distance+mSceneShowDistance);
		if (remain>0)
		{
			mRegions[2].ShowScene(0,remain);
		}
	}
	public int GetBossId()
	{
		// Inside a stage the boss comes from StageManager. Otherwise it comes from the current
		// map's table row.
		if(StageManager.Instance.GetState()==StageManager.EN_STAGE_TYPE.IN_STAGE){

			return StageManager.Instance.GetBossType();
		}
		
		return DataManager.Instance.mapInfo.Get(mCurMapId.ToString()).boss;
	}
	
	/// <summary>
	/// Remembered so that regions generated later start with the same obstacle visibility.
	/// </summary>
	public bool mIsShowObstacle;
	public void ShowObstacle()
	{
		mIsShowObstacle=true;
		for(int i=0;i<MAX_REGIONS;i++)
		{
			if(mRegions[i]!=null && mRegions[i].gameObject!=null)
				mRegions[i].ShowObstacle();
		}
	}
	public void HideObstacle()
	{
		mIsShowObstacle=false;
		for(int i=0;i<MAX_REGIONS;i++)
		{
			if(mRegions[i]!=null && mRegions[i].gameObject!=null)
				mRegions[i].HideObstacle();
		}
	}
	
	public List<GameObject> mPrefabs;
	private BetterList<GameObject> mToDelete;
	private BetterList<GameObject> mToDeleteSub;
	
	/// <summary>
	/// With USE_REGION_DATA, the region's objects are handed back to pools instead of being
	/// destroyed. Children of "obstacle" children (and of "scene" children when the scene is not
	/// static) are despawned into MapObjPool, and children of "wlpool" children go to wlPool. Each
	/// direct child is then destroyed (static scene), despawned (path) or given to wlPool, and
	/// finally the root itself is given to wlPool. Without USE_REGION_DATA the root is destroyed
	/// outright.
	/// </summary>
	public void DestroyRegion(Region r)
	{
		GameObject toDestroy=r.gameObject;
        if (USE_REGION_DATA)
        {
        	
        mToDelete.Clear();
        foreach(Transform t in toDestroy.transform)
        {
        	// && binds tighter than ||, so this reads as: obstacle, or (non-static scene and
        	// scene).
        	if(t.name.Contains("obstacle") || (!USE_STATIC_SCENE) && t.name.Contains("scene"))
        	{
        		// Children are collected first and released in a second pass, so nothing is
        		// released while the same transform is being enumerated.
        		mToDeleteSub.Clear();
        		foreach(Transform child in t.transform)
        		{
        			mToDeleteSub.Add(child.gameObject);
        		}
        		for(int i=0;i<mToDeleteSub.size;i++)
        		{
	        		MapObjPool.Despawn(mToDeleteSub[i]);
	        	}
        		mToDeleteSub.Clear();
        	}
        	if(t.name.Contains("wlpool"))
        		
        	{
        		mToDeleteSub.Clear();
        		foreach(Transform child in t.transform)
        		{
        			mToDeleteSub.Add(child.gameObject);
        		}
        		for(int i=0;i<mToDeleteSub.size;i++)
        		{
        				wlPool.Destroy(mToDeleteSub[i]);
        		}
        		mToDeleteSub.Clear();
        		
        	}
        	
        	mToDelete.Add(t.gameObject);
		}
        
        for(int i=0;i<mToDelete.size;i++)
        {
        	if( USE_STATIC_SCENE && mToDelete[i].name.Contains("scene")){
        		Destroy(mToDelete[i]);
        	}else if (mToDelete[i].name.Contains("path")){
        		MapObjPool.Despawn(mToDelete[i]);
        	}else{
        	wlPool.Destroy(mToDelete[i]);}
        }
		
		mToDelete.Clear();
        r.Clear();
        
		wlPool.Destroy(toDestroy);
        }else{
        
        Destroy(toDestroy);
        }
	}
	
	/// <summary>
	/// Returns to map 1 with no regions and no loaded map data. The next stage creation therefore
	/// has to load the map again.
	/// </summary>
	public void ReStart()
	{
		for(int i=0;i<MAX_REGIONS;i++)
		{
			if(mRegions[i]!=null && mRegions[i].gameObject!=null)
			{
				DestroyRegion(mRegions[i]);
			}
			mRegions[i]=null;
		}
		Player.Instance.mInBattle=false;
		mNeedToBattle=false;
		mIsShowObstacle=true;
		mIsFirst=true;
		mCurMapId=1;
		mSequenceId=0;
		ClearMapData();
	}
	/// <summary>
	/// Empties the loaded MapManager table, the material effect list and every pooled map object.
	/// </summary>
	public void ClearMapData()
	{
        mMaps.Clear();
        GameManager.Instance.mMatEffect.Clear();
        MapObjPool.DestroyAll();
	}
	/// <summary>
	/// This getter and the start getters below return zero or identity when there is no current
	/// region.
	/// </summary>
	public float GetStartPercent()
	{
		if(mRegions[1]==null)
			return 0;
		
		return mRegions[1].GetStartPercent();
	}
	public float GetStartDistance()
	{
		if(mRegions[1]==null)
			return 0;
		
		return mRegions[1].GetPathPoint().GetLength()* GetStartPercent();
	}
	public Vector3 GetStartPoint()
	{
		if(mRegions[1]==null)
			return Vector3.zero;
		
		return mRegions[1].GetStartPoint();
	}

	public Quaternion GetStartGameRotation()
	{
		if(mRegions[1]==null)
			return Quaternion.identity;
		
		return mRegions[1].GetStartGameRotation();
	}

	public Quaternion GetStartRotation()
	{
		if(mRegions[1]==null)
			return Quaternion.identity;
		
		return mRegions[1].GetStartRotation();
	}
	
	public bool HasStartCamera()
	{
		if(mRegions[1]==null)
			return false;
		
		return mRegions[1].HasStartCamera();
		
	}
	public Vector3 GetStartCameraPosition()
	{
		if(mRegions[1]==null)
			return Vector3.zero;
		
		return mRegions[1].GetStartCameraPosition();
	}
	public Quaternion GetStartCameraRotation()
	{
		if(mRegions[1]==null)
			return Quaternion.identity;
		
		return mRegions[1].GetStartCameraRotation();
	}
	
	/// <summary>
	/// Weighted random choice. For weights 1 and 3 the total is 4 and the cumulative shares are
	/// 0.25 and 1.0, so r = 0.6 picks the second id. The final return covers r not falling below
	/// any cumulative share.
	/// </summary>
	string GetRandomRegionId(DataMapGroup.SubGroup subgroup)
	{
		float total=0;
		for(int i=0;i<subgroup.dungeonId.Length;i++)
		{
			if(DataManager.Instance.dungeons.Get(subgroup.dungeonId[i])==null)
			{
				// Logs the missing id before the next line reads its weight.
				Debug.Log(subgroup.dungeonId[i]);
			}
			
			total+=DataManager.Instance.dungeons.Get(subgroup.dungeonId[i]).weight;
		}
		
		float r=Random.value;
		
		float sub=0;
		for(int i=0;i<subgroup.dungeonId.Length;i++)
		{
			sub +=DataManager.Instance.dungeons.Get(subgroup.dungeonId[i]).weight/total;
			if(r<sub)
			{
				return subgroup.dungeonId[i];
			}
		}
		
		return subgroup.dungeonId[0];
	}


    /// <summary>
    /// Loaded map data keyed by map id. Entries are added by setMap and setLoadMap.
    /// </summary>
    public Dictionary<int, MapManager> mMaps;
    /// <summary>
    /// Indexed in parallel with mAutoRegionNames, as is mAutoRegionProtos: a name match at index i
    /// selects entry i.
    /// </summary>
    public List<RegionData> mRegionData;
    public List<FallCubeData> mFallCubeData;
    public List<string> mAutoRegionNames;



    public List<GameObject> mAutoRegionProtos;
	
	/// <summary>
	/// An unknown id also resets mCurMapId to 1 and returns map 1, so map 1 must be loaded for this
	/// fallback.
	/// </summary>
	MapManager GetMapManager(int mapid)
	{
        if (!mMaps.ContainsKey(mapid))
        {
        	mCurMapId=1;
            return mMaps[mCurMapId];
        }

        return mMaps[mapid];
	}
	public int GetMapId()
	{
		return mCurMapId;
	}
	/// <summary>
	/// The id changes only when that map is loaded, or when no map table exists yet.
	/// </summary>
	void SetMapId(int mapid)
	{
        if (mMaps == null || mMaps.ContainsKey(mapid))
        {
        	mCurMapId = mapid;
        	
        }
	}
	/// <summary>
	/// Chooses a source for the next region. With mRegionProtos it picks a mini-game match, or else
	/// a random or sequential prototype. In endless mode (stage 0) it uses MapManager, or, when
	/// auto prototypes exist, the dungeon tables. In stage mode it uses MapManager's boss,
	/// mini-game or stage regions. The result is instantiated unless USE_REGION_DATA is on, in
	/// which case the returned object is used directly. cur stays null unless a RegionData or
	/// MapManager supplies it.
	/// </summary>
	Region GenNewRegion()
	{
        GameObject r = null;
        bool bossRegion=false;
        RegionData cur=null;
        if(mRegionProtos.Length>0)
        {
        	if(GameManager.Instance.IsInMiniGame() && mMiniRegion!=null)
        	{
        	string name=	GameManager.Instance.MiniGame.GetNewRegionName();
        	if(name!=string.Empty)
        	{
        		for(int i=0;i<mMiniRegion.Length;i++)
				{
					if(mMiniRegion[i].name==name)
					{
						r=mMiniRegion[i];
						break;
					}
				}
				
        	}
			
        	}
        	if(r==null)
        	{
	        	if(mNeedRandom){
	        	r= mRegionProtos[Random.Range(0,mRegionProtos.Length)];
	        	}else{
	        	// Cycles through the prototypes: with 3 of them, successive calls use 0, 1, 2, 0
	        	// and so on.
	        	r= mRegionProtos[mSequenceId++%mRegionProtos.Length];
	        	}
        	}
		}else
		if (mStageId==0)
		{
			if(mAutoRegionProtos==null || mAutoRegionProtos.Count==0)
			{
				// A battle that is running or pending makes the next region the boss region.
				if(Player.Instance.IsInBattle() || mNeedToBattle)
				{
            		bossRegion=true;
			        r = GetMapManager(mCurMapId).GetBossRegion(ref cur);
					
				}else{
					if(GameManager.Instance.IsInMiniGame())
					{
						
						string name=	GameManager.Instance.MiniGame.GetNewRegionName();
			        	if(name!=string.Empty)
			        	{
			        		r=GetMapManager(mCurMapId).CreateRegion(name,ref cur);
			        		if(r==null&& mMiniRegion!=null)
			        		{
								for(int i=0;i<mMiniRegion.Length;i++)
								{
									if(mMiniRegion[i].name==name)
									{
										r=mMiniRegion[i];
										break;
									}
								}
			        		}
							
			        	}
						
					}
	
					if(r==null)
						r = GetMapManager(mCurMapId).GetNormalRegion(ref mIsFirst, ref mSequenceId, ref cur);
				}
			}else{
			  if(Player.Instance.IsInBattle() || mNeedToBattle)
              {
              	bossRegion=true;
              	string bossname=DataManager.Instance.mapInfo.GetBossRegion(mCurMapId.ToString());
              	for(int i=0;i<mAutoRegionNames.Count;i++)
              	{
              		if(mAutoRegionNames[i].CompareTo(bossname)==0)
              		{
              			 if(USE_REGION_DATA)
              			 {
                             cur=mRegionData[i];
                             r=mRegionData[i].CreateRegion();
                         }else{
                             r= mAutoRegionProtos[i];
                         }
              			break;
              		}
              	}
                  if(r==null)
                  {
                  	Debug.LogError("not fount:"+bossname);
                  }
                  
              }else
              {
              	// Endless order: the map's start dungeon first, then the fixed sequence chosen by
              	// the player's best score, then weighted random picks from the group matching the
              	// current map score.
              	DataMapStartSequence.SubSequence subseq= DataManager.Instance.mapStartSequence.Get(mCurMapId.ToString(), User.Instance.GetMaxScore());
				string dungeons;
				
				if(mIsFirst)
				{
					mIsFirst=false;
					DataMapInfo.MapInfo info=DataManager.Instance.mapInfo.Get(mCurMapId.ToString());
					dungeons = info.start;
				}else
					if(subseq!=null && mSequenceId< subseq.dungeonId.Length)
					{
			            dungeons=subseq.dungeonId[mSequenceId++];
					} else{
						
						 DataMapGroup.SubGroup subgroup= DataManager.Instance.mapGroup.Get(mCurMapId.ToString(), Player.Instance.mCurMapScore);
						 dungeons= GetRandomRegionId(subgroup);
					}
					
					
					// The dungeon id is mapped to a region name, which is then found by index in
					// mAutoRegionNames.
					string realname=DataManager.Instance.dungeons.Get(dungeons).value;
					for(int i=0;i<mAutoRegionNames.Count;i++)
					{
						if(mAutoRegionNames[i].CompareTo(realname)==0)
						{
                            if(USE_REGION_DATA)
                            {
                                cur=mRegionData[i];
                                r=mRegionData[i].CreateRegion();
                            }else{
                                r= mAutoRegionProtos[i];
                            }
                           
							break;
						}
					}
					
                    if(r==null)
                    {
                    	Debug.LogError("not fount:"+realname);
                    }
            }
			}
        }else
        {
    		int maptype=StageManager.Instance.GetMapType();
    			
        	if (Player.Instance.IsInBattle() || mNeedToBattle)
	        {
	        	bossRegion=true;
	        	string bossname=DataManager.Instance.mapInfo.GetBossRegion(mCurMapId.ToString());
	        	r=GetMapManager(mCurMapId).CreateRegion(bossname,ref cur);
	        	
	        	if(r==null)
        		{
        			Debug.LogError("not fount:"+bossname);
        		}
	        }else 
	        	if(GameManager.Instance.IsInMiniGame()){
	        		string name=	GameManager.Instance.MiniGame.GetNewRegionName();
	        	if(name!=string.Empty)
	        	{
	        		
					r=GetMapManager(mCurMapId).CreateRegion(name,ref cur);
					if(r==null&& mMiniRegion!=null)
	        		{
						for(int i=0;i<mMiniRegion.Length;i++)
						{
							if(mMiniRegion[i].name==name)
							{
								r=mMiniRegion[i];
								break;
							}
						}
	        		}

	        	}
	        }
	        
	        if(r==null)
				r = GetMapManager(mCurMapId).GetStageRegion(mStageId, maptype, ref mSequenceId, ref cur);
        }
        
        GameObject go=null;
        if(USE_REGION_DATA)
        {
        	go=r;
        }else{
	        go = Instantiate(r) as GameObject;
	        
        }
        
        // The chosen object must carry a Region component on its root.
        Region reg = go.GetComponent<Region>();
        reg.Init(cur);

		// Each wlRandomObj placeholder is replaced by the object it returns, or simply removed
		// when it returns null. A placeholder's path mark (distance and percent) is copied onto a
		// new mark on the chosen object, and that new mark takes the placeholder's place in the
		// region's obstacle list, with the object starting inactive.
		if(!USE_REGION_DATA)
		{
	        	wlRandomObj[] randoms=go.GetComponentsInChildren<wlRandomObj>(true);
	
	        	for(int i=0;i<randoms.Length;i++)
	        	{
	        		GameObject rnd=randoms[i].Get();
	        		if(rnd==null)
	        		{
						Destroy(randoms[i].gameObject);
	        			continue;
	        		}
	        		
	        		wlPathMark pm=randoms[i].gameObject.GetComponent<wlPathMark>();
	        		if(pm!=null)
	        		{
	        			 wlPathMark npm= rnd.AddComponent<wlPathMark>();
	        			 npm.fPathDistance=pm.fPathDistance;
	        			 npm.fPercent=pm.fPercent;
	        			
			        	for(int j=0;j<reg.mObstacles.Length;j++)
			        	{
			        		if(reg.mObstacles[j]==pm)
			        		{
			        			rnd.SetActive(false);
			        			reg.mObstacles[j]=npm;
			        			break;
			        		}
			        	}
	        		}
	
	        		Destroy(randoms[i].gameObject);
	        		// The chosen object is reparented to the region root, so it is released
	        		// together with the region.
	        		rnd.transform.parent=go.transform;
		        }
		}
        // Read by the battle methods, which decide from it whether to replace the last slot, and
        // by ForwardObject to start the fight.
        reg.isBossRegion=bossRegion;
        reg.enabled=true;
        if(!mIsShowObstacle)
        {
        	reg.HideObstacle();
        }
        return reg;
	}
	
	void CreateRegions()
	{
		Region pre=mRegions[0];
		// With MAX_REGIONS = 3 this runs only for i = 1. From [A,B,C] it yields [B,C,D] with D
		// connected to C, and A is released. From an empty window it yields [null,X,Y].
		for(int i=1;i<MAX_REGIONS-1;i++)
		{
			if(mRegions[i]==null)
			{
				mRegions[i]=GenNewRegion();
				if(mRegions[i-1]!=null)
					mRegions[i].ConnectTo(mRegions[i-1]);
			}
			else
			{
				mRegions[i-1]=mRegions[i];
			}
			
		}
		if(mRegions[MAX_REGIONS-1]!=null)
			mRegions[1]=mRegions[MAX_REGIONS-1];
		mRegions[MAX_REGIONS-1]=GenNewRegion();
		
		mRegions[MAX_REGIONS-1].ConnectTo(mRegions[1]);
		if(pre!=null)
		{
			DestroyRegion(pre);
		}
		
	}
	void CreateRegionsNotMove()
	{
		// Runs once, for the last slot only. It fills the slot if it is empty and connects it to
		// slot 1, without shifting the window.
		for(int i=MAX_REGIONS-1;i<MAX_REGIONS;i++)
		{
			if(mRegions[i]==null)
			{
				mRegions[i]=GenNewRegion();
			
				if(i>0&&mRegions[i-1]!=null)
					mRegions[i].ConnectTo(mRegions[i-1]);
			}
		}
	}
    
	/// <summary>
	/// Replaces the upcoming region so that the next generated one can come from the mini-game.
	/// Slot 2 must be non-null here.
	/// </summary>
	public void StartMiniRegion()
	{
		for(int i=MAX_REGIONS-1;i<MAX_REGIONS;i++)
		{
			DestroyRegion(mRegions[i]);
			mRegions[i]=null;
		}
		
		CreateRegionsNotMove();
	}
	public Vector3 GetPosition(float percent)
	{
		return mRegions[1].GetPosition(percent);
	}
	public Quaternion GetRotation(float percent)
	{
		return mRegions[1].GetRotation(percent);
	}
	
	public Region GetRegion(int idx)
	{
		return mRegions[idx];
	}
	
	/// <summary>
	/// The distance is measured from the start of slot 1, and negative values fall into slot 0.
	/// With slot 0 of length 300, -60 gives percent 0.8. With slots 1 and 2 of lengths 400 and 300,
	/// 500 gives slot 2 at 100/300. Distances past slot 2 are clamped to its end with percent 1.
	/// The method returns null when a negative distance has no previous region.
	/// </summary>
	public Region GetRegionByOffset(float distance,out float percent)
	{
		int cur=0;
		percent=0;
		if(distance < 0)
		{
			if(mRegions[cur]==null)
			{
				return null;
			}
			
			percent=1+ distance/mRegions[cur].GetPathPoint().GetLength();
		}else{
			cur=1;
			percent= distance/mRegions[cur].GetPathPoint().GetLength();

			while(percent > 1)
			{
				distance-=mRegions[cur].GetPathPoint().GetLength();
				cur++;
				if(cur>= MAX_REGIONS)
				{
					cur=MAX_REGIONS-1;
					percent=1;
					break;
				}
				percent= distance/mRegions[cur].GetPathPoint().GetLength();
			}
		}
		
		return mRegions[cur];
	}
    /// <summary>
    /// The same as the overload below, with the percent and distance outputs discarded.
    /// </summary>
    public float GetPositionRotation(Region r, float subdistance, ref Vector3 position, ref Quaternion rotation, ref Vector3 updir)
    {
		float d=0;
		float k=0;
    	return GetPositionRotation(r,subdistance,ref position,ref rotation,ref updir,ref d,ref k);
    }

	/// <summary>
	/// Positive offsets are measured forward from the start of r. Negative offsets are measured
	/// backward from the start of r, through the preceding slots. The return value is the distance
	/// inside the region that was reached. For example, with r of length 200 in slot 1, slot 2 of
	/// length 300 and an offset of 250, the point lands 50 into slot 2, fpercent is 1 and fdistance
	/// is 200. The method returns 0 and leaves the outputs untouched when r is not in the window or
	/// the offset runs past the loaded regions.
	/// </summary>
	public float GetPositionRotation(Region r, float subdistance, ref Vector3 position, ref Quaternion rotation, ref Vector3 updir,ref float fpercent,ref float fdistance)
	{
		float distance = 0;
		
		int cur=-1;
		float c=0;
        for (int i = 0; i < MAX_REGIONS; i++)
        {
        	if(mRegions[i]==null)
        		continue;
            if (mRegions[i] == r)
            {
                cur = i;
                break;
            }

        }
        if (cur == -1)
            return 0f;

		if(subdistance>=0)
		{
			
	        distance=subdistance;
	
	        for (int i = cur; i < MAX_REGIONS; i++)
	        {
	        	if(mRegions[i]==null)
        			break;
	            // Uses a strict comparison, so an offset exactly equal to the length stays in this
	            // region at c = 1.
	            if (distance>mRegions[i].GetPathPoint().GetLength())
	            {
	                distance -= mRegions[i].GetPathPoint().GetLength();
	            }
	            else
	            {
	                c=distance / mRegions[i].GetPathPoint().GetLength();

	                position = mRegions[i].GetPosition(c);
	                rotation = mRegions[i].GetRotation(c);
	                updir = mRegions[i].GetUpDir(c);
	                distance = c * mRegions[i].GetPathPoint().GetLength();
	                if(i==cur)
	                {
		                fpercent = c;
		                fdistance  = distance;
		            }else{
						fpercent = 1;
						fdistance = mRegions[i].GetPathPoint().GetLength();
		            }
	                return distance;
	            }

	        }
		}else
		{
			distance=- subdistance;
			
	        // Starts from the region before r, so a backward hit always reports fpercent 0 and
	        // fdistance 0.
	        for (int i = cur - 1; i >= 0; i--)
	        {
	        	if(mRegions[i]==null)
        			break;
	            if (distance > mRegions[i].GetPathPoint().GetLength())
	            {
	                distance -= mRegions[i].GetPathPoint().GetLength();
	            }
	            else
	            {
	                c= 1- distance / mRegions[i].GetPathPoint().GetLength();

	                position = mRegions[i].GetPosition(c);
	                rotation = mRegions[i].GetRotation(c);
	                updir = mRegions[i].GetUpDir(c);
	                distance = c * mRegions[i].GetPathPoint().GetLength();
	                
	                if(i==cur)
	                {
		                fpercent = c;
		                fdistance  = distance;
		            }else{
						fpercent = 0;
						fdistance = 0;
		            }
	                return distance;
	            }

	        }
		}
	
        return 0;
    }
    public void RecoverTransparent()
    {
    	mRegions[1].RecoverTransparent();
    }
    
    /// <summary>
    /// Maps a distance to a region the same way GetRegionByOffset does and returns the distance
    /// inside that region. A negative distance with no previous region places the point at the
    /// start of slot 1.
    /// </summary>
    public float GetPositionRotation(float distance, ref Vector3 position, ref Quaternion rotation,ref Vector3 updir)
    {
        if (mRegions[1] == null)
            return 0f;
        int cur = 0;
        float percent=0;
        if (distance < 0)
        {
            if (mRegions[cur] == null)
            {
                mRegions[1].GetPositionRotation(0, ref position, ref rotation);
				return 0;
            }

            percent = 1 + distance / mRegions[cur].GetPathPoint().GetLength();
        }
        else
        {
            cur = 1;
            percent = distance / mRegions[cur].GetPathPoint().GetLength();

            while (percent > 1)
            {
                distance -= mRegions[cur].GetPathPoint().GetLength();
                cur++;
                if (cur >= MAX_REGIONS)
                {
                    cur = MAX_REGIONS-1;
                    percent = 1;
                    break;
                }
                percent = distance / mRegions[cur].GetPathPoint().GetLength();
            }
        }
        mRegions[cur].GetPositionRotation(percent, ref position, ref rotation);

        return percent*mRegions[cur].GetPathPoint().GetLength();
    }
	
	/// <summary>
	/// Set by StartBattleRegion so that newly generated regions are boss regions. It is cleared
	/// when ForwardObject enters the boss region, and on map change or restart.
	/// </summary>
	public bool mNeedToBattle;
    /// <summary>
    /// Pauses the player and shows a mask. The switch itself continues in _ChangeMap when the mask
    /// calls back.
    /// </summary>
    public void ChangeMap(int mapid)
    {
 		mNeedToBattle=false;
        Player.Instance.mCurMapScore = 0;
        Player.Instance.mAnimation.Stop();
        Player.Instance.isPause = true;
		mWillChangeMapId=mapid;
		UIManager.Instance.ShowStartRunMask(_ChangeMap,null);
	}
	
	void _ChangeMap()
	{
		AudioController.Play("changescene",Player.Instance.mAudioTransform);
		UIManager.Instance.PauseMask();
		// An unloaded map is fetched first, and setLoadMap then carries LoadMapEnd through to the
		// end of prefab loading. A loaded map goes straight to LoadMapEnd.
		if (mMaps != null && !mMaps.ContainsKey(mWillChangeMapId))
        {
			VersionManager.Instance.GetGameObjBySingleName("map" + mWillChangeMapId, setLoadMap, typeof(MapManager),new EventDelegate.Callback(LoadMapEnd));
            
        }else
        	LoadMapEnd();
	}
	
	/// <summary>
	/// Releases every region, switches to the target map and builds a fresh [null, A, B] window
	/// before resuming the run.
	/// </summary>
	void LoadMapEnd()
	{
		mSequenceId = 0;
        mIsFirst = true;
        for (int i = 0; i < MAX_REGIONS; i++)
        {
            if (mRegions[i] != null)
            {
	            DestroyRegion(mRegions[i]);
	            mRegions[i] = null;
            }
        }

        Player.Instance.mCurMapScore = 0;
        mNeedToBattle = false;
        SetMapId(mWillChangeMapId);
        mSequenceId = 0;
        CreateRegions();
        Player.Instance.ChangeMap();
        Player.Instance.isPause = false;
        Player.Instance.mAnimation.CrossFade("run", 0.1f);
	}
	
    /// <summary>
    /// In endless mode (stage 0), a tutorial value of 0 forces map 1. Otherwise map 1 or map 2 is
    /// picked with equal chance.
    /// </summary>
    public void AsyncCreateStage(int stageId,EventDelegate.Callback func)
    {
        mStageId = stageId;
        if(mStageId!=0)
        {
	        int maptype = StageManager.Instance.GetMapType();
	        mCurMapId = DataManager.Instance.gameLevel.Get(mStageId.ToString()).map_type[maptype];
        }
        else
         {
        { if(User.Instance.GetTutorial()==0)
			{
				mCurMapId=1;
        	}else if(Random.value<0.5){
        		mCurMapId = 1;
        	}else
        	{
        		mCurMapId = 2;
        	}
        }
         }
        mSequenceId = 0;

        _CreateStage(func);

    }

    /// <summary>
    /// A loaded map builds regions and calls func at once. Otherwise func runs only after OnLoadMap
    /// has finished both bundles.
    /// </summary>
    void _CreateStage(EventDelegate.Callback func)
    {
        if (mMaps.ContainsKey(mCurMapId))
        {
            CreateRegions();
            func();
            return;
        }
        VersionManager.Instance.GetGameObjBySingleName("map" + mCurMapId, setMap, typeof(MapManager),func);
    }
    
    /// <summary>
    /// A loaded object switches to the target map, releases all regions and clears every loaded
    /// map, so only the new map remains. If the map is still present afterwards, func runs directly
    /// and prefab loading is skipped.
    /// </summary>
    void setLoadMap(Object o,object param)
    {
    	if(o!=null)
    	{
			mCurMapId = mWillChangeMapId;
			for (int i = 0; i < MAX_REGIONS; i++)
	        {
	            if (mRegions[i] != null && mRegions[i].gameObject!=null)
	            {
	                DestroyRegion(mRegions[i]);
	            }
	            mRegions[i] = null;
	        }
			ClearMapData();
    	}

		// The callback travels through VersionManager as the untyped parameter.
		EventDelegate.Callback func=(EventDelegate.Callback)param;
        if (mMaps.ContainsKey(mCurMapId))
        {
            func();
            return;
        }
    	MapManager curmap=(MapManager)o;
        mMaps.Add(mCurMapId, curmap);
			
        AddMapPrefabs(func);
    }
    
    
    void setMap(Object o,object param)
    {
    	EventDelegate.Callback func=(EventDelegate.Callback)param;
    	MapManager curmap=(MapManager)o;
        mMaps.Add(mCurMapId, curmap);
			
        AddMapPrefabs(func);
    }
  	
    
    public float mMapAssetPercent;
    /// <summary>
    /// Loads the shared "common" bundle and the map's own bundle. MapMark counts both, and mapFunc
    /// is kept for OnLoadMap to call at the end.
    /// </summary>
    void AddMapPrefabs(EventDelegate.Callback func)
    {
        string[] names=new string[2];
        names[0]="common";
        names[1]="newmap"+mCurMapId;
        
        MapMark=2;
        mapFunc=func;
        for(int i=0;i<names.Length;i++)
        {
        	VersionManager.Instance.GetGameObjByAssetName(names[i],OnLoadMap,typeof(GameObject));
        }
    }
    /// <summary>
    /// Called once per asset with progress curnum/maxnum. A bundle counts as finished when curnum
    /// equals maxnum.
    /// </summary>
    void OnLoadMap(Object o,int maxnum, int curnum)
    {
    	mMapAssetPercent=(float)curnum/(float)maxnum;
    	if(maxnum==curnum){
    	MapMark--;
    	}
    	if(o==null)
    	{
    		Debug.Log("!!!!! "+maxnum+"   "+curnum);
    		
    	}else{
    	// The pool size is 1.5 times the count configured for the asset, truncated to an integer.
    	// A count of 4 gives 6, and the default of 1 gives 1.
    	int canUseNum=1;
    	
    	List<string> ns=mMaps[mCurMapId].poolObjNames;
    	// The configured counts are used only when the name and count lists have the same length.
    	if(ns!=null && ns.Count==mMaps[mCurMapId].poolObjNums.Count)
    	{
    		for(int i=0;i<ns.Count;i++)
    		{
    			if(ns[i]==o.name)
    			{
    				canUseNum=mMaps[mCurMapId].poolObjNums[i];
    				break;
    			}
    		}
    	}
    	MapObjPool.Add(o as GameObject, (int)(canUseNum*1.5f));
        GameManager.Instance.mMatEffect.Add(o as GameObject);
        GameObject m=MapObjPool.GetLastCache();
		// For powerup objects, the equipment object that the Powerup component returns is also
		// pooled, with a size of 1.
		if(m.name.StartsWith("powerup"))
		{
			Powerup p=m.GetComponentInChildren<Powerup>() ;
			foreach(Transform t in m.transform)
			{
				if(p!=null)
					break;
				p=t.gameObject.GetComponent<Powerup>();
			}
			if(p==null)
				Debug.Log(o.name + " null powerup");
			else
			{
			GameObject o1=p.GetEquip();
			if(o1!=null)
				MapObjPool.Add(o1,1);
			}
		}
    	}
		// Both bundles are done. Map 1 also pools 60 missiles, and then the regions are built and
		// the stored callback runs.
		if(MapMark == 0){
			if(mCurMapId==1)
			{
			GameObject misspref;
			if(GameManager.Instance.IsLowQuality)
			{
				misspref=Resources.Load("minigame/mini_missile") as GameObject;
			}else{
				misspref=Resources.Load("minigamemissle/mini_missile") as GameObject;
			}
			MapObjPool.Add(misspref,60);
			GameManager.Instance.mMatEffect.Add(misspref);
			}
			MapObjPool.CreateExchangeIdx(mMaps [mCurMapId].poolObjNames,mMaps [mCurMapId].poolObjTypes);
			if(!GameManager.Instance.IsLowQuality)
     		   RenderSettings.skybox =  Resources.Load("other/skybox1") as Material;
            CreateRegions();
            mapFunc();
            VersionManager.Instance.ClearBundles();
            UIManager.Instance.ResumeMask();

		}
    }
    /// <summary>
    /// In a stage this does nothing if there is no boss, the boss has already appeared or the task
    /// is over. Otherwise the next slot is replaced by a boss region at once when
    /// ImmediatelyShowBoss is set or the tutorial value is not 1. In the other case the replacement
    /// happens only if the player is at most BOSS_REGION_IM_PERCENT of the way through slot 1.
    /// </summary>
    public void StartBattleRegion()
    {
    	if(StageManager.Instance.GetState()==StageManager.EN_STAGE_TYPE.IN_STAGE)
    	{
    		if(StageManager.Instance.GetBossType()==-1 || StageManager.Instance.BossAlreadyAppear() || StageManager.Instance.GetTaskOver())
    		{
    			return;
    		}	
    	}

        Player.Instance.mIsInCreateBoss = true;
        mNeedToBattle = true;
if(this.ImmediatelyShowBoss || Player.Instance.mTutorial!=1)
		{

        for (int i = MAX_REGIONS - 1; i < MAX_REGIONS; i++)
        {
            if (!mRegions[i].isBossRegion)
            {
                DestroyRegion(mRegions[i]);
                mRegions[i] = null;
            }
        }
        CreateRegionsNotMove();
        }else{

        	// For example, slot 1 of length 400 and a distance of 250 give 0.625 > 0.5, so the
        	// slot is left alone. mNeedToBattle stays set, so the next region CreateRegions
        	// generates is the boss region.
        	if (Player.Instance.GetDistance() / mRegions[1].GetPathPoint().GetLength() > this.BOSS_REGION_IM_PERCENT)
            return;

		        for (int i = MAX_REGIONS - 1; i < MAX_REGIONS; i++)
		        {
		            if (!mRegions[i].isBossRegion)
		            {
		                DestroyRegion(mRegions[i]);
		                mRegions[i] = null;
		            }
		        }
		        CreateRegionsNotMove();
        }
        
    }
    /// <summary>
    /// The reverse of StartBattleRegion: a boss region in the next slot is replaced by a normal
    /// one, unless the player is already past the threshold share of slot 1.
    /// </summary>
    public void EndBattleRegion()
    {
        Player.Instance.mIsInCreateBoss = false;
        if (Player.Instance.GetDistance() / mRegions[1].GetPathPoint().GetLength() > this.BOSS_REGION_IM_PERCENT)
            return;
        for (int i = MAX_REGIONS - 1; i < MAX_REGIONS; i++)
        {
            if (mRegions[i].isBossRegion)
            {
                DestroyRegion(mRegions[i]);
                mRegions[i] = null;
            }
        }

        CreateRegionsNotMove();
    }
    
    /// <summary>
    /// Same as EndBattleRegion, but obstacles are made visible again first.
    /// </summary>
    public void EndBattleRegionByDistance()
    {
        ShowObstacle();
        Player.Instance.mIsInCreateBoss = false;
        if (Player.Instance.GetDistance() / mRegions[1].GetPathPoint().GetLength() > this.BOSS_REGION_IM_PERCENT)
            return;
        for (int i = MAX_REGIONS - 1; i < MAX_REGIONS; i++)
        {
            if (mRegions[i].isBossRegion)
            {
                DestroyRegion(mRegions[i]);
                mRegions[i] = null;
            }
        }

        CreateRegionsNotMove();
    }

	
    /// <summary>
    /// relativePath.z is an offset along the path from the player's distance, and x and y are
    /// applied across the path in its rotation. The method returns false only when the point lies
    /// behind slot 1 and there is no previous region.
    /// </summary>
    public bool AddObstacle(Vector3 relativePath,GameObject o,bool autoDestroy)
    {
    Vector3 position=Vector3.zero;
	Quaternion rotation=Quaternion.identity;
	
        int cur = 0;
        float percent=0;
        float distance = Player.Instance.GetDistance()+relativePath.z;
        if (distance < 0)
        {
            if (mRegions[cur] == null)
            {
                return false;
            }

            percent = 1 + distance / mRegions[cur].GetPathPoint().GetLength();
        }
        else
        {
            cur = 1;
            percent = distance / mRegions[cur].GetPathPoint().GetLength();

            while (percent > 1)
            {
                distance -= mRegions[cur].GetPathPoint().GetLength();
                cur++;
                if (cur >= MAX_REGIONS)
                {
                    cur = MAX_REGIONS-1;
                    percent = 1;
                    break;
                }
                percent = distance / mRegions[cur].GetPathPoint().GetLength();
            }
        }
        mRegions[cur].GetPositionRotation(percent, ref position, ref rotation);
        o.transform.rotation=rotation;
	        relativePath.z=0;
	        o.transform.position=position+rotation*relativePath;
	        wlPathMark pm=o.GetComponent<wlPathMark>();
        	if(pm==null)
        		pm=o.AddComponent<wlPathMark>();
	        
	        pm.fPathDistance=percent*mRegions[cur].GetPathPoint().GetLength() ;
	        pm.fPercent=percent;
	  
	        // The obstacle is registered with its region and parented under the region's obstacle
	        // root, so it is released with that region.
	        if(autoDestroy)
	        {
	        mRegions[cur].AddObstacle(pm);
	        if(mRegions[cur].mObstacle)
				o.transform.parent=mRegions[cur].mObstacle.transform;
	        }
        
        return true;
        


    }
    
    /// <summary>
    /// The distance is measured from the start of slot 1. Passing slot 1's length shifts the window
    /// once and subtracts that length, so 410 on a 400 slot becomes 10 in the new slot 1. The shift
    /// also starts a pending battle when the next region is the boss region. Obstacle and scene
    /// windows that start behind the new slot are shown partly in slot 0 and spill into slots 1 and
    /// 2. The return value is the distance inside slot 1.
    /// </summary>
    public float ForwardObject(float distance, ref Vector3 position, ref Quaternion rotation,ref Vector3 updir)
    {
        float percent = distance / mRegions[1].GetPathPoint().GetLength();
        bool altered=false;
        if (percent > 1)
        {
        	altered=true;
            distance -= mRegions[1].GetPathPoint().GetLength();
            mRegions[1].ClearObstacle();
 
            
	        if(mNeedToBattle && mRegions[2].isBossRegion)
	        {
	        mNeedToBattle=false;
	        Player.Instance.StartBattle();
	        }

            
            CreateRegions();
        
            percent = distance / mRegions[1].GetPathPoint().GetLength();
        }

        float showdist=distance-mObstacleBackDistance;
        float realworld=0;
        
        // With distance 10 and a back distance of 20, the window starts 10 before the end of slot
        // 0 and runs for show plus back distance. The part left over continues from 0 in slot 1.
        if(mRegions[0]!=null && showdist<0)
        {
        	showdist=mRegions[0].GetPathPoint().GetLength() + showdist;
        	realworld=mRegions[0].ShowObstacle(showdist,showdist+mObstacleShowDistance+mObstacleBackDistance,false);
        	realworld=mRegions[1].ShowObstacle(0,realworld,true && !altered);
        }
        else
        {
        	realworld=mRegions[1].ShowObstacle(showdist,distance+mObstacleShowDistance,true && !altered);
        }

        if(realworld>0)
	        mRegions[2].ShowObstacle(0,realworld,false);
        
        showdist=distance-mSceneBackDistance;
        if(mRegions[0]!=null && showdist<=0)
        {
        	showdist=mRegions[0].GetPathPoint().GetLength() + showdist;
        	realworld=mRegions[0].ShowScene(showdist,showdist+mSceneShowDistance+mSceneBackDistance);
        	realworld=mRegions[1].ShowScene(0,realworld);
        }
        else
        {
        	realworld=mRegions[1].ShowScene(distance-mSceneBackDistance,distance+mSceneShowDistance);
        }
        if(realworld>0)
	        mRegions[2].ShowScene(0,realworld);
        
        position = mRegions[1].GetPosition(percent);
        rotation = mRegions[1].GetRotation(percent);
        updir=mRegions[1].GetUpDir(percent);

        return percent * mRegions[1].GetPathPoint().GetLength();
    }

    #region mapbag data
    /// <summary>
    /// When true, regions come from RegionData objects and are returned to pools. When false,
    /// prototypes are instantiated and destroyed. Awake forces false when mRegionProtos is
    /// non-empty.
    /// </summary>
    public bool USE_REGION_DATA = false;
    #endregion

	/// <summary>
	/// The target of ChangeMap, read later by _ChangeMap, setLoadMap and LoadMapEnd.
	/// </summary>
	public int mWillChangeMapId=0;
}
