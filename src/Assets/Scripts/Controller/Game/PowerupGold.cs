/*
 * Coin pickup that adds mNum coins and hands its parent object back through RemoveCoin.
 */
using UnityEngine;

public class PowerupGold : Powerup
{
    public int  mNum = 1;


    public PowerupGold()
    {
    }
    public override void _Init()
    {
        base._Init();
        // Resets mNum to 1 on each reuse from the pool.
        mNum = 1;
    }
    void OnDespawned()
    {
        // Restores the parent's scale to one when the pool despawns it.
        transform.parent.localScale = Vector3.one;
    }
    public override bool CanBeSuck()
    {
        return true;
    }
    public override void _Trigger()
    {
        if ( mPlayer == null )
            return;
        mPlayer.AddCoin( mNum );
        mPlayer.RemoveCoin(transform.parent.gameObject);
    }
}
