/*
 * A pooled prop that flies onto the boss and damages it when a collider on the "collider" layer
 * touches it. OnTriggerEnter fires at most once per spawn. AttackBoss reparents the prop's parent
 * under the boss and tweens it along an arc. The tween's completion calls _AttackBoss, which plays
 * an explosion, shakes the boss, returns the prop to the map pool and deals one damage.
 */
using UnityEngine;

public class AttackCrabProp : MonoBehaviour
{
    bool mTriggered;
    Boss mBoss;
    void Start()
    {
        mBoss = Player.Instance.mBoss;
        mTriggered = false;
    }

    void OnSpawned()
    {
        mBoss = Player.Instance.mBoss;
        mTriggered = false;
    }

    void OnTriggerEnter(Collider c)
    {
        if (mTriggered)
        {
            return;
        }

        if (c.gameObject.name == "collider_fronttest")
        {
            return;
        }
        if (c.gameObject.layer != LayerMask.NameToLayer("collider"))
        {
            return;
        }

        // Set before the attack, so with no boss the prop stays spent until it is spawned again.
        mTriggered = true;
        AttackBoss();
    }

    void AttackBoss()
    {
        if (mBoss == null)
        {
            return;
        }
        transform.parent.parent = mBoss.transform;

        Vector3[] path = new Vector3[3];
        path[0] = transform.parent.localPosition;
        path[2] = new Vector3(0, 0.01f, 0.007f);
        // The middle point lies halfway between start and end, raised by 0.015: a start of (0, 0,
        // 0.017) gives (0, 0.02, 0.012).
        path[1] = path[0] + (path[2] - path[0]) * 0.5f + new Vector3(0, 0.015f, 0f);
        iTween.MoveTo(transform.parent.gameObject, iTween.Hash("path", path, "time", 0.5f, "isLocal", true, "movetopath", false,
            "easeType", iTween.EaseType.linear, "OnComplete", "_AttackBoss", "OnCompleteTarget", gameObject));
    }

    void _AttackBoss()
    {
        GameObject boom = GameObject.Instantiate(GameManager.Instance.mBoomEffect) as GameObject;
        GameObject.Destroy(boom, 2f);
        boom.transform.parent = mBoss.transform;
        boom.transform.localPosition = mBoss.BOOM_EFFECT_POS;
        boom.transform.localRotation = Quaternion.Euler(0, 180f, 0);
        iTween.ShakeRotation(mBoss.gameObject, iTween.Hash("amount", new Vector3(20, 20, 20), "time", 0.2f, "delay", 0.2f));
        // The parent is passed to RemoveCleanObj before it goes back to the pool, while it is
        // still under the boss.
        mBoss.RemoveCleanObj(transform.parent.gameObject);
        RegionManager.Instance.MapObjPool.Despawn(transform.parent.gameObject);
        mBoss.TakeDamage(1);
    }

}
