/*
 * Runs a leaf-hopping mini game through the MiniGame overrides. Init spawns the boss and a
 * camera-mounted collider, and narrows the lanes. UpdateLogic waits in Start until the player is
 * far enough into region "land64_3", then lays out the leaf grid and pauses until the first tap.
 * UpdateInput turns taps on the front leaf into jumps, which ForwardObject advances in small
 * steps, and turns taps on water into falls, which CalculatePlayerPosition animates. UpdateCamera
 * scrolls the camera and the boss attached to it. Either the boss weapon's touch or the missile
 * hitting the boss ends in GameOver's arc, and then Destroy runs.
 */
using obbedor.core;
using UnityEngine;
using System.Collections.Generic;
using System;
using obbedor.util;
using obbedor.pool;

public class TouchLeaf : MiniGame
{
	/// <summary>
	/// Start: the camera rises while the boss closes in, and no leaves exist yet. Play: leaves are
	/// tapped. End: reached after the ending arc, where every update does nothing.
	/// </summary>
	private enum GameState
	{
		Start,
		Play,
		End
	}
	
	
	/// <summary>
	/// Used for the gap from the player's path point to the first leaf row and for the length of
	/// the first jump; mLeafSpacing is used for every later row and jump.
	/// </summary>
	private const float mFirstLeafSpacing = 2.5f;
	private const float mLeafSpacing = 1.8f;
	private GameState mState = GameState.Start;
	
	//游戏状态
	private bool mIsPause = false;
	
	//特征物
	private GameObject mBoss;
	private GameObject mBossWeapon;
	private GameObject mBaffle;
	
	private Vector3 mPosition;
	private Quaternion mRotation;
	private Vector3 mNothing;

	private Player mPlayer;
	private float mHeight;
	private bool mIsNeedHidePlayer;
	private float mDistance;
	private CameraController mCamera;
	
	private Transform mBossField;
	
	private bool mPlayerInElectric = false;
	private bool mIsGameOverByEle = false;
	/// <summary>
	/// Electric countdown in seconds. UpdateLogic compares it to its start value to run the shock
	/// setup only on the first frame.
	/// </summary>
	private float mElectricTime = 0.3f;
	
	//摄像机移动速度
	public float mLeafNumToMaxSpeed = 35.0f;
	public float mMaxCameraSpeed = 6;
	public float mInitialCameraSpeed = 3;
	//boss
	private float mBossPlayerDis = 6.0f;
	private float mBossWeaponTime = 1.0f;
	//下个region次序
	private int mRegionOrder = 1;
	//游戏结束游戏条件
	public int mEndGameNum = 50;
	//加分
	private int mScore = 10;
	/// <summary>
	/// Per-lane position of the newest leaf row. CreateLeaf seeds it from the last pattern's front
	/// row, and AddLeaf advances it so new patterns continue the grid.
	/// </summary>
	private Vector3[] mLastPos;
	/// <summary>
	/// Leaves not yet landed on, in creation order. Only index 0 accepts a tap. priHeye is the leaf
	/// the player stands on.
	/// </summary>
	private List<GameObject> heyeList;
	private GameObject priHeye;
	private Transform mArale;
	private bool mJumped = false;
	/// <summary>
	/// Leaves retired since the last AddLeaf. Every third one adds a pattern, and counting stops
	/// once mEndGameNum leaves exist.
	/// </summary>
	private int HeyeDesCount = 0;
	private int mHeyeCreCount = 0;
	
	private float mCameraSpeed = 0;
	private float mStepDistance = 0;
	
	//游戏结束掉下去
	private float mGameEndHeght = 10;
	private int mJumpLeafCount = 0;
	private bool mIsFallIntoWater = false;
	private Vector3 mFallLastPosition;
	private Vector3 mFallNowPosition;
	/// <summary>
	/// Progress of the two fall phases in CalculatePlayerPosition, advanced at 5 per second.
	/// </summary>
	private float mPercent = 0;
	private bool mIsFalled = false;
	private bool mIsNeedLoseHp;
	private GameObject mEffect;
	private float mBossWaitTime = 2.8f;
	private bool mInGameEnd = false;
	private BoxCollider mBossCollider;
	
	//游戏结束由地图动画控制
	private Vector3 mGameEndNowPos;
	private Vector3 mGameEndLastPos;
	private float mEndPercent;
	
	private float mLaneWidth;
	
	//攻击Boss
	private GameObject mMissile;
	private GameObject mMissileEffect;
	private GameObject mMissileTail;
	
	private bool mInAttackBoss = false;
	private bool mInAttackBossEnd = false;
	private float mAttackBossWaitTime = 1.8f;
	private float mAttackBossEndWaitTime = 0.5f;
	
