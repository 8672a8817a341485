/*
 * Trigger zone on the player that pulls in pickups. While the player is alive, each collider with
 * a suckable Powerup has its ob-tagged ancestor removed from the obstacles, and that ancestor is
 * sent flying to the player.
 */
using UnityEngine;

public class ShockCleaner : MonoBehaviour
{
    protected Player mPlayer;

    void Awake()
    {
        mPlayer = Player.Instance;
    }

    void OnTriggerEnter(Collider c)
    {
        if (mPlayer.GetState() == Player.RoleState.Dead)
        {
            return;
        }

        Powerup p = c.gameObject.GetComponent<Powerup>();
        if (p == null || !p.CanBeSuck())
        {
            return;
        }
        
        Transform target = c.transform;
        // Walks up from the collider to the nearest ancestor tagged ob, which is the object that
        // holds the pickup.
        while (target != null && target.gameObject.tag.CompareTo("ob") != 0)
        {
            target = target.parent;
        }
        if(target == null)
        {
            Debug.LogError("null target");
        }
        p.StopRotate();
        RegionManager.Instance.RemoveObstacle(target.gameObject);
        // The collider is disabled so the same pickup cannot be hit again while it flies.
        c.enabled = false;//防止一起撞
        if(target.gameObject == null)
        {
            Debug.Log("target.gameObject");
        }
        if(p == null)
        {
            Debug.Log("pu");
        }
        if(mPlayer == null)
        {
            Debug.Log("mPlayer");
        }
        mPlayer.PowerupFlyToPlayer(target.gameObject, p); 
    }
}
