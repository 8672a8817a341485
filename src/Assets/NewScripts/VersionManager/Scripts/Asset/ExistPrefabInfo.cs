using UnityEngine;

/// <summary>
/// 已从资源包加载的对像和加载(最近使用)的时间, 按时间排序
/// </summary>
public class ExistPrefabInfo : System.IComparable
{
    public float Borntime;
    public Object Obj;

    public int CompareTo(object obj)
    {
        ExistPrefabInfo other = obj as ExistPrefabInfo;
        if (other == null)
        {
            return 1;
        }
        return Borntime.CompareTo(other.Borntime);
    }
}
