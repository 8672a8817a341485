/*
 * Chest pickup that adds mNum chests and 50 score, then reports mNum to collect task 3013.
 */
using UnityEngine;

public class PowerupChest : Powerup
{
    public int mNum = 1;

    public PowerupChest()
    {
    }

    public override void _Trigger()
    {
        mPlayer.AddChest( mNum );
        mPlayer.AddScore( 50 );
        TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, 3013, (float)mNum);
    }
}
