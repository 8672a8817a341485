/*
 * Trigger that makes the player start a boss battle when touched.
 */
using UnityEngine;

public class LandBossStart : LandObjScript {
	public int mBossId;
	
	public override void _Trigger()
	{                
        mPlayer.StartBattle();
	}
}