	/// <summary>
	/// Reapplied to every leaf taken from wlPool, because LeafDis leaves retired leaves at zero
	/// scale.
	/// </summary>
	private Vector3 mLeafScale;
	
	public override bool IsTakePlayerControl() {
		return (mState == GameState.Play);
	}

	public override bool IsTakeCameraControl() {
		return true;
	}

	/// <summary>
	/// While true, the position comes from CalculatePlayerPosition during a fall or the ending arc.
	/// </summary>
	public override bool IsTakePositionControl() {
		return (mIsFallIntoWater || mInGameEnd);
	}

	public override bool IsTakeContactYControl() {
		//fall into water， the default y is 0, if don't take the control of y, the player position will be wrong
		return mIsFalled;
	}
	
	public override bool IsTakeCollideControl() {
		return true;
	}
	
	/// <summary>
	/// The ending arc adds 0.02 per call, about 50 calls. It lerps from the player's spot to region
	/// 2's start point raised by 1.5, and adds a tent-shaped height that peaks at mGameEndHeght
	/// halfway; for example, 0.25 gives 10 * 0.25 * 2 = 5. The fall first lerps to the tapped water
	/// point over 0.2 s. It then splashes, sinks 2 units over 0.2 s, and holds the player hidden
	/// offset under and ahead until mPercent reaches 5, about 0.8 s more. Finally it returns the
	/// player to the landing point.
	/// </summary>
	public override Vector3 CalculatePlayerPosition() {
		Vector3 targetPos;
		if (mInGameEnd) {
			mEndPercent += 0.02f;
			float w = 0;
			// Clamping to exactly 1 lets the equality test below end the arc.
			if (mEndPercent >= 1) {
				mEndPercent = 1;
			}
			targetPos = Vector3.Lerp(mGameEndNowPos, mGameEndLastPos, mEndPercent);
			if (mEndPercent <= 0.5f) {
				w = mGameEndHeght * mEndPercent * 2;
			} else {
				w = mGameEndHeght * (1 - mEndPercent) * 2;
			}
			targetPos += new Vector3(0, w, 0);
			if (mEndPercent == 1) {
				mInGameEnd = false;
				// Undo GameOver's reparenting before Destroy tears the game down.
				mCamera.transform.parent = mArale;
				mCamera.transform.localScale = Vector3.one;
				mPlayer.MoveOnLeaf(0, false);
				mPlayer.TouchLeafEnd();
				
				mState = GameState.End;
				UIManager.Instance.mGameMainScript.mTaskProgressBar.SetActive(true);
				mPlayer.mAnimation.CrossFade("run", 0.1f);
				Destroy();
			}
		} else if (!mIsFalled) {
			mPercent += Time.deltaTime * 5;
			if (mPercent >= 1) {
				mPercent = 1;
			}
			targetPos = Vector3.Lerp(mFallNowPosition, mFallLastPosition, mPercent);
			if (mPercent == 1) {
				mIsFalled = true;
				mPercent = 0;
				// The phase-two start is the actual position after the first lerp.
				mFallNowPosition = mPlayer.transform.position;
			}
		} else {
			if (mIsNeedLoseHp) {
				mEffect = Instantiate(mPlayer.mFallWaterEffect, mFallLastPosition + new Vector3(0, 0.1f, 0), Quaternion.identity) as GameObject;
				mIsNeedLoseHp = false;
				mIsNeedHidePlayer = true;
			}
			
			mPercent += Time.deltaTime * 5;
			if (mPercent <= 1) {
				targetPos = Vector3.Lerp(mFallNowPosition, mFallLastPosition + new Vector3(0, -2, 0), mPercent);
			} else if (mPercent < 5) {
				if (mIsNeedHidePlayer) {
					mPlayer.HidePlayer();
					mIsNeedHidePlayer = false;
				}
				targetPos = mFallLastPosition + new Vector3(0, -2, 10);
			} else {
				mPercent = 0;
				mPlayer.mAnimation.CrossFade("stand", 0.1f);
				mIsFallIntoWater = false;
				mIsFalled = false;
				Destroy(mEffect);
				targetPos = mFallNowPosition;
				mPlayer.FlickerPlayer(1f);
				// Re-enabled here after UpdateInput disabled it for the fall, so the weapon cannot
				// shock during the fall.
				mBossCollider.enabled = true;
			}
		}

		return targetPos;
	}
	
