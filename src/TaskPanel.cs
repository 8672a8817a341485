using UnityEngine;

/// <summary>
/// 结算界面的任务框（由 question3/task1 克隆），每局结算时先隐藏
/// </summary>
public class TaskPanel : MonoBehaviour
{
	public void Init()
	{
		gameObject.SetActive(false);
	}
}
