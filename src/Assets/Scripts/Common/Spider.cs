/*
 * Hides an object mHeight above its placed spot with _Alpha 0. When the player comes within
 * mDistance of its path mark, it fades in and drops back down over mTime. Start skips setup when a
 * boss exists or when the material is already set, so a spawn that ran OnSpawned first is not
 * raised twice. mBeginChanged makes the drop happen once per spawn.
 */
using UnityEngine;

public class Spider : MonoBehaviour {
	public float mDistance = 20f;
	public float mHeight = 5f;
	public float mTime = 1f;
	
	wlPathMark mPathmark;
	
	GameObject mRegion;
	
	Material mMaterial;
	
	bool mBeginChanged;
	
	// Use this for initialization
	void Start ()
	{
		if(Player.Instance.mBoss != null || mMaterial != null)
		{
			return;
		}		
		mMaterial = GetComponentInChildren<MeshRenderer>().material;
		
		mPathmark = GetComponent<wlPathMark>();
		
		if(mPathmark == null || mMaterial == null)
		{
			return;
		}
		
		mBeginChanged = false;
		mMaterial.SetFloat("_Alpha", 0);
		transform.position += new Vector3(0, mHeight, 0);
		
		mRegion = null;
	}
	
	void OnSpawned()
	{
		mMaterial = GetComponentInChildren<MeshRenderer>().material;
		
		mPathmark = GetComponent<wlPathMark>();
		
		if(mPathmark == null || mMaterial == null)
		{
			return;
		}
		
		mBeginChanged = false;
		mMaterial.SetFloat("_Alpha", 0);
		transform.position += new Vector3(0, mHeight, 0);
		
		mRegion = null;	
	}
	
	void Update(){
		
		if(mPathmark == null)
		{
			return;
		}
		
		if(mBeginChanged)
		{
			return ;
		}
		
		if(mRegion == null)
		{
			GameObject obj = gameObject;
			int nCount = 0;
			// Walks up at most 11 parents to the object carrying a Region, stopping early at the
			// root.
			while(obj.GetComponent<Region>() == null && obj.transform.parent != null && nCount <= 10)
			{
				obj = obj.transform.parent.gameObject;
				
				++nCount;
			}
			
			mRegion = obj;
		}

		if(mRegion == RegionManager.Instance.GetRegion(2).gameObject)
		{			
			// In region 2, the mark's distance is added to what remains of region 1, e.g. length
			// 300, player at 296 and mark at 15 give 19, below the default 20, so it triggers.
			if(RegionManager.Instance.GetRegion(1).GetPathPoint().GetLength() - Player.Instance.GetDistance() + mPathmark.fPathDistance < mDistance)
			{
				mBeginChanged = true;
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", mTime, "OnUpdate", "ChangeAlpha",
					"easeType", iTween.EaseType.linear));
				
				iTween.MoveBy(gameObject, iTween.Hash("y", -mHeight, "time", mTime, "easeType", iTween.EaseType.easeInCubic));
			}
		}
		
		else if(mRegion == RegionManager.Instance.GetRegion(1).gameObject)
		{
			if(mPathmark.fPathDistance - Player.Instance.GetDistance() < mDistance)
			{
				mBeginChanged = true;
				iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", mTime, "OnUpdate", "ChangeAlpha",
					"easeType", iTween.EaseType.linear));
				
				iTween.MoveBy(gameObject, iTween.Hash("y", -mHeight, "time", mTime, "easeType", iTween.EaseType.easeInCubic));
			}
		}		
	}
	
	void ChangeAlpha(float alpha)
	{
		mMaterial.SetFloat("_Alpha", alpha);
	}
}
