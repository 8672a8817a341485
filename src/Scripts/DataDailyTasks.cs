/*
 * Keeps the daily task rows and picks one by id or at random, avoiding excluded ids and, where
 * possible, difficulties already taken.
 */
using System.Collections.Generic;

#region 每日任务 --------------------------------------------------------
/// <summary>
/// 每日任务
/// </summary>
public class DataDailyTasks : wlDataObject
{
    public List<Task> mList;

    public DataDailyTasks()
    {
        mList = new List<Task>();
    }

    public Task Get(string id)
    {
        return mList.Find(c => (c.id == id));
    }

    /// <summary>
    /// 随机取一个任务：不在exclude里，难度不同于diffs里已取的任务
    /// </summary>
    public Task RandomTask(string[] exclude, int[] diffs)
    {
        List<Task> tasks = mList.FindAll(c => System.Array.IndexOf(exclude, c.id) < 0);
        // Difficulty is a soft rule. With diffs {1,2}, a difficulty-3 task is preferred, but if
        // none remains, any task not excluded may be chosen.
        List<Task> others = tasks.FindAll(c => System.Array.IndexOf(diffs, c.difficulty) < 0);
        if (others.Count > 0)
        {
            tasks = others;
        }
        // If every task is excluded, the list is empty and indexing it throws.
        return tasks[UnityEngine.Random.Range(0, tasks.Count)];
    }

    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            if (t[i][0] == string.Empty)
            {
                continue;
            }

            Task data = new Task();
            data.InitFromTable(t[i]);
            mList.Add(data);
        }
    }
};
#endregion ------------------------------------------------------------