	/// <summary>
	/// Places the boss in the centre lane, 10 units behind the player's path point. Its weapon
	/// child is found by name, and that child's BoxCollider is what UpdateCollide and the fall
	/// logic toggle.
	/// </summary>
	public void CreatBoss() {
		Vector3 willPos = new Vector3();
		Quaternion willAng = new Quaternion();
		Vector3 willUpdir = new Vector3();
		RegionManager.Instance.GetPositionRotation(Player.Instance.GetDistance(), 
			ref willPos, ref willAng, ref willUpdir);
		willPos = Player.Instance.GetLanePosition(0, willPos, willAng) + willAng * new Vector3(0, 0, -10);
		
		mBoss = Instantiate(GameManager.Instance.mMiniGameBoss, willPos, mPlayer.transform.rotation) as GameObject;
		mBossWeapon = wlUtil.Find(mBoss, "pref_missile_electrical");
		mBossCollider = mBossWeapon.GetComponent<BoxCollider>();
	}

	/// <summary>
	/// The current lane width is saved so Destroy can restore it; 1.6 is then used by
	/// GetLanePosition for the leaf lanes. The leaf prefab scale is read here, before any leaf is
	/// spawned.
	/// </summary>
	public override void Init() {
		mState = GameState.Start;
		mPlayer = Player.Instance;
		mBossField = GameObject.Find("BossField").transform;
		mCamera = mPlayer.mCamera;
		mHeight = 3;
		mDistance = 0;
		mCameraSpeed = mInitialCameraSpeed;
		mLastPos = new Vector3[3];
		
		RegionManager.Instance.StartMiniRegion();
		
		heyeList = new List<GameObject>();
		HeyeDesCount = 0;
		mStepDistance = 0;
		mPercent = 0;
		mEndPercent = 0;
		mBossWaitTime = 2.8f;
		
		mIsFallIntoWater = false;
		
		CreatBoss();
		UIManager.Instance.mGameMainScript.HideBuyItems();
		CreateBaffle();
		
		mLaneWidth = mPlayer.GetLaneWidth();
		
		mPlayer.SetLaneWidth(1.6f);
		
		UIManager.Instance.mGameMainScript.mTaskProgressBar.SetActive(false);
		
		mLeafScale = GameManager.Instance.mLeaf.transform.localScale;
		
		//锁定运行模式就取消掉战斗
		if (mPlayer.mIsInCreateBoss) {
			RegionManager.Instance.mNeedToBattle = false;
			RegionManager.Instance.EndBattleRegion();
		}
		Player.Instance.UnEquipAll();
	}

	public override bool CanBattleBoss() {
		return false;
	}
	
	/// <summary>
	/// An empty object with a BoxCollider, carried 1.4 units in front of the camera on the
	/// "terrain" layer. A tap ray that hits it counts as a terrain hit that is not the front leaf,
	/// so that tap neither jumps nor falls.
	/// </summary>
	private void CreateBaffle() {
		mBaffle = Instantiate(GameManager.Instance.mEmptyObj, Vector3.zero, Quaternion.identity) as GameObject;
		mBaffle.transform.parent = mCamera.transform;
		mBaffle.transform.localPosition = new Vector3(0.395f, 0.75f, 1.4f);
		mBaffle.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		mBaffle.transform.localScale = new Vector3(0.1f, 0.1f, 0.0f);
		mBaffle.layer = LayerMask.NameToLayer("terrain");
		mBaffle.tag = "earth";
		mBaffle.AddComponent<BoxCollider>();
	}
	
	/// <summary>
	/// Runs at the end of the arc or from outside. It restores the lane width and undoes the camera
	/// reparenting and electric scaling if they are still active. Pooled objects go back through
	/// wlPool; instantiated ones are destroyed. The component is destroyed last.
	/// </summary>
	public override void Destroy() {
		mPlayer.SetLaneWidth(mLaneWidth);
		
		if (mInGameEnd) {
			mCamera.transform.parent = mArale;
			mCamera.transform.localScale = Vector3.one;
			mPlayer.TouchLeafEnd();
		}
		
		if (mPlayerInElectric) {
			iTween.Stop(mPlayer.gameObject, "Scaleto");
			mPlayer.transform.localScale = Vector3.one;
			mPlayer.mRoleElectrical.SetActive(false);
		}
		if (mMissile != null) {
			wlPool.Destroy(mMissile);
		}
		if (mBaffle != null) {
			Destroy(mBaffle);
		}
		if (priHeye != null) {
			wlPool.Destroy(priHeye);
		}
		if (mBoss != null) {
			Destroy(mBoss);
		}
		if (mMissileEffect != null) {
			Destroy(mMissileEffect);
		}
		for (int i = 0; i < heyeList.Count; i++) {
			wlPool.Destroy(heyeList[i]);
		}
		
		Destroy(this);
	}
	
	public override void Revive() {
		
	}
	
	public override void Dead() {
		
	}
	
