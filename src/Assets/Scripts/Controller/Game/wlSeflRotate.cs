/*
 * Spins the object every frame until StopRotate sets the stop flag, which only OnSpawned clears
 * again before running the _Init hook that subclasses can override.
 */
using UnityEngine;

/// <summary>
/// 自转: 每帧按mEuler(度/秒)转动自身; 从内存池取出时重新开始转动并调用_Init
/// </summary>
public class wlSeflRotate : MonoBehaviour
{
    public Vector3 mEuler = new Vector3(0, 180, 0);
    bool mStop;

    void OnSpawned()
    {
        mStop = false;
        _Init();
    }

    public virtual void _Init()
    {
    }

    public void StopRotate()
    {
        mStop = true;
    }

    void Update()
    {
        if (!mStop)
        {
            transform.Rotate(mEuler * Time.deltaTime);
        }
    }
}
