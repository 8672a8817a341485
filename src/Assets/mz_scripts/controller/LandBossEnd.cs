/*
 * Trigger that makes the player end the boss battle when touched.
 */
using UnityEngine;

public class LandBossEnd : LandObjScript {
	public override void _Trigger()
	{        
        mPlayer.EndBattle();
	}
}