	/// <summary>
	/// The Start-to-Play switch fires at 0.168 of region 1's path length, and only when that region
	/// is "land64_3". mIsPause then freezes logic and camera but not input, so the first tap can
	/// resume play.
	/// </summary>
	public override void UpdateLogic() {
		if (mPlayer.isPause || mIsPause) {
			return;
		}
		switch (mState) {
			case GameState.Start:
				if (RegionManager.Instance.GetRegion(1).name.Contains("land64_3")
	           && (mPlayer.GetDistance() / RegionManager.Instance.GetRegion(1).GetPathPoint().GetLength()) >= 0.168f) {
					mBossWeapon.transform.localScale = new Vector3(0.007f, 0.007f, 0.007f);
					
					mState = GameState.Play;
					mPlayer.mAnimation.CrossFade("stand", 1);
					
					CreateLeaf();
					mIsPause = true;
					UIManager.Instance.ShowHandClick(heyeList[0].gameObject);
				}
				break;
			case GameState.Play:
				if (mPlayerInElectric){
					// On the first electric frame, stop the jump motion and start a fast ping-pong
					// scale on the player.
					if (mElectricTime == 0.3f){
						iTween.Stop(mPlayer.gameObject, "MoveBy");
						mPlayer.ShowPlayer();
						iTween.ScaleTo(mPlayer.gameObject,
						               iTween.Hash("scale", new Vector3(1.35f, 1.35f, 1.35f),
						             	"time",0.02f,
						           		"loopType", "pingPong"));
					}
					
					mElectricTime -= Time.deltaTime;
					if (mElectricTime <= 0) {
						// Order 3 makes the next region "land63_3". The boss is detached from the
						// camera so it stops following.
						mRegionOrder = 3;
						RegionManager.Instance.StartMiniRegion();
						GameOver();
						
						iTween.Stop(mPlayer.gameObject, "Scaleto");
						mPlayer.transform.localScale = Vector3.one;
						
						mPlayerInElectric = false;
						mPlayer.mRoleElectrical.SetActive(false);
						mBoss.transform.parent = null;
					}
				}
				break;
			case GameState.End:
				break;
		}
	}

	/// <summary>
	/// Starts the ending arc from the player's spot to region 2's first point. The player's path
	/// distance is set to the end of region 1 to match that landing. The camera is moved under the
	/// player, and its old parent is kept in mArale for CalculatePlayerPosition or Destroy to
	/// restore.
	/// </summary>
	public void GameOver() {
		mGameEndNowPos = mPlayer.transform.position;
		mGameEndLastPos = RegionManager.Instance.GetRegion(2).GetPosition(0);
		mGameEndLastPos = new Vector3(mGameEndLastPos.x, mGameEndLastPos.y + 1.5f, mGameEndLastPos.z);
		
		mInGameEnd = true;
		mPlayer.mDistanceOnPath = RegionManager.Instance.GetRegion(1).GetPathPoint().GetLength();
		
		mArale = mCamera.transform.parent;
		mCamera.transform.parent = mPlayer.transform;
		mCamera.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Unlike the other updates, this ignores mIsPause, so the hand-click prompt can be answered.
	/// </summary>
	public override void UpdateInput() {
		if (mPlayer.isPause) {
			return;
		}
		switch (mState) {
			case GameState.Start:
				break;
			case GameState.Play:
				if (Input.GetMouseButtonDown(0) && !mJumped && !mIsFallIntoWater && !mPlayerInElectric & !mInGameEnd && !mInAttackBoss && !mInAttackBossEnd) {
					Vector3 vec = Input.mousePosition;
					Camera camera = mCamera.GetComponent<Camera>();
					Ray ray = camera.ScreenPointToRay (vec);
					int heyeLayer = (1 << LayerMask.NameToLayer("heye"));
					int terrain = (1 << LayerMask.NameToLayer("terrain"));
					RaycastHit hit;
					float far = 100.0f;
					// Leaves are matched on the "terrain" mask. The "heye" mask is tried only when
					// no terrain collider was hit.
					bool b1 = Physics.Raycast(ray, out hit, far, terrain);
					
					if (b1) {
						// Only the oldest remaining leaf counts; taps on leaves further ahead are
						// ignored.
						if (hit.collider.gameObject == heyeList[0]) {
							GameObject ob = wlPool.Instantiate(GameManager.Instance.mLeafEffect, heyeList[0].transform.position, Quaternion.identity);
							wlPool.Destroy(ob, 2);		
							
							mIsPause = false;
							UIManager.Instance.StopHandClick();
							
							mJumpLeafCount ++;
							// The missile was spawned beside leaf number mEndGameNum, so landing
							// count equal to it fires the missile.
							if (mJumpLeafCount == mEndGameNum) {
								AttackBoss();
							}
							
							//设置摄像机速度
							if (mCameraSpeed < mMaxCameraSpeed) {
								mCameraSpeed = (mMaxCameraSpeed - mInitialCameraSpeed) / (mLeafNumToMaxSpeed * mLeafNumToMaxSpeed) * (mJumpLeafCount * mJumpLeafCount) + mInitialCameraSpeed;
								if (mCameraSpeed > mMaxCameraSpeed) {
									mCameraSpeed = mMaxCameraSpeed;
								}
							}
							
							Camera uiCam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("ui"));
							Vector3 screenPoint = uiCam.ScreenToWorldPoint(vec);
							UIManager.Instance.mGameMainScript.ShowAddScoreEffect(mScore, screenPoint, false);
							mPlayer.AddScore(mScore);
							mJumped = true;
							
							// The leaf's name holds its lane offset, -1, 0 or 1, set when it was
							// spawned.
							mPlayer.MoveOnLeaf(int.Parse(heyeList[0].name), true);
							mPlayer.Jump(16, false);
							
							// The leaf just left shrinks away. The very first jump has no previous
							// leaf, so HeyeDesCount starts only from the second.
							if (priHeye != null) {
								LeafDis(priHeye);
								if (mHeyeCreCount < mEndGameNum) {
									HeyeDesCount ++;
								}
							}
							
							priHeye = heyeList[0];
							heyeList.RemoveAt(0);
							
							// Three retirements trigger one 9-cell pattern, keeping rows ahead of
							// the player.
							if (HeyeDesCount >= 3) {
								HeyeDesCount = 0;
								AddLeaf();
							}
						}
					} else {
						// While waiting for the first tap, a miss cannot drop the player into the
						// water.
						if (mIsPause) {
							break;
						}
						bool b = Physics.Raycast(ray, out hit, far, heyeLayer);
						if (b) {					
							// The weapon collider stays off until the fall ends, so the boss
							// cannot shock a falling player.
							mBossCollider.enabled = false;
							mFallLastPosition = hit.point;
							mFallNowPosition = mPlayer.transform.position;
							mIsFallIntoWater = true;
							mScore = 10;
							mPlayer.Jump(16, false);
							
							mIsNeedLoseHp = true;
						}
					}
				}
				break;
			case GameState.End:
				break;
		}
	}
	
