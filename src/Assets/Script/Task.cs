/// <summary>
/// Describes one task row that InitFromTable reads from a string array at fixed positions: id,
/// name, icon and type at 0–3, three type parameters at 4–6, desc and remark at 7–8, reward type at
/// 9, two reward parameters at 10–11, and difficulty at 12, which is set to -1 when that cell is
/// null. CompareTo orders tasks by the second reward parameter; a null argument sorts first, and a
/// non-Task argument compares equal.
/// </summary>
[System.Serializable]
public class Task : System.IComparable
{
	public static int TYPE_PARAM_NUM = 3;
	public static int REWARD_PARAM_NUM = 2;
	//关卡任务类型，见StageManager.GetTaskType
	public enum TaskType
	{
		TASK_GIFT_GET_REMOTE = (int)CommonType.TaskSubType.AttackBossTimes
	}

	public string id;
	public string name;
	public string icon;
	public int type;
	public int[] type_param;

	public string desc;
	public string remark;

	public int reward_type;
	public int[] reward_param;

	public int difficulty;

	public Task ()
	{
		type_param = new int[TYPE_PARAM_NUM];
		reward_param = new int[REWARD_PARAM_NUM];
	}

	public int CompareTo (object obj)
	{
		if (obj == null)
			return 1;
		Task tempTask = obj as Task;
		if (tempTask != null)
			return this.reward_param [1].CompareTo (tempTask.reward_param [1]);
		else
			return 0;
	}

	public override string ToString ()
	{
		return string.Format ("[Task] {0}  {1}  {2}  {3}  {4} ", id, name, type, desc, remark);
	}

	public void InitFromTable (string[] t)
	{
		int i = 0;
		id = t [i++];
		name = t [i++];
		icon = t [i++];
		type = wlUtil.ToInt (t [i++]);
		
		for (int j = 0; j < TYPE_PARAM_NUM; j++)
			type_param [j] = wlUtil.ToInt (t [i++]);
		
		desc = t [i++];
		remark = t [i++];
		reward_type = wlUtil.ToInt (t [i++]);
		for (int j = 0; j < REWARD_PARAM_NUM; j++)
			reward_param [j] = wlUtil.ToInt (t [i++]);
		
		if (t [i] == null) {
			difficulty = -1;
		} else {
			difficulty = wlUtil.ToInt (t [i]);
		}
	}
}
