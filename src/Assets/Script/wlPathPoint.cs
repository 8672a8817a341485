/*
 * Builds a Catmull-Rom spline through the child control points, in the coordinates of the topmost
 * ancestor without that ancestor's own transform. It samples the spline into points, running
 * lengths and yaw-only rotations. SetCPValues fills this cache lazily: every query calls it with
 * false, MapBuilder forces it, and OnSpawned clears it. Lookups by percent binary-search the
 * running lengths and interpolate between neighbouring samples.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 路径: 子节点依次为控制点, 路径是经过各控制点的样条曲线.
/// 位置和朝向都在所在区域(最上层的节点)的坐标系里(不含区域自身的位置和旋转), 参数percent为路径长度的比例(0..1)
/// </summary>
public class wlPathPoint : MonoBehaviour
{
    public enum EN_PATHDIR
    {
        TOP,
        RIGHT,
        BOTTOM,
        LEFT,
    }

    // 两个控制点之间的采样数
    private const int STEPS = 8;

    public bool isRegionPath;

    private Vector3[] mPoints;
    private float[] mDistances;
    private Quaternion[] mRotations;
    private float mLength;
    private float mHeight;

    // 起点和终点的高度差(悬崖的高度)
    public float fHeight
    {
        get
        {
            SetCPValues(false);
            return mHeight;
        }
    }

    void OnSpawned()
    {
        // 内存池重新取出后位置可能不同, 重新计算
        mPoints = null;
    }

    // 由控制点计算采样点, 长度和朝向; bForce为false时只在没有计算过时计算
    public void SetCPValues(bool bForce)
    {
        if (!bForce && mPoints != null)
        {
            return;
        }

        List<Vector3> cps = new List<Vector3>();
        foreach (Transform t in transform)
        {
            cps.Add(ToRegion(t, Vector3.zero));
        }
        if (cps.Count == 0)
        {
            cps.Add(ToRegion(transform, Vector3.zero));
        }

        int n = cps.Count;
        // Three control points give 17 samples; neighbouring segments share their end sample,
        // which both compute as the same point.
        int count = (n - 1) * STEPS + 1;
        mPoints = new Vector3[count];
        mDistances = new float[count];
        mRotations = new Quaternion[count];
        Vector3[] tangents = new Vector3[count];
        for (int i = 0; i < n - 1; i++)
        {
            // End neighbours are clamped, so the first or last control point is repeated.
            Vector3 p0 = cps[Mathf.Max(i - 1, 0)];
            Vector3 p3 = cps[Mathf.Min(i + 2, n - 1)];
            for (int s = 0; s <= STEPS; s++)
            {
                CatmullRom(p0, cps[i], cps[i + 1], p3, (float)s / STEPS, out mPoints[i * STEPS + s], out tangents[i * STEPS + s]);
            }
        }
        // A single control point leaves one sample with a forward tangent, zero length and zero
        // height.
        if (n == 1)
        {
            mPoints[0] = cps[0];
            tangents[0] = Vector3.forward;
        }

        float yaw = 0;
        for (int k = 0; k < count; k++)
        {
            if (k > 0)
            {
                mDistances[k] = mDistances[k - 1] + (mPoints[k] - mPoints[k - 1]).magnitude;
            }

            // 水平方向太短(竖直的一段)时沿用上一点的水平朝向
            Vector3 dir = tangents[k];
            float flat = Mathf.Sqrt(dir.x * dir.x + dir.z * dir.z);
            if (flat > 0.0001f)
            {
                // Atan2(x, z) measures yaw from +z, so a tangent along +x gives 90 degrees; a
                // vertical first sample keeps yaw 0.
                yaw = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
            }
            // 只有水平朝向: 角色在坡上和悬崖里保持直立(Falling在角色的坐标系里把方块摆在它下面, 摄像机从上往下看)
            mRotations[k] = Quaternion.Euler(0, yaw, 0);
        }
        mLength = mDistances[count - 1];
        // A start y of 10 and an end y of 2 give a height of 8.
        mHeight = cps[0].y - cps[n - 1].y;
    }

    public float GetLength()
    {
        SetCPValues(false);
        return mLength;
    }

    public Vector3 GetPosition(float percent)
    {
        float t;
        int k = Find(percent, out t);
        // Only a one-sample path reaches here; otherwise Find returns at most the second-to-last
        // sample.
        if (k + 1 >= mPoints.Length)
        {
            return mPoints[k];
        }
        return Vector3.Lerp(mPoints[k], mPoints[k + 1], t);
    }

    public Quaternion GetRotation(float percent)
    {
        float t;
        int k = Find(percent, out t);
        if (k + 1 >= mRotations.Length)
        {
            return mRotations[k];
        }
        return Quaternion.Slerp(mRotations[k], mRotations[k + 1], t);
    }

    public Vector3 GetUpDir(float percent)
    {
        return GetRotation(percent) * Vector3.up;
    }

    public void GetPositionRotation(float percent, ref Vector3 position, ref Quaternion rotation)
    {
        position = GetPosition(percent);
        rotation = GetRotation(percent);
    }

    public Vector3 GetStartPosition()
    {
        return GetPosition(0f);
    }

    public Vector3 GetEndPosition()
    {
        return GetPosition(1f);
    }

    // 区域绕y轴转多少度, 路径起点的方向才朝向dir
    public float GetConnectAngle(EN_PATHDIR dir)
    {
        // eulerAngles.y lies in 0 to 360: RIGHT with a start yaw of 30 gives 60.
        return (int)dir * 90f - GetRotation(0f).eulerAngles.y;
    }

    // 接在prev路径后面时要转的角度: prev终点的方向减去本路径起点的方向
    public Quaternion GetConnectRotation(wlPathPoint prev)
    {
        // A previous end yaw of 90 and a start yaw of 0 give a 90-degree turn.
        return Quaternion.Euler(0, prev.GetRotation(1f).eulerAngles.y - GetRotation(0f).eulerAngles.y, 0);
    }

    // percent处所在的采样段和段内比例
    private int Find(float percent, out float t)
    {
        SetCPValues(false);
        float d = Mathf.Clamp01(percent) * mLength;
        int lo = 0;
        int hi = mPoints.Length - 1;
        // The search keeps mDistances[lo] <= d; with lengths 0, 2, 5 and percent 0.6, d is 3, lo
        // ends at 1, hi at 2, and t is one third.
        while (hi - lo > 1)
        {
            int mid = (lo + hi) / 2;
            if (mDistances[mid] <= d)
            {
                lo = mid;
            }
            else
            {
                hi = mid;
            }
        }
        float seg = mDistances[hi] - mDistances[lo];
        // Zero-length segments, such as repeated control points or a one-sample path, give t of 0
        // instead of dividing by zero.
        t = seg > 0 ? (d - mDistances[lo]) / seg : 0;
        return lo;
    }

    // 节点t下的点p换算到所在区域(最上层的节点)的坐标系
    private static Vector3 ToRegion(Transform t, Vector3 p)
    {
        // The root's own transform is never applied, so positions stay valid wherever the region
        // is placed or turned.
        while (t.parent != null)
        {
            p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
            t = t.parent;
        }
        return p;
    }

    // 经过p1, p2的样条在t处的点和切线
    private static void CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t, out Vector3 point, out Vector3 tangent)
    {
        Vector3 a = 2f * p0 - 5f * p1 + 4f * p2 - p3;
        Vector3 b = 3f * p1 - p0 - 3f * p2 + p3;
        // At t 0 the point is p1 and at t 1 it is p2; the tangent is the derivative in t.
        point = 0.5f * (2f * p1 + (p2 - p0) * t + a * t * t + b * t * t * t);
        tangent = 0.5f * ((p2 - p0) + a * (2f * t) + b * (3f * t * t));
    }
}
