using UnityEngine;

/// <summary>
/// 标记对像来自wlPoolMgr, 记着原型的名字
/// </summary>
public class wlPoolMark : MonoBehaviour
{
	public string mName;
}
