/*
 * Base behaviour for map pickups. Start caches the player and two layer ids, and _Init re-arms a
 * pooled instance. OnTriggerEnter filters the collider, then runs the subclass's _Trigger once
 * before removing and despawning the pickup. OnTriggerExit clears the latch so the same instance
 * can fire again.
 */
using UnityEngine;

public class Powerup : wlSeflRotate
{
    int mLayer;
    bool mTriggered;
    int mBulletLayer;
    protected Player mPlayer;

    public Powerup()
    {
    }

    void Start()
    {
        mTriggered  = false;
        mPlayer     = Player.Instance;
		mLayer		= LayerMask.NameToLayer( "scanner" );
        mBulletLayer = LayerMask.NameToLayer("bullet");
    }
    public override void _Init()
    {
        mTriggered = false;
        if ( transform.parent )
        {
            iTween.Stop( transform.parent.gameObject );
        }
		Collider collider = GetComponent<Collider>();
		if ( collider != null )
		{
			collider.enabled = true;
            
		}

    }
    public virtual GameObject GetEquip()
    {
        return null;
    }
    public virtual bool CanBeSuck()
    {
        return false;
    }
    public void OnTriggerEnter( Collider c )
    {
        if ( mTriggered )
            return;
		
		// Contacts from an object named collider_fronttest, or from the scanner or bullet layers,
		// never trigger the pickup and never set the latch.
		if ( c.gameObject.name == "collider_fronttest" )
			return;
		if ( c.gameObject.layer == mLayer || c.gameObject.layer == mBulletLayer)
			return;
        //触发
        mTriggered = true;
        _Trigger();
        GameObject tmpPowerUp = gameObject;
        // A pickup not tagged ob is treated as a child, so its parent is what gets removed from
        // the region and despawned.
        if (tmpPowerUp.tag != "ob")
            tmpPowerUp = tmpPowerUp.transform.parent.gameObject;
        RegionManager.Instance.RemoveObstacle( tmpPowerUp );
        RegionManager.Instance.MapObjPool.Despawn( tmpPowerUp );
    }
    //不再触发
    public void OnTriggerExit()
    {
        mTriggered = false;
    }
    public virtual bool CanUse()
    {
        return true;
    }
    public virtual void _Trigger()
    {
    }
}
