/*
 * Records one placed level object as serializable data and rebuilds it at run time. The static
 * factories read an editor GameObject and copy into one record its position, rotation, scale,
 * collider box, path placement and the settings of any land, powerup, rockfall or random component
 * it carries. The obstacle factory also checks a template object (tempo) and adds missing path
 * components to it, reporting the change through a ref flag. Later, Create or CreateSceneObj
 * spawns an instance from a pool and writes the stored settings back into the matching components.
 * Several fields (offset, rotate, num, itemid, machine, animation) mean different things depending
 * on classType, so capture and Create must stay in step per case.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using static CommonType;


[Serializable]
public class RegionObj : System.IComparable
{
	/// <summary>
	/// Set by the factory that built the record; Create checks it to decide whether to write the
	/// stored collider box back.
	/// </summary>
	public RegionType type;
	/// <summary>
	/// Index used by the pool's SpawnExchange and, for static objects, into the prefabs list passed
	/// to Create.
	/// </summary>
	public int objType;
	
	/// <summary>
	/// Chosen in ObstacleFromGameObject from the exact runtime type of the first land or powerup
	/// component found, or from RockFall or wlRandomObj; Create's switch configures the matching
	/// component. CLEANER comes from PowerupMagnet and SCORE from PowerupDragonMissile.
	/// </summary>
	public enum ClassType
	{
		NORMAL,LANDACC,LANDJUMP,LANDQTE,LANDINTRO,LANDROPEWAY,MINIGAME,CHANGEMAP,CHEST,DOUBLEGOLD,FLY,GOLD,GUN,ITEM,CLEANER,OVERWHELM,
		SHIELD,SPEED,HP,SCORE,ROCKFALL,RANDOM
	}
	
	public ClassType classType;
	
	/// <summary>
	/// Includes the offset passed to the factory, so it is already in the target space.
	/// </summary>
	public Vector3 position;
	public Quaternion rotation;
	
	/// <summary>
	/// Built with wlUtil.Vector3Multiply from the object's and its parent's localScale, so every
	/// factory needs an object that has a parent; it is applied as localScale on spawn.
	/// </summary>
	public Vector3 scale;
	
	//For ScenePath type
	public float pathDistance;
	/// <summary>
	/// Copied from the wlPathMark or wlPathMovObj fPercent and written back onto the spawned
	/// object's path component.
	/// </summary>
	public float pathPercent;
	
	/// <summary>
	/// Holds LandIntro text or the PowerupMiniGame name.
	/// </summary>
	public string text=string.Empty;
	
	/// <summary>
	/// canMove is true only for a path mover with fSpeed &gt; 0; isRotate is set by a wlSeflRotate
	/// in the children or by any powerup.
	/// </summary>
	public bool canMove,isRotate;
	public float moveSpeed;
	/// <summary>
	/// Path mover fStartDistance, or RockFall fStartDistance.
	/// </summary>
	public float startDistance;
	
	
	//for acc
	public float speed; //for LandRopeway
	/// <summary>
	/// LandAcc mDuration, LandRopeway mDistance or RockFall fTime.
	/// </summary>
	public float duration;  //for LandRopeway
	
	//for ACC
	public GameObject mSling2;
	
	//for jump
	public float velocity;
	/// <summary>
	/// Shared slot: box collider center, jump target offset, LandIntro BoxPos or RockFall effect
	/// position.
	/// </summary>
	public Vector3 offset;
	/// <summary>
	/// Shared slot: box collider size, self-rotation euler or LandIntro HandPos. Later steps in
	/// ObstacleFromGameObject overwrite earlier ones, so a self-rotating Cube stores mEuler here in
	/// place of its collider size.
	/// </summary>
	public Vector3 rotate;
	
	//for item
	public int itemid; //for LandQTE
	/// <summary>
	/// Shared count slot: QTE or intro tutorial, ropeway fall lane, chest, gold, item or HP amount,
	/// or a score.
	/// </summary>
	public int num; //for LandQTE
	
	//for calcScore intro
	public int BoxWidth;
	/// <summary>
	/// Box and label sizes copied to and from LandIntro.
	/// </summary>
	public int BoxHeight;
	public int LabelWidth;
	public int LabelHeight;
	
	//for PowerupOverwhelm
	public bool bValue;
	
	//for machine
	public GameObject machine,bullet;
	
	//for animation
	public string animation=string.Empty;
	
	//for static
	public bool isStatic;
	/// <summary>
	/// Only ObstacleFromGameObject reads and increments this, so obstacles get ids 0, 1, 2 and so
	/// on in the order they are captured.
	/// </summary>
	private static int __allocInternalId = 0;
	/// <summary>
	/// Returned by LinkIdx when another mover's trigger list points at this record's mover.
	/// </summary>
	public int internalid; //for respective a path point mark
	
	//for wlpath,stores all triggered path ids
	public int[] links;
	/// <summary>
	/// Non-null mTriggerLink targets of the source mover, exposed through GetMovObjs and dropped by
	/// Clear.
	/// </summary>
	private wlPathMovObj[] pathlinks;
	
	/// <summary>
	/// Source wlPathMovObj, kept so LinkIdx can match this record against trigger lists.
	/// </summary>
	private wlPathMovObj mypath;
	public string prefabName;
	
	/// <summary>
	/// Parallel to mRandOdds by index; a null entry means the draw spawns nothing.
	/// </summary>
	public List<string> mRandObjs;
	public List<float> mRandOdds;
	
	/// <summary>
	/// Sorts records by pathDistance; any record sorts after null, and a non-RegionObj compares as
	/// equal.
	/// </summary>
	public	int CompareTo(object obj)
	{
		if (obj == null) {
			return 1;
		}
		
		RegionObj otherPathSettting = obj as RegionObj;
		if (otherPathSettting != null) {
			return this.pathDistance.CompareTo (otherPathSettting.pathDistance);
		}
		return 0;
		
	}
	
	/// <summary>
	/// Builds a SCENEOBJ record with its box collider and path mark. If there is no wlPathMark,
	/// pathDistance stays 0, and an error is logged unless the name contains "Plane".
	/// </summary>
	public static RegionObj SceneObjFromGameObject(int ot,string pname,GameObject o,Vector3 offset,Quaternion offrotation)
	{
		RegionObj robj=new RegionObj();
		robj.prefabName=pname;
		robj.type=RegionType.SCENEOBJ;
		robj.objType=ot;
		robj.position=o.transform.position+offset;
		robj.rotation=o.transform.rotation;
		robj.scale=wlUtil.Vector3Multiply(o.transform.localScale,o.transform.parent.transform.localScale);
		robj.isStatic=o.isStatic;
		// Center and size are kept in offset and rotate so that CreateSceneObj and Create can
		// restore the collider box on a pooled instance.
		BoxCollider collider=o.GetComponent<BoxCollider>();
		if(collider!=null)
		{
			robj.offset=collider.center;
			robj.rotate=collider.size;
		}
		robj.canMove=false;
		robj.mypath=null;
		wlPathMark pm=o.GetComponent<wlPathMark>();
		if(pm!=null)
		{
			robj.pathDistance=pm.fPathDistance;
			robj.pathPercent=pm.fPercent;
		}
		else if(!pname.Contains("Plane"))
		{
			Debug.LogError("scene ob not have pathmark "+pname);
		}
		return robj;
	}
	
	/// <summary>
	/// Same capture as a scene object, but it keeps no path placement and logs nothing.
	/// </summary>
	public static RegionObj NormalFromGameObject(int ot,string pname,GameObject o,Vector3 offset,Quaternion offrotation)
	{
		RegionObj robj=new RegionObj();
		robj.prefabName=pname;
		robj.type=RegionType.NORMAL;
		robj.objType=ot;
		robj.position=o.transform.position+offset;
		robj.rotation=o.transform.rotation;
		robj.scale=wlUtil.Vector3Multiply(o.transform.localScale,o.transform.parent.transform.localScale);
		robj.isStatic=o.isStatic;
		
		BoxCollider collider=o.GetComponent<BoxCollider>();
		if(collider!=null)
		{
			robj.offset=collider.center;
			robj.rotate=collider.size;
		}
		return robj;
	}

	/// <summary>
	/// Captures in place: zero offset and identity rotation.
	/// </summary>
	public static RegionObj NormalFromGameObject(int ot,string pname,GameObject o)
	{
		return NormalFromGameObject(ot,pname,o,Vector3.zero,Quaternion.identity);
	}
	
	/// <summary>
	/// Uses the object's own name as prefabName and its world position without any offset.
	/// </summary>
	public static RegionObj PathPointFromGameObject(int ot,GameObject o)
	{
		RegionObj robj=new RegionObj();
		robj.prefabName=o.name;
		robj.type=RegionType.PATHPOINT;
		robj.objType=ot;
		robj.position=o.transform.position;
		robj.rotation=o.transform.rotation;
		robj.scale=wlUtil.Vector3Multiply(o.transform.localScale,o.transform.parent.transform.localScale);
		robj.isStatic=o.isStatic;
		return robj;
	}
	
	/// <summary>
	/// Drops run-time links to components so the record holds only plain data.
	/// </summary>
	public void Clear()
	{
		mypath=null;
		pathlinks=null;
	}
	
	public wlPathMovObj[] GetMovObjs()
	{
		return pathlinks;
	}
	
	/// <summary>
	/// Finds this record's mover in objs and nulls that slot, so one mover is matched by only one
	/// record, and returns internalid; returns -1 if there is no match or no mover. Example: objs
	/// [A, B] with mypath B becomes [A, null] and returns internalid. objs must not be null.
	/// </summary>
	public int LinkIdx(wlPathMovObj[] objs)
	{
		for (int i=0; i<objs.Length; i++) {
			if(mypath!=null && objs[i]==mypath)
			{
				objs[i]=null;
				return internalid;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Linear search by exact name; returns the first index or -1.
	/// </summary>
	private static int FindIdxByName(List<GameObject> l,string name)
	{
		for (int i=0; i<l.Count; i++) {
			if(l[i]==null)Debug.Log(l.Count+" "+i+"    "+name);
			if(l[i].name.CompareTo(name)==0)
			{
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Builds an OBSTACLE record with a new internalid. It takes path data from a wlPathMovObj if
	/// present, or else from a wlPathMark, then classifies land, powerup, rockfall or random
	/// content. tempo is checked for the same components: missing path components are added
	/// disabled and modified is set true, and missing gameplay components are only logged.
	/// </summary>
	public static RegionObj ObstacleFromGameObject(int ot,GameObject o,Vector3 offset,Quaternion offsetrotation, string pname, GameObject tempo, List<GameObject> prefabs,ref bool modified)
	{
		RegionObj robj=new RegionObj();
		robj.prefabName=pname;
		robj.internalid=__allocInternalId++;
		robj.type=RegionType.OBSTACLE;
		robj.objType=ot;
		robj.position=o.transform.position+offset;
		robj.rotation=o.transform.rotation;
		robj.scale=wlUtil.Vector3Multiply(o.transform.localScale,o.transform.parent.transform.localScale);
		robj.isStatic = false;
		
		//correct coin
		if(o.name=="coin")
			robj.rotation=Quaternion.identity;
		
		// Only objects named "Cube" keep their collider box here.
		if(o.name=="Cube")
		{
			BoxCollider collider=o.GetComponent<BoxCollider>();
			if(collider!=null)
			{
				robj.offset=collider.center;
				robj.rotate=collider.size;
			}
		}
		wlPathMovObj pm=o.GetComponent<wlPathMovObj>();
		// Stationary path: placement comes from the plain wlPathMark.
		if(pm==null)
		{
			robj.canMove=false;
			robj.mypath=null;
			robj.startDistance=0;
			robj.moveSpeed=0;
			wlPathMark pmobj=o.GetComponent<wlPathMark>();
			wlPathMark pmobj2=tempo.GetComponent<wlPathMark>();
			if(pmobj!=null)
			{
				robj.pathDistance=pmobj.fPathDistance;
				robj.pathPercent=pmobj.fPercent;
				if(pmobj2==null)
				{
					// Added disabled so the template carries the component that Create later
					// enables; modified tells the caller the template changed.
					tempo.AddComponent<wlPathMark>().enabled=false;
					modified=true;
				}
			}
			else
			{
				Debug.LogError("ob not have pathmark "+pname);
			}
		}
		else
		{
			//path mov obj
			if(pm.fSpeed>0)	
				robj.canMove=true;
			else
				robj.canMove=false;
			robj.pathDistance=pm.fPathDistance;
			robj.pathPercent=pm.fPercent;
			robj.startDistance=pm.fStartDistance;
			robj.moveSpeed=pm.fSpeed;
			//path trigger
			if(pm.mTriggerLink.Length>0)
			{
				List<wlPathMovObj> mylinks=new List<wlPathMovObj>();
				
				for (int i=0; i<pm.mTriggerLink.Length; i++) {
					if(pm.mTriggerLink[i]!=null)
						mylinks.Add(pm.mTriggerLink[i]);
				}
				robj.links=new int[mylinks.Count];
				robj.pathlinks=mylinks.ToArray();
			}
			robj.mypath=pm;
			if(tempo.GetComponent<wlPathMovObj>()==null)
			{
				tempo.AddComponent<wlPathMovObj>().enabled=false;
				modified=true;
			}
		}
		//self rotate
		wlSeflRotate srotate=o.GetComponentInChildren<wlSeflRotate>();
		if(srotate!=null)
		{
			robj.isRotate=true;
			robj.rotate=srotate.mEuler;
		}
		
		
		//land obj
		robj.classType=ClassType.NORMAL;
		// Includes inactive children; only the first land script is used.
		LandObjScript[] landobjs=o.GetComponentsInChildren<LandObjScript>(true);
		LandObjScript landobj=null;
		if(landobjs.Length>0)
			landobj=landobjs[0];
		
		if(landobj!=null)
		{
			// Exact type comparison, so a subclass of these land types falls through to the error
			// branch.
			if(landobj.GetType()==typeof(LandAcc))
			{
				robj.classType=ClassType.LANDACC;
				robj.speed=((LandAcc)landobj).mSpeed;
				robj.duration=((LandAcc)landobj).mDuration;
				if(tempo.GetComponentsInChildren<LandAcc>(true).Length==0)
				{
					Debug.LogError("null Land ACC "+tempo.name);
				}
				
			}
			else if(landobj.GetType()==typeof(LandJump))
			{
				robj.classType=ClassType.LANDJUMP;
				robj.velocity=((LandJump)landobj).mVelocity;
				
				if(((LandJump)landobj).mTarget!=null)
					robj.offset=((LandJump)landobj).mTarget.transform.position-landobj.gameObject.transform.position;
				else
					robj.offset=Vector3.zero;
				if(tempo.GetComponentsInChildren<LandJump>(true).Length==0)
				{
					Debug.LogError("null Land jump "+tempo.name);
				}
				
			}
			else if(landobj.GetType()==typeof(LandQTE))
			{
				robj.classType=ClassType.LANDQTE;
				// The QTE operation enum is kept as an int in itemid and cast back in Create.
				robj.itemid=(int)((LandQTE)landobj).mOperation;
				robj.animation=((LandQTE)landobj).des;
				robj.num=((LandQTE)landobj).tutorial;
				if(tempo.GetComponentsInChildren<LandQTE>(true).Length==0)
				{
					Debug.LogError("null Land qte "+tempo.name);
				}
				
			}
			else if(landobj.GetType() == typeof(LandIntro))
			{
				robj.classType = ClassType.LANDINTRO;
				robj.itemid = (int)((LandIntro)landobj).Orientation;
				robj.num = ((LandIntro)landobj).tutorial;
				robj.text = ((LandIntro)landobj).text;
				robj.bValue = ((LandIntro)landobj).IsFindPrecious;
				robj.BoxWidth = ((LandIntro)landobj).BoxWidth;
				robj.BoxHeight = ((LandIntro)landobj).BoxHeight;
				robj.LabelWidth = ((LandIntro)landobj).LabelWidth;
				robj.LabelHeight = ((LandIntro)landobj).LabelHeight;
				robj.offset = ((LandIntro)landobj).BoxPos;
				robj.rotate = ((LandIntro)landobj).HandPos;
				if(tempo.GetComponentsInChildren<LandIntro>(true).Length==0)
				{
					Debug.LogError("null Land intro "+tempo.name);
				}
				
			}
			else if(landobj.GetType()==typeof(LandRopeway))
			{
				robj.classType=ClassType.LANDROPEWAY;
				robj.speed=((LandRopeway)landobj).mRopewaySpeed;
				robj.animation=((LandRopeway)landobj).mAnimationName;
				robj.duration=((LandRopeway)landobj).mDistance;
				robj.num=((LandRopeway)landobj).mFallLane;
				robj.mSling2=((LandRopeway)landobj).mSling2;
				if(tempo.GetComponentsInChildren<LandRopeway>(true).Length==0)
				{
					Debug.LogError("null Land ropeway "+tempo.name);
				}
				
			}
			else if(landobj.GetType()==typeof(LandGameOver))
			{
			}
			else
			{
				Debug.LogError("illeglal land "+landobj);
			}
		}
		else
		{
			Powerup pg=o.GetComponentInChildren<Powerup>();
			// For "changesence" the result is replaced by a search over direct children only; if
			// there are children but none has PowerupChangeMap, pg ends null.
			if(pname=="changesence")
			{
				foreach(Transform trans in o.transform)
				{
					pg=trans.gameObject.GetComponent<PowerupChangeMap>();
					if(pg!=null)break;
				}
					
			}
			if(pg!=null)
			{
				// Every powerup marks the record rotating with its own mEuler. An unmatched
				// powerup type keeps NORMAL with this rotation.
				robj.isRotate = true;
				robj.rotate = pg.mEuler;
				if(pg.GetType()==typeof(PowerupChangeMap))
				{
					robj.classType=ClassType.CHANGEMAP;
					robj.itemid=((PowerupChangeMap)pg).mMapId;
					if(tempo.GetComponentInChildren<PowerupChangeMap>()==null)
					{
						Debug.LogError("null PowerupChangeMap "+tempo.name);
					}
				}
				else if(pg.GetType()==typeof(PowerupMiniGame))
				{
					robj.classType=ClassType.MINIGAME;
					robj.text=((PowerupMiniGame)pg).mGameName;
					if(tempo.GetComponentInChildren<PowerupMiniGame>()==null)
					{
						Debug.LogError("null Mini game "+tempo.name);
					}
				}
				else if(pg.GetType()==typeof(PowerupChest))
				{
					robj.classType=ClassType.CHEST;
					robj.num=((PowerupChest)pg).mNum;
					if(tempo.GetComponentInChildren<PowerupChest>()==null)
					{
						Debug.LogError("null PowerupChest "+tempo.name);
					}
				}
				else if(pg.GetType()==typeof(PowerupDoubleGold))
				{
					robj.classType=ClassType.DOUBLEGOLD;
					robj.machine=((PowerupDoubleGold)pg).mMachine;
					if(tempo.GetComponentInChildren<PowerupDoubleGold>()==null)
					{
						Debug.LogError("null PowerupDoubleGold "+tempo.name);
					}
				}
				else if(pg.GetType()==typeof(PowerupFly))
				{
					robj.classType=ClassType.FLY;
					robj.machine=((PowerupFly)pg).mMachine;
					if(tempo.GetComponentInChildren<PowerupFly>()==null)
					{
						Debug.LogError("null PowerupFly "+tempo.name);
					}
				}
				else if(pg.GetType()==typeof(PowerupGold))
				{
					robj.classType=ClassType.GOLD;
					robj.num=((PowerupGold)pg).mNum;
					if(tempo.GetComponentInChildren<PowerupGold>()==null)
					{
						Debug.LogError("null PowerupGold "+tempo.name);
					}
				}
				else if(pg.GetType()==typeof(PowerupGun))
				{
					robj.classType=ClassType.GUN;
					robj.machine=((PowerupGun)pg).mGun;
					robj.bullet=((PowerupGun)pg).mBullet;
					if(tempo.GetComponentInChildren<PowerupGun>()==null)
					{
						Debug.LogError("null PowerupGun "+tempo.name);
					}
					
				}
				else if(pg.GetType()==typeof(PowerupItem))
				{
					robj.classType=ClassType.ITEM;
					robj.itemid=((PowerupItem)pg).mId;
					robj.num=((PowerupItem)pg).mNum;
					if(tempo.GetComponentInChildren<PowerupItem>()==null)
					{
						Debug.LogError("null PowerupItem "+tempo.name);
					}
				}
				else if(pg.GetType()==typeof(PowerupMagnet))
				{
					robj.classType=ClassType.CLEANER;
					robj.machine=((PowerupMagnet)pg).mMachine;
					if(tempo.GetComponentInChildren<PowerupMagnet>()==null)
					{
						Debug.LogError("null PowerupMagnet "+tempo.name);
					}
				}
				else if(pg.GetType()==typeof(PowerupOverwhelm))
				{
					robj.classType=ClassType.OVERWHELM;
					robj.machine=((PowerupOverwhelm)pg).mMachine;
					if(tempo.GetComponentInChildren<PowerupOverwhelm>()==null)
					{
						Debug.LogError("null PowerupOverwhelm "+tempo.name);
					}
				}
				else if(pg.GetType()==typeof(PowerupShield))
				{
					robj.classType=ClassType.SHIELD;
					robj.machine=((PowerupShield)pg).mMachine;
					if(tempo.GetComponentInChildren<PowerupShield>()==null)
					{
						Debug.LogError("null PowerupShield "+tempo.name);
					}
				}
				else if(pg.GetType()==typeof(PowerupSpeed))
				{
					robj.classType=ClassType.SPEED;
					robj.machine=((PowerupSpeed)pg).mMachine;
					if(tempo.GetComponentInChildren<PowerupSpeed>()==null)
					{
						Debug.LogError("null PowerupSpeed "+tempo.name);
					}
				}
				else if(pg.GetType()==typeof(PowerupPlayerHp))
				{
					robj.classType=ClassType.HP;
					robj.num=((PowerupPlayerHp)pg).mNum;
					if(tempo.GetComponentInChildren<PowerupPlayerHp>()==null)
					{
						Debug.LogError("null PowerupPlayerHp "+tempo.name);
					}	
				}
				else if(pg.GetType()==typeof(PowerupDragonMissile))
				{
					robj.classType=ClassType.SCORE;
					robj.num=((PowerupDragonMissile)pg).Score;
					if(tempo.GetComponentInChildren<PowerupDragonMissile>()==null)
					{
						Debug.LogError("null PowerupDragonMissile "+tempo.name);
					}	
				}
				
			}
			else
			{
				// Reached only when there is neither a land script nor a powerup.
				if(srotate!=null && tempo.GetComponentInChildren<wlSeflRotate>()==null)
				{
					Debug.LogError("null wlSeflRotate "+tempo.name);
				}
				//rockfall
				RockFall fall=o.GetComponentInChildren<RockFall>();
				if(fall!=null)
				{
					robj.classType=ClassType.ROCKFALL;
					robj.machine=fall.mLandEffect;
					robj.offset=fall.mEffectPos;
					robj.startDistance=fall.fStartDistance;
					robj.duration=fall.fTime;
					if(tempo.GetComponentInChildren<RockFall>()==null)
					{
						Debug.LogError("null RockFall "+tempo.name);
					}
				}
				else
				{
					//random
					wlRandomObj[] randobj= o.GetComponentsInChildren<wlRandomObj>(true);
					if(randobj.Length>0)
					{
						robj.classType=ClassType.RANDOM;
						robj.mRandObjs=new List<string>();
						robj.mRandOdds=new List<float>();
						for (int ttt=0;ttt<randobj[0].mObjs.Count;ttt++)
						{
							if(randobj[0].mObjs[ttt]==null)
							{
								robj.mRandObjs.Add(null);
							}
							else
								robj.mRandObjs.Add(randobj[0].mObjs[ttt].name);
						}
						robj.mRandOdds.AddRange(randobj[0].mOdds);
					}
				}
			}
		}
		
		//animation
		Animation myanimation=o.GetComponent<Animation>();
		if(myanimation!=null)
		{
			robj.animation=myanimation.clip.name;
		}
		
		return robj;
	}
	
	
	/// <summary>
	/// After StageManager reports the task over, FLY, OVERWHELM and SPEED records are not used; all
	/// other records are.
	/// </summary>
	public bool CanUse()
	{
		//task over
		if(StageManager.Instance.GetTaskOver())
		{
			if(classType==ClassType.FLY||
			   classType==ClassType.OVERWHELM||
			   classType==ClassType.SPEED
			   )
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// With USE_STATIC_SCENE it instantiates the pooled "map" prefab by name; otherwise it spawns
	/// by objType from MapObjPool and refreshes the disabled path mark. Both paths restore the
	/// collider box, name and scale.
	/// </summary>
	public GameObject CreateSceneObj()
	{
		GameObject o=null;
		if(RegionManager.Instance.USE_STATIC_SCENE)
		{
			o= UnityEngine.Object.Instantiate(wlPool.GetObj("map",prefabName), position, rotation) as GameObject;
		}
		else
		{
			o=RegionManager.Instance.MapObjPool.SpawnExchange(objType,position,rotation,scale);
			wlPathMark mark=o.GetComponent<wlPathMark>();
			if(mark!=null)
			{
				mark.enabled=false;
				mark.fPathDistance=pathDistance;
				mark.fPercent=pathPercent;
			}
		}
		BoxCollider collider=o.GetComponent<BoxCollider>();
		if(collider!=null)
		{
			collider.center=offset;
			collider.size=rotate;
		}
		o.name=prefabName;
		o.transform.localScale=scale;
		return o;
	}
	
	/// <summary>
	/// Spawns the object, either a weighted random pick or the stored prefab. It then restores
	/// collider, animation, rotation and path state, and finally configures the component chosen by
	/// classType. prefabs is only read for static records.
	/// </summary>
	public GameObject Create(List<GameObject> prefabs = null)
	{
		GameObject gameObj=null;
		
		//new random
		if(classType==ClassType.RANDOM)
		{
			// Weighted pick: odds [1, 3] with r3 = 0.5 give cumulative 0.25, then 1.0, so index 1
			// is chosen. A null or empty name, or no pick at all, returns null and spawns nothing.
			float all=0;
			for (int i=0; i<mRandOdds.Count; i++) {
				all+=mRandOdds[i];
			}
			float r3=UnityEngine.Random.value;
			float cur=0;
			string mobj=null;
			for (int i=0; i<mRandObjs.Count; i++) {
				cur+=mRandOdds[i]/all;
				if(cur>r3)
				{
					if(mRandObjs[i]==null || mRandObjs[i]==string.Empty)
						return null;
					mobj=mRandObjs[i];
					break;
				}
			}
			if(mobj==null || mobj==string.Empty)
			{
				return null;
			}
			else
			{
				gameObj=RegionManager.Instance.MapObjPool.Spawn(mobj,position,rotation,scale);
			}
		}
		else
		{
			// Static records bypass the pool and need prefabs to hold an entry at objType.
			if (isStatic)
			{
                gameObj = wlPool.InstantiateStatic(prefabs[objType], position, rotation);
                gameObj.transform.localScale = scale;
            }
            else
            {
				gameObj=RegionManager.Instance.MapObjPool.SpawnExchange(objType,position,rotation,scale);
            }
		}
		wlUtil.EnableCollider(gameObj);
		// Writes the captured center and size back for scene objects, Cube prefabs and the numeric
		// type check, matching the factories that captured a collider box.
		if(type==RegionType.SCENEOBJ || (int)type==0 || prefabName.CompareTo("Cube")==0)
		{
			//repos collider
			BoxCollider collider=gameObj.GetComponent<BoxCollider>();
			if(collider!=null)
			{
				collider.center=offset;
				collider.size=rotate;
			}
		}
		gameObj.name=prefabName;

		//因为是使用内存池了 要手动停止动画 不然会重用之前的动画
		iTween.Stop(gameObj);
		// Restarts the stored clip at normal speed; the name must exist on the spawned Animation.
		if(animation!=string.Empty && gameObj.GetComponent<Animation>()!=null)
		{
			gameObj.animation.Play(animation);
			gameObj.animation[animation].speed=1.0f;
		}
		
		if(isRotate)
		{
			// Assumes the spawned object has a wlSeflRotate whenever isRotate was captured.
			wlSeflRotate srot=gameObj.GetComponentInChildren<wlSeflRotate>();
			srot.enabled=true;
			srot.mEuler=rotate;
		}
		
		if(canMove)
		{
			// Moving objects need a wlPathMovObj: a plain wlPathMark is destroyed and replaced,
			// and trigger links are cleared on the pooled instance.
			wlPathMovObj oldmov=gameObj.GetComponent<wlPathMovObj>();
			if(oldmov==null)
			{
				wlPathMark oldmark=gameObj.GetComponent<wlPathMark>();
				if(oldmark!=null)
				{
					GameManager.Instance.DestroyObj(oldmark);
				}
				oldmov=gameObj.AddComponent<wlPathMovObj>();
			}
			oldmov.enabled=true;
			oldmov.mTriggerLink=null;
			oldmov.fPathDistance=pathDistance;
			oldmov.fPercent=pathPercent;
			oldmov.fStartDistance=startDistance;
			oldmov.fSpeed=moveSpeed;
		}
		else
		{
			wlPathMark pm=gameObj.GetComponent<wlPathMark>();
			if(pm!=null)
			{
				// wlPathMovObj derives from wlPathMark, so a pooled mover that is stationary here
				// is disabled with zero speed and start distance while its placement is still
				// updated.
				if(pm.GetType()==typeof(wlPathMark))
				{
					pm.enabled=true;
					pm.fPathDistance=pathDistance;
					pm.fPercent=pathPercent;
				}
				else if(pm.GetType()==typeof(wlPathMovObj))
				{
					pm.enabled=false;
					((wlPathMovObj)pm).fSpeed=0;
					((wlPathMovObj)pm).fStartDistance=0;
					pm.fPathDistance=pathDistance;
					pm.fPercent=pathPercent;
				}
			}
		}
		// Each case enables its component and writes back the fields captured for that class type.
		// NORMAL enables every box collider, including inactive children. RANDOM has no case, so a
		// random spawn gets only the shared setup above.
		switch(classType)
		{
			case ClassType.NORMAL:
				BoxCollider[] cs=gameObj.GetComponentsInChildren<BoxCollider>(true);
				foreach(BoxCollider c in cs)
				{
					c.enabled=true;
				}
				break;
			case ClassType.LANDACC:
				LandAcc landacc=gameObj.GetComponentInChildren<LandAcc>();
				landacc.enabled=true;
				landacc.mSpeed=speed;
				landacc.mDuration=duration;
				break;
			case ClassType.LANDJUMP:
				LandJump landjump=gameObj.GetComponentInChildren<LandJump>();
				landjump.enabled=true;
				landjump.mVelocity=velocity;
				// The jump target is found by child name and moved to the captured offset from the
				// jump object.
				GameObject target=wlUtil.Find(gameObj,"jump_end");
				if(target!=null)
				{
					landjump.mTarget=target;
					landjump.mTarget.transform.position=landjump.gameObject.transform.position+offset;
				}
				break;
			case ClassType.LANDQTE:
				LandQTE landqte=gameObj.GetComponentInChildren<LandQTE>();
				landqte.enabled=true;
				landqte.mOperation=(QTEManager.EN_OPERATION)itemid;
				landqte.des=animation;
				landqte.tutorial=num;
				break;
			case ClassType.LANDROPEWAY:
				LandRopeway landropeway=gameObj.GetComponentInChildren<LandRopeway>();
				landropeway.enabled=true;
				landropeway.mRopewaySpeed=speed;
				landropeway.mAnimationName=animation;
				landropeway.mDistance=duration;
				landropeway.mFallLane=num;
				landropeway.mSling2=mSling2;
				break;
			case ClassType.LANDINTRO:
				LandIntro landIntro=gameObj.GetComponentInChildren<LandIntro>();
				landIntro.enabled = true;
				landIntro.Orientation = (UIManager.EN_ORIENTATION)itemid;
				landIntro.tutorial = num;
				landIntro.text = text;
				landIntro.IsFindPrecious = bValue;
				landIntro.BoxWidth = BoxWidth;
				landIntro.BoxHeight = BoxHeight;
				landIntro.LabelWidth = LabelWidth;
				landIntro.LabelHeight = LabelHeight;
				landIntro.BoxPos = offset;
				landIntro.HandPos = rotate;
				break;
			case ClassType.MINIGAME:
				PowerupMiniGame pminigame=gameObj.GetComponentInChildren<PowerupMiniGame>();
				pminigame.enabled=true;
				pminigame.mGameName=text;
				break;
			case ClassType.CHANGEMAP:
				PowerupChangeMap pchangemap=gameObj.GetComponentInChildren<PowerupChangeMap>();
				pchangemap.enabled=true;
				pchangemap.mMapId=itemid;
				break;
			case ClassType.CHEST:
				PowerupChest pchest=gameObj.GetComponentInChildren<PowerupChest>();
				pchest.enabled=true;
				pchest.mNum=num;
				break;
			case ClassType.DOUBLEGOLD:
				PowerupDoubleGold pdgold=gameObj.GetComponentInChildren<PowerupDoubleGold>();
				pdgold.enabled=true;
				pdgold.mMachine=machine;
				break;
			case ClassType.FLY:
				PowerupFly pfly=gameObj.GetComponentInChildren<PowerupFly>();
				pfly.enabled=true;
				pfly.mMachine=machine;
				break;
			case ClassType.GOLD:
				PowerupGold pgold=gameObj.GetComponentInChildren<PowerupGold>();
				pgold.enabled=true;
				pgold.mNum=num;
				break;
			case ClassType.GUN:
				PowerupGun pgun=gameObj.GetComponentInChildren<PowerupGun>();
				pgun.enabled=true;
				pgun.mGun=machine;
				pgun.mBullet=bullet;
				break;
			case ClassType.ITEM:
				PowerupItem pitem=gameObj.GetComponentInChildren<PowerupItem>();
				pitem.enabled=true;
				pitem.mId=itemid;
				pitem.mNum=num;
				break;
			case ClassType.CLEANER:
				PowerupMagnet pmag=gameObj.GetComponentInChildren<PowerupMagnet>();
				pmag.enabled=true;
				pmag.mMachine=machine;
				break;
			case ClassType.OVERWHELM:
				PowerupOverwhelm povw=gameObj.GetComponentInChildren<PowerupOverwhelm>();
				povw.enabled=true;
				povw.mMachine=machine;
				break;
			case ClassType.SHIELD:
				PowerupShield psheild=gameObj.GetComponentInChildren<PowerupShield>();
				psheild.enabled=true;
				psheild.mMachine=machine;
				break;
			case ClassType.SPEED:
				PowerupSpeed pspeed=gameObj.GetComponentInChildren<PowerupSpeed>();
				pspeed.enabled=true;
				pspeed.mMachine=machine;
				break;
			case ClassType.HP:
				PowerupPlayerHp pHp=gameObj.GetComponentInChildren<PowerupPlayerHp>();
				pHp.enabled=true;
				pHp.mNum=num;
				break;
			case ClassType.SCORE:
				PowerupDragonMissile score=gameObj.GetComponentInChildren<PowerupDragonMissile>();
				score.enabled=true;
				score.Score=num;
				break;
			case ClassType.ROCKFALL:
				RockFall rockfall=gameObj.GetComponentInChildren<RockFall>();
				rockfall.enabled=true;
				rockfall.mLandEffect=machine;
				rockfall.mEffectPos=offset;
				rockfall.fStartDistance=startDistance;
				rockfall.fTime=duration;
				break;
		}
		return gameObj;
	}
}