	/// <summary>
	/// Loops one full turn per 7 seconds around y, in a random direction. ForwardObject stops it
	/// when the player lands.
	/// </summary>
	public void RotateLeaf(GameObject o) {
		int times = 1;
		if (UnityEngine.Random.Range(0.0f, 1f) > 0.5f) {
			times = -times;
		}
		iTween.RotateBy(o, iTween.Hash("y", times, "time", 7f, 
			"easeType", iTween.EaseType.linear, "loopType", "loop"));
	}

	/// <summary>
	/// Builds three random 3x3 patterns from DataLeaf, where check[m] == 1 marks a leaf. Cells run
	/// m = 8 down to 0 while j cycles 2, 1, 0, so m = 8 sits in lane +1 and gets the name "1".
	/// After every third cell the row moves forward: from 2.5, 9 rows reach 2.5 + 8 * 1.8 = 16.9.
	/// Because 9 cells per pattern keep j in step, the third pattern's front row is copied into
	/// mLastPos.
	/// </summary>
	public void CreateLeaf() {
		Vector3 willPos = new Vector3();
		Quaternion willAng = new Quaternion();
		Vector3 willUpdir = new Vector3();
		RegionManager.Instance.GetPositionRotation(Player.Instance.GetDistance(), 
			ref willPos, ref willAng, ref willUpdir);
		
		Vector3[] v1 = new Vector3[3];
		float i = mFirstLeafSpacing;
		
		for (int k = 0; k < 3; k ++) {
			v1[k] = Player.Instance.GetLanePosition(k - 1, willPos, willAng);
			// Leaves sit 0.3 below the lane path points.
			v1[k] += new Vector3(0, -0.3f, 0);
		}
		
		int len = DataManager.Instance.dataLeaf.mList.Count;
		int j = 2;
		for (int k = 0; k < 3; k ++) {
			int num = UnityEngine.Random.Range(0, len);
			DataLeaf.Leaf data = DataManager.Instance.dataLeaf.mList[num];
			
			for (int m = 8; m >= 0; m --) {
				if (m < 3 && k == 2) {
					mLastPos[m] = v1[j] + willAng * new Vector3(0, 0, i);
				}
				
				if (data.check[m] == 1) {
					float random = UnityEngine.Random.Range(0f, 360.0f);
					GameObject ob = wlPool.Instantiate(GameManager.Instance.mLeaf,
						v1[j] + willAng * new Vector3(0, 0, i), Quaternion.Euler(0, random, 0)*willAng);
					ob.transform.localScale = mLeafScale;
					
					RotateLeaf(ob);
					mHeyeCreCount ++;
					heyeList.Add(ob);
					ob.name = ((m % 3) - 1).ToString();
					
					//导弹
					if (mHeyeCreCount == mEndGameNum) {
						mMissile = wlPool.Instantiate(GameManager.Instance.mLeafMissile, v1[j] + willAng * new Vector3(0, 0.4f, i),
							Quaternion.Euler(0, 0, -90) * willAng);
						mMissileTail = wlUtil.Find(mMissile, "LeafMissileTail");
						break;
					}
				}
				
				j --;
				if (j == -1) {
					j = 2;
				}
				//每3个一列
				if (m == 6 || m == 3 || m == 0) {
					i += mLeafSpacing;
				}
			}
		}
	}
	
