/*
 * Holds an object's place on its region's path as a length and a fraction, and sorts marks by
 * length; a null or non-mark object sorts first.
 */
using UnityEngine;
using System;

/// <summary>
/// 路径标记: 对像在所在区域路径上的长度和比例, 按长度排序
/// </summary>
public class wlPathMark : MonoBehaviour, IComparable
{
    public float fPathDistance;
    public float fPercent;
    // 判断半透明时对长度的偏移
    public float fTransOffset;

    public int CompareTo(object obj)
    {
        wlPathMark other = obj as wlPathMark;
        if (other == null)
        {
            return 1;
        }
        return fPathDistance.CompareTo(other.fPathDistance);
    }
}
