/*
 * Moves this object along a named iTween path over duration seconds, using physics steps. It faces
 * lookTarget if one is set, or otherwise along the path's direction. Setting restart starts the
 * path over from its beginning.
 */
using UnityEngine;

public class TestPath : MonoBehaviour
{
    public string pathName;
    public float duration;
    public GameObject lookTarget;
    public bool restart;

    private Transform mTransform;
    private float mElapsedTime;
    private float mTotalLength;
    private Vector3[] mCurPath;

    void Start()
    {
        Init();
    }

    void Init()
    {
        mElapsedTime = 0f;
        mTransform = transform;
        mCurPath = iTweenPath.GetPath(pathName);
        mTotalLength = iTween.PathLength(mCurPath);
        Vector3 start = iTween.PointOnPath(mCurPath, 0.0f);
        mTransform.localPosition = start;

        restart = false;
    }

    void FixedUpdate()
    {
        if (restart)
        {
            Init();
        }

        if (mCurPath == null)
        {
            return;
        }

        mElapsedTime += Time.fixedDeltaTime;
        // The fraction of the path covered, clamped so the object stops at the end.
        float position = Mathf.Clamp01(mElapsedTime / duration);
        Vector3 pos = iTween.PointOnPath(mCurPath, position);
        if (lookTarget != null)
        {
            mTransform.LookAt(lookTarget.transform);
        }
        else
        {
            // Samples a point 0.01 further along the path and turns the local forward axis toward
            // it.
            Vector3 orientation = iTween.PointOnPath(mCurPath, Mathf.Min(position + 0.01f, 1.0f));
            Vector3 rotation = Quaternion.FromToRotation(new Vector3(0, 0, 1), orientation - pos).eulerAngles;
            mTransform.localEulerAngles = rotation;
        }
        mTransform.localPosition = pos;
    }
}