	//攻击Boss
	public void AttackBoss() {
		// Flies the missile along a five-segment curve for 3 s, oriented by the path rotation last
		// taken in Start. A 2.4 s ValueTo then calls _AttackBoss for the final dive. mInAttackBoss
		// blocks input while UpdateCamera tracks the missile, and the weapon is hidden so it
		// cannot shock the player.
		Vector3[] path = new Vector3[6];
		path[0] = mMissile.transform.position;
		path[1] = path[0] + (mRotation * new Vector3(-3.4f, 1.5f, 3.5f));
		path[2] = path[1] + (mRotation * new Vector3(5.5f, 2.1f, mFirstLeafSpacing));
		path[3] = path[2] + (mRotation * new Vector3(4.5f, 5.2f, -2.4f));
		path[4] = path[3] + (mRotation * new Vector3(-5.5f, 4f, 4.3f));
		path[5] = path[4] + (mRotation * new Vector3(0f, -6f, -7f));
		mBossWeapon.SetActive(false);
		//bosss 变弯曲，容易判断游戏结束
		mBoss.transform.parent = null;
		
		mInAttackBoss = true;
		mMissileTail.SetActive(true);
		mMissile.transform.rotation = Quaternion.Euler(0, 0, 90) * Quaternion.LookRotation(mBoss.transform.position - mMissile.transform.position);
		
		iTween.MoveTo(mMissile, iTween.Hash("path", path, "time", 3.0f, 
		                                    "easeType", iTween.EaseType.easeInOutSine, 
			"orienttopath", true, "looktime", 0.2f));
		                    
		iTween.ValueTo(mMissile, iTween.Hash("from", 0.0f, "to", 1.0f, "onupdate", "OnUpdate", "time", 2.4f,
			"onComplete", "_AttackBoss",
			"onCompleteTarget", this.gameObject));
	}
		
	/// <summary>
	/// Last step of the missile chain. It switches the camera to the end phase, which waits for
	/// mBoss to become null before calling GameOver.
	/// </summary>
	private void __AttackBoss() {
		mInAttackBoss = false;
		mInAttackBossEnd = true;
		mMissileEffect = Instantiate(GameManager.Instance.mLeafMissileEffect, mBoss.transform.position, Quaternion.identity) as GameObject;
		wlPool.Destroy(mMissile);
		mPlayer.KickFly(mBoss.gameObject);
	}

	/// <summary>
	/// A 0.7 s dive to just in front of the boss, then __AttackBoss.
	/// </summary>
	private void _AttackBoss() {
		iTween.MoveTo(mMissile, iTween.Hash("position", mBoss.transform.position + mRotation * new Vector3(0, 0.5f, 0.5f), "time", 0.7f,
			"easeType", iTween.EaseType.easeInQuad, "onComplete", "__AttackBoss", "onCompleteTarget", this.gameObject));
	}
	
