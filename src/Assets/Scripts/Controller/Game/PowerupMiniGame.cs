/*
 * Starts the mini-game named mGameName, unless a boss is being created or the stage task is over.
 */
using UnityEngine;

public class PowerupMiniGame : Powerup
{
    public string    mGameName = string.Empty;

    public PowerupMiniGame()
    {
    }

    public override void _Trigger()
    {
		if( Player.Instance.mIsInCreateBoss || StageManager.Instance.GetTaskOver() )
			return;
        GameManager.Instance.StartMiniGame( mGameName );
    }
}