	/// <summary>
	/// The leaf pops 5% larger, then eases back to zero over 0.3 s. It is passed through
	/// oncompleteparams so _LeafDis can return that exact object to the pool.
	/// </summary>
	public void LeafDis(GameObject o) {
		o.transform.localScale = o.transform.localScale * 1.05f;
		
		iTween.ScaleTo(o, 
			iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeInBack, "time", 0.3f,
				"oncomplete", "_LeafDis",
				"oncompletetarget", this.gameObject,
				"oncompleteparams", o)
			);
	}
	
	public void _LeafDis(GameObject o) {
		wlPool.Destroy(o);
	}

	/// <summary>
	/// Adds one random pattern that continues from mLastPos. The rows start one spacing past the
	/// last row, and the step runs only at m = 6 and 3, so the front row stays at the third row.
	/// For example, a last row at L gives rows at L + 1.8, L + 3.6 and L + 5.4, and mLastPos
	/// becomes L + 5.4.
	/// </summary>
	public void AddLeaf() {
		Vector3 willPos = new Vector3();
		Quaternion willAng = new Quaternion();
		Vector3 willUpdir = new Vector3();
		RegionManager.Instance.GetPositionRotation(Player.Instance.GetDistance(), 
			ref willPos, ref willAng, ref willUpdir);
			
		float i = mLeafSpacing;
		
		int len = DataManager.Instance.dataLeaf.mList.Count;
		int j = 2;
		int num = UnityEngine.Random.Range(0, len);
		DataLeaf.Leaf data = DataManager.Instance.dataLeaf.mList[num];
		
		for (int m = 8; m >= 0; m --) {
			if (data.check[m] == 1) {
				float random = UnityEngine.Random.Range(0f, 360.0f);
					GameObject ob = wlPool.Instantiate(GameManager.Instance.mLeaf,
						mLastPos[j] + willAng * new Vector3(0, 0, i), Quaternion.Euler(0, random, 0)*willAng);
				ob.transform.localScale = mLeafScale;
				RotateLeaf(ob);
				mHeyeCreCount ++;
				if (mHeyeCreCount == mEndGameNum) {
					mMissile = wlPool.Instantiate(GameManager.Instance.mLeafMissile, mLastPos[j] + willAng * new Vector3(0, 0.4f, i),
						Quaternion.Euler(0, 0, -90) * willAng);
					mMissileTail = wlUtil.Find(mMissile, "LeafMissileTail");
				}
					
				heyeList.Add(ob);
				ob.name = ((m % 3) - 1).ToString();
			}
			
			if (m < 3) {
				// Per lane, the front row's position becomes the new base for the next AddLeaf.
				mLastPos[j] = mLastPos[j] + willAng * new Vector3(0, 0, i);
			}
			
			j --;
			if (j == -1) {
				j = 2;
			}
			//每3个一列
			if (m == 6 || m == 3) {
				i += mLeafSpacing;
			}
		}
	}

	/// <summary>
	/// In Start, the camera climbs from height 3 at 8 per second until 9 while pitching toward
	/// straight down, and mRotation is sampled each frame. In Play, it moves along that last
	/// sampled rotation at mCameraSpeed, except while the player lies in the water. It switches to
	/// missile tracking, the post-hit view or the ending view when those flags are set.
	/// </summary>
	public override void UpdateCamera() {
		if (mPlayer.isPause || mIsPause) {
			return;
		}
		switch (mState) {
			case GameState.Start:
				RegionManager.Instance.GetPositionRotation(mPlayer.GetDistance(), 
					ref mPosition, ref mRotation, ref mNothing);
				
				mBoss.transform.position = mPosition - mRotation * new Vector3(0, -1.2f, mBossPlayerDis);
				
				mPosition += mRotation * new Vector3(0, mHeight, mDistance - 5);
				
				if (mHeight < 9) {
					mHeight += Time.deltaTime * 8;
					mDistance += Time.deltaTime * 8;
				}
				
				if (mBossPlayerDis > 2.2f && mBossWeaponTime > 0) {
					mBossPlayerDis -= Time.deltaTime;
				} else if (mBossWeaponTime > 0){
					mBossWeaponTime -= Time.deltaTime;
					if (!mBossWeapon.activeSelf) {
						mBossWeapon.SetActive(true);
					}
					// The weapon grows only along x, from 0.007 by 0.007 per second, which over
					// the default 1 s doubles its length.
					mBossWeapon.transform.localScale = new Vector3(mBossWeapon.transform.localScale.x + Time.deltaTime * 0.007f, 0.007f, 0.007f);
				} else if (mBossPlayerDis < 3.5f) {
					mBossPlayerDis += Time.deltaTime * 2;
				}
				
				mCamera.transform.position = mPosition;
				float tmp = mCamera.transform.rotation.eulerAngles.y;
				float tmp1 = mCamera.transform.rotation.eulerAngles.z;
				mCamera.transform.rotation = Quaternion.Lerp(mCamera.transform.rotation, Quaternion.Euler(90, tmp, tmp1), Time.deltaTime * 4.0f);
				break;
			case GameState.Play:
				//特殊情况直接返回
				if (mPlayerInElectric) {
					return;
				}
				if (mInAttackBoss) {
					if (mAttackBossWaitTime >= 0) {
						mAttackBossWaitTime -= Time.deltaTime;
						mCamera.transform.rotation = Quaternion.Lerp(mCamera.transform.rotation, Quaternion.LookRotation(mMissile.transform.position - mCamera.transform.position), 0.09f);
					} else {
						mCamera.transform.localPosition = Vector3.Lerp(mCamera.transform.localPosition, mPlayer.transform.position + mRotation * new Vector3(8.6f, 2.22f, -3.98f), 0.005f);
						mCamera.transform.rotation =  Quaternion.LookRotation(mMissile.transform.position - mCamera.transform.position);
					}
					return;
				}
				if (mInAttackBossEnd) {
					// The untouched wait time marks the first frame after the hit, so the next
					// region is requested once.
					if (mAttackBossEndWaitTime == 0.5f) {
						mRegionOrder = 3;
						RegionManager.Instance.StartMiniRegion();
					}
					
					if (mBoss == null) {
						GameOver();
						mInAttackBossEnd = false;
						return;
					}
				
					if (mAttackBossEndWaitTime > 0) {
						mAttackBossEndWaitTime -= Time.deltaTime;
						break;
					}
				
					mCamera.transform.rotation = Quaternion.Lerp(mCamera.transform.rotation, Quaternion.LookRotation(mPlayer.transform.position - mCamera.transform.position), 0.05f);
					mCamera.transform.position = Vector3.Lerp(mCamera.transform.position, mPlayer.transform.position + mRotation * new Vector3(0, 3f, -7), 0.02f);
					break;
				}
				if (mInGameEnd) {
					mCamera.transform.rotation = Quaternion.LookRotation(mPlayer.transform.position - mCamera.transform.position);
					if (mIsGameOverByEle) {
						if (mEndPercent <= 0.5f) {
							mCamera.transform.localPosition = Vector3.Lerp(mCamera.transform.localPosition, mRotation * new Vector3(-10, -3, 0), Time.deltaTime);
						} else {
							mCamera.transform.localPosition = Vector3.Lerp(mCamera.transform.localPosition, mRotation * new Vector3(0, 3, -12), Time.deltaTime * 2);
						}
					}
					return;
				}
				
				if (mBoss.transform.parent == null) {
					// With the boss parented to the camera, the boss and its weapon advance at
					// camera speed behind the player.
					mBoss.transform.parent = mCamera.transform;
				}
				if (!mIsFalled) {
					mCamera.transform.position = mCamera.transform.position + mRotation * new Vector3(0, 0, mCameraSpeed * Time.deltaTime);
				}
				break;
			case GameState.End:
				break;
		}
	}
	
	public override Region GenNewRegion() {
		return null;
	}

	/// <summary>
	/// Touching the boss weapon starts the 0.3 s electric sequence in UpdateLogic.
	/// </summary>
	public override void UpdateCollide(GameObject obj) {
		if (obj == mBossWeapon) {
			mPlayer.mRoleElectrical.SetActive(true);
			mPlayerInElectric = true;
			mIsGameOverByEle = true;
		}
	}
	
	public override string GetNewRegionName() {
		if (mRegionOrder == 1) {
			mRegionOrder = 2;
			return "land62_3";
		} else if (mRegionOrder == 2) {
			return "land64_3";
		} else if (mRegionOrder == 3) {
			mRegionOrder = 0;
			return "land63_3";
		}
		return string.Empty;
	}

	/// <summary>
	/// While a jump is pending, each call advances 0.2 until 0.2 or less remains, then adds the
	/// remainder. For example, the first jump of 2.5 takes twelve 0.2 steps to 2.4, and the last
	/// call adds 0.1. On landing, the score rises, the leaf's spin stops and it squashes to 0.8
	/// before springing back.
	/// </summary>
	public override float ForwardObject(float distance, ref Vector3 position, ref Quaternion rotation, ref Vector3 updir)
	{
		if (mJumped) {
			//第一片和后面距离不一样
			float max = 0;
			if (mJumpLeafCount <= 1) {
				max = mFirstLeafSpacing;
			} else {
				max = mLeafSpacing;
			}
		
			if (max - mStepDistance > 0.2f) {
				mStepDistance += 0.2f;
				return RegionManager.Instance.ForwardObject(Player.Instance.GetDistance() + 0.2f
					, ref position, ref rotation, ref updir);
			}
			
			if (mScore < 100) {
				mScore += 10;
			}
			mJumped = false;
			iTween.Stop(priHeye, "RotateBy");
			Vector3 temp = priHeye.transform.localScale;
			priHeye.transform.localScale = 0.8f * priHeye.transform.localScale;
			iTween.ScaleTo(priHeye, iTween.Hash("scale", temp, "easetype", iTween.EaseType.easeOutBack, "time", 0.5f));
			float d = (max - mStepDistance);
			mStepDistance = 0;
			mPlayer.mAnimation.CrossFade("stand", 0.5f);
			return RegionManager.Instance.ForwardObject(Player.Instance.GetDistance() + d
				, ref position, ref rotation, ref updir);
		}
		return RegionManager.Instance.ForwardObject(Player.Instance.GetDistance()
			, ref position, ref rotation, ref updir);
	}
}
