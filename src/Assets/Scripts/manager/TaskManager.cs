/*
 * Keeps the player's active tasks in buckets indexed by sub-type and routes gameplay events to
 * them and to the User, Active and StageManager singletons. FireEvent decides who hears an event,
 * based on the tutorial flag, mini-game control and stage state. ListenedProcessEvent pushes an
 * event to every bucketed task. Each PlayerTask holds a task record taken from DataManager and
 * adds event amounts to its progress until it reaches a level-scaled target. It then calls Finish,
 * which can fire further events through this manager, and Reward later pays out and saves.
 */
using System;
using System.Collections.Generic;


public class TaskManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Cached singleton; the Instance getter fills it lazily on first access.
    /// </summary>
    private static TaskManager mInstance = null;
 
 	/// <summary>
 	/// One inner list per sub-type index; AddListened uses the task's sub-type as the outer index.
 	/// </summary>
 	public List<List<PlayerTask>> ListenedTask;
    
    void Awake()
    {
        // The bucket count is fixed here, so a sub-type value of 41 or more passed to AddListened
        // would throw ArgumentOutOfRangeException.
        int size = 41;
        ListenedTask = new List<List<PlayerTask>>();
        for (int i = 0; i < size; ++i) {
            ListenedTask.Add(new List<PlayerTask>());
        }
	}
    
    public static TaskManager Instance
    {
        get
        {
            if(mInstance == null)
            {
                // Prefers an existing component in the scene. Otherwise it attaches one to a
                // GameObject named "GameManager", creating that object if absent. AddComponent
                // runs Awake, so ListenedTask is built before the instance is returned.
                mInstance = UnityEngine.Object.FindObjectOfType(typeof(TaskManager)) as TaskManager;
                if(mInstance ==null)
                {
                    UnityEngine.GameObject Obj  = UnityEngine.GameObject.Find("GameManager");
                    if (Obj ==null)
                    {
                        Obj = new UnityEngine.GameObject("GameManager");
                    }
                    mInstance = Obj.AddComponent(typeof(TaskManager)) as TaskManager;
                }
                // Runs for both the found and the created instance, so the manager and its host
                // object survive scene loads.
                UnityEngine.Object.DontDestroyOnLoad(mInstance.gameObject);
            }
            return mInstance;
        }
    }
    
	public void ClearListened()
	{
		// Empties every bucket but keeps all of them, so later AddListened indexing still works.
		for(int i = 0; i < ListenedTask.Count; ++i)
		{
			ListenedTask[i].Clear();
		}
	}
	
	public void  AddListened(PlayerTask pt)
	{
		// Only tasks still in Normal state are registered; Finished or Rewarded ones are never
		// listened to again.
		if (pt.state == CommonType.TaskState.Normal)
        {
            // GetTaskSubType reads the task record, so the record must have been found by Init or
            // this throws.
            ListenedTask[pt.GetTaskSubType()].Add(pt);
        }
	}
    
    public void ListenedProcessEvent(CommonType.TaskSubType type, int param1, float param2)
    {
		// Walks every bucket, not only the one matching type; each PlayerTask filters the event
		// itself through IsSameType.
		for(int j = 0;j < ListenedTask.Count;++j)
		{
			List<PlayerTask> list = ListenedTask[j];
			for(int i = 0;i < list.Count;++i)
			{
				list[i].ProcessEvent(type,param1,param2);
			}
		}
	}
	
	public void FireEvent(CommonType.TaskSubType type, int param1, float param2)
	{
        // With tutorial value 1, every event reaches User and Active. With any other value, only
        // FindPrecious and RunTimes pass.
        if(User.Instance.GetTutorial() == 1)
        {
            User.Instance.FireTaskEvent(type,param1,param2);
		    Active.Instance.FireTaskEvent(type,param1,param2);
        }
        else
        {
            if(type == CommonType.TaskSubType.FindPrecious || type == CommonType.TaskSubType.RunTimes)
            {
                User.Instance.FireTaskEvent(type,param1,param2);
		        Active.Instance.FireTaskEvent(type,param1,param2);
            }
        }
		// The stage gets the event whatever the tutorial value, but only while in a stage whose
		// task is not over.
		if(StageManager.Instance.GetState() == StageManager.EN_STAGE_TYPE.IN_STAGE&&!StageManager.Instance.GetTaskOver())
			StageManager.Instance.FireTaskEvent(type,param1,param2);
	}
	
	public void FireEvent(CommonType.TaskSubType type, float param1)
	{
        // While a mini game has taken player control, only Score and Collect events pass through
        // this overload.
        if (GameManager.Instance.IsInMiniGame() && GameManager.Instance.MiniGame.IsTakePlayerControl())
        {
            if (type != CommonType.TaskSubType.Score && type != CommonType.TaskSubType.Collect)
            {
                return;
            }
        }

		// The single float becomes the amount (param2), and param1 is fixed at 0.
		FireEvent(type,0,param1);
	}
	 
    /// <summary>
    /// Runtime state of one task: its persisted id, category, state and progress, plus the static
    /// record looked up from DataManager.
    /// </summary>
    public class PlayerTask
    {
        public int id;
        public CommonType.TaskType type;
        public CommonType.TaskState state;
        /// <summary>
        /// Accumulated progress toward the target, stored as a float so fractional amounts from
        /// events add up.
        /// </summary>
        public float parameter;
        /// <summary>
        /// Multiplier applied to every target and described count; both factories set it to 1.
        /// </summary>
        public int level;
        private Task task;

        public int GetTaskSubType()
        {
            return task.type;
        }
        public static PlayerTask FromString(string v)
        {
            
			// Expects the four-field "id;type;state;parameter" layout that ToString writes. Fewer
			// than four fields throws IndexOutOfRangeException at arr[3].
			string[] arr = v.Split(';');
			PlayerTask task = new PlayerTask();
			task.id = wlUtil.ToInt(arr[0]);
            task.type = (CommonType.TaskType)wlUtil.ToInt(arr[1]);
            task.state = (CommonType.TaskState)wlUtil.ToInt(arr[2]);
            task.level = 1;
			task.parameter = wlUtil.ToInt(arr[3]);
            // Init needs id and type set first to pick the right data table.
            task.Init();
            return task;
        }

        public static PlayerTask FromTask(Task t, CommonType.TaskType ttype)
        {
            PlayerTask task = new PlayerTask();
            task.id = wlUtil.ToInt(t.id);
            task.type = ttype;
            // A task created from a record starts fresh: Normal state, zero progress, level 1.
            task.state = CommonType.TaskState.Normal;
            task.level = 1;
            task.parameter = 0;
            task.Init();
            return task;
        }

        public override string ToString()
        {
            // Enums are written as their integer values so that FromString can cast them back.
            return String.Format("{0};{1};{2};{3}", id, (int)type, (int)state, parameter);

        }

        public bool NeedItem(int itemid)
        {
            // A task that is finished or rewarded never asks for items. Otherwise the first type
            // parameter must equal itemid.
            if (state != CommonType.TaskState.Normal) return false;
                 
            if (task.type_param[0] != itemid)
            {
                return false;
            }
            return true;
        }

        private void Init()
        {
            // The early return below keeps an already-loaded record, so calling Init again is
            // harmless.
            if (type != CommonType.TaskType.Normal) level = 1;
            if (task != null) return;

            // The record is looked up by id string in the table for the task's category. Any other
            // category leaves task null.
            switch (type)
            {
                case CommonType.TaskType.Daily:
                    task = DataManager.Instance.dailyTasks.Get(id.ToString());
                    break;
                case CommonType.TaskType.Normal:
                    task = DataManager.Instance.normalTasks.Get(id.ToString());
                    break;
                case CommonType.TaskType.Trophy:
                    task = DataManager.Instance.trophy.Get(id.ToString());
                    break;
                default:
                    break;
            }
        }

        public int GetDifficulty()
        {
            return task.difficulty;
        }

        public string GetIcon()
        {
            return task.icon;
        }

        public string GetName()
        {
            return Localization.Get(task.name);
        }
        public int GetPrice()
        {
            return task.reward_param[0];
        }
        public int GetReward()
        {
            return task.reward_param[1];
        }

        public int GetRewardType()
        {
            return task.reward_type;
        }

        public string GetRewardIcon()
        {
            // Maps raw reward_type codes 1, 2 and 3 to icon names. Any other code gives an empty
            // string.
            switch (task.reward_type)
            {
                case 1: return "coinicon";
                case 2: return "cashicon";
                case 3: return "green";
            }
            return string.Empty;
        }

        public string GetProgress()
        {
           
            // The target is type_param[1], or type_param[0] when that is zero, scaled by level.
            // For example, {50, 0} at level 2 gives 100.
            int target = task.type_param[1];
            if (target == 0) target = task.type_param[0];
            target *= level;
            string progress = string.Empty;
            // The cast reads the record's integer type as a sub-type. Any sub-type not listed in
            // either group returns an empty string.
            switch ((CommonType.TaskSubType)task.type)
            {
                case CommonType.TaskSubType.Collect:
                case CommonType.TaskSubType.Use:
                case CommonType.TaskSubType.Kill:
                case CommonType.TaskSubType.Buy:
                case CommonType.TaskSubType.LevelUp:
                case CommonType.TaskSubType.Invite:
                case CommonType.TaskSubType.Score:
                case CommonType.TaskSubType.DestroyItem:
                case CommonType.TaskSubType.Cost:
                case CommonType.TaskSubType.SuckGold:
                case CommonType.TaskSubType.Jump:
                case CommonType.TaskSubType.Slide:
                case CommonType.TaskSubType.RunDistance:
                case CommonType.TaskSubType.CollectFragment:
                case CommonType.TaskSubType.Collide:
                            case CommonType.TaskSubType.TaskFinished:
                            case CommonType.TaskSubType.SlideInRiver:
                            case CommonType.TaskSubType.StepOnObject:
                            case CommonType.TaskSubType.OnFire:
                            case CommonType.TaskSubType.DestroyItemInOverwhelmState:
                            case CommonType.TaskSubType.Revive:
                            case CommonType.TaskSubType.Challenge:
                            case CommonType.TaskSubType.RunTimes:
                            case CommonType.TaskSubType.FindPrecious:
                                        {
                                        // Reading progress can itself mark the task Finished
                                        // without calling Finish, so no UI update, event or sound
                                        // follows from here.
                                        if (parameter >= target && state == CommonType.TaskState.Normal)
                    {
                        state = CommonType.TaskState.Finished;
                    }
                    // Progress is clamped for display. With parameter 120 and target 100 it shows
                    // "100/100".
                    progress = String.Format("{0}/{1}", UnityEngine.Mathf.Min(parameter, target), target);
                    break;
                }
                // Per-game sub-types show no progress text.
                case CommonType.TaskSubType.CollectInOneGame:
                case CommonType.TaskSubType.ScoreInOneGame:
                case CommonType.TaskSubType.DestroyItemInOneGame:
                case CommonType.TaskSubType.JumpInOneGame:
                case CommonType.TaskSubType.SlideInOneGame:
                case CommonType.TaskSubType.RunDistanceInOneGame:
                        {
                        break;
                    }
            }
            return progress;
        }
        
        public string GetPercentage()
        {
            int target = task.type_param[1];
            if (target == 0) target = task.type_param[0];
            target *= level;
            string progress = "0%";
            // This list also counts ScoreInOneGame, RunDistanceInOneGame and RunStageTimes, which
            // GetProgress does not. The other per-game sub-types stay at "0%".
            switch ((CommonType.TaskSubType)task.type)
            {
                case CommonType.TaskSubType.Collect:
                case CommonType.TaskSubType.Use:
                case CommonType.TaskSubType.Kill:
                case CommonType.TaskSubType.Buy:
                case CommonType.TaskSubType.LevelUp:
                case CommonType.TaskSubType.Invite:
                case CommonType.TaskSubType.Score:
                case CommonType.TaskSubType.ScoreInOneGame:
                case CommonType.TaskSubType.DestroyItem:
                case CommonType.TaskSubType.Cost:
                case CommonType.TaskSubType.SuckGold:
                case CommonType.TaskSubType.Jump:
                case CommonType.TaskSubType.Slide:
                case CommonType.TaskSubType.RunDistance:
                case CommonType.TaskSubType.CollectFragment:
                case CommonType.TaskSubType.Collide:
                            case CommonType.TaskSubType.TaskFinished:
                            case CommonType.TaskSubType.RunDistanceInOneGame:
                            case CommonType.TaskSubType.SlideInRiver:
                            case CommonType.TaskSubType.StepOnObject:
                            case CommonType.TaskSubType.OnFire:
                            case CommonType.TaskSubType.DestroyItemInOverwhelmState:
                            case CommonType.TaskSubType.Revive:
                            case CommonType.TaskSubType.Challenge:
                            case CommonType.TaskSubType.RunTimes:
                            case CommonType.TaskSubType.FindPrecious:
                            case CommonType.TaskSubType.RunStageTimes:
                                    {
                                        if (parameter >= target && state == CommonType.TaskState.Normal)
                    {
                        state = CommonType.TaskState.Finished;
                    }
                    
                                        // The "0%" format multiplies by 100 and rounds. Parameter
                                        // 30 over target 40 gives 0.75, shown as "75%".
                                        progress = (parameter / target).ToString("0%");
                    break;
                }
                case CommonType.TaskSubType.CollectInOneGame:
                case CommonType.TaskSubType.DestroyItemInOneGame:
                case CommonType.TaskSubType.JumpInOneGame:
                case CommonType.TaskSubType.SlideInOneGame:
                        {
                        break;
                    }
            }
            return progress;
        }

        public string GetDesc()
        {
            string desc = String.Empty;
            switch ((CommonType.TaskSubType)task.type)
            {
                case CommonType.TaskSubType.Collect:
                case CommonType.TaskSubType.Use:
                case CommonType.TaskSubType.Buy:
                case CommonType.TaskSubType.CollectInOneGame:
                case CommonType.TaskSubType.Cost:
                case CommonType.TaskSubType.SuckGold:
				case CommonType.TaskSubType.CollectFragment:
                {
                        // Ids 1000 to 1999 give 1 after integer division, so they are named from
                        // the characters table; all others come from items. For example, 1003 is a
                        // character.
                        if (task.type_param[0]/1000 == 1)//character
                    desc = String.Format(Localization.Get(task.desc), Localization.Get(DataManager.Instance.characters.Get(task.type_param[0].ToString()).name),  task.type_param[1] * level);
                    else
                        desc = String.Format(Localization.Get(task.desc), Localization.Get(DataManager.Instance.items.Get(task.type_param[0].ToString()).name), task.type_param[1] * level);
                    break;
                }
                case CommonType.TaskSubType.LevelUp:
                case CommonType.TaskSubType.Invite:
                case CommonType.TaskSubType.Score:
                case CommonType.TaskSubType.ScoreInOneGame:
                case CommonType.TaskSubType.DestroyItem:
                case CommonType.TaskSubType.DestroyItemInOneGame:
                case CommonType.TaskSubType.Jump:
                case CommonType.TaskSubType.JumpInOneGame:
                case CommonType.TaskSubType.Slide:
                case CommonType.TaskSubType.SlideInOneGame:
                case CommonType.TaskSubType.RunDistance:
                case CommonType.TaskSubType.Collide:
                            case CommonType.TaskSubType.TaskFinished:
                            case CommonType.TaskSubType.RunDistanceInOneGame:
                            case CommonType.TaskSubType.SlideInRiver:
                            case CommonType.TaskSubType.StepOnObject:
                            case CommonType.TaskSubType.OnFire:
                            case CommonType.TaskSubType.DestroyItemInOverwhelmState:
                            case CommonType.TaskSubType.Revive:
                            case CommonType.TaskSubType.Challenge:
                            case CommonType.TaskSubType.RunTimes:
                            case CommonType.TaskSubType.FindPrecious:
                            case CommonType.TaskSubType.AttackBossTimes:
                            case CommonType.TaskSubType.RunStageTimes:
				    {
                    // Count-style tasks show type_param[0] times level as the single format
                    // argument.
                    desc = String.Format(Localization.Get(task.desc), (task.type_param[0]* level));
                    break;
                }
                case CommonType.TaskSubType.Kill:
                    {
                    // Kill descriptions take the boss name from type_param[0] and the count from
                    // type_param[1] times level.
                    desc = String.Format(Localization.Get(task.desc), Localization.Get(DataManager.Instance.boss.Get(task.type_param[0].ToString()).name), task.type_param[1] * level);
                    break;
                }
            }
            return desc;
        }

        private void Finish()
        {
            // The first completed daily task sets the task-tutorial flag to 1 and saves it
            // straight away.
            if (User.Instance.GetTaskTutorial() == 0 && type == CommonType.TaskType.Daily)
            {
                User.Instance.SetTaskTutorial(1);
                User.Instance.Save();
            }
            if(type == CommonType.TaskType.Daily)
            {
                DCEvent.onEvent("完成每日任务");
                // Uses the three-argument overload: item id 3006, amount 1, sent through the
                // normal routing.
                TaskManager.Instance.FireEvent(CommonType.TaskSubType.Collect, 3006, 1);
            }
            // State is set before the TaskFinished event below. When that event reaches this task
            // again, ProcessEvent returns early instead of counting it.
            state = CommonType.TaskState.Finished;
            UIManager.Instance.UpdateTaskState(this);
            if (type != CommonType.TaskType.Trophy)
            {
                // Trophies do not count toward TaskFinished progress; other categories fire it
                // with amount 1.
                TaskManager.Instance.FireEvent(CommonType.TaskSubType.TaskFinished, 1);
            }
            AudioController.Play("taskfinish");
        }
        
        
        public Task Reward()
        {
            // Marked Rewarded before paying out, so the task no longer passes the Normal checks in
            // AddListened, NeedItem or ProcessEvent.
            state = CommonType.TaskState.Rewarded;
            UIManager.Instance.mMainMenuScript.ShowAchieveNum();
            // Cash and Gold add reward_param[0]. Item uses reward_param[1] as the item id and adds
            // reward_param[0] to its count.
            switch ((CommonType.RewardType) task.reward_type)
            {
                case CommonType.RewardType.Cash:
                    User.Instance.AddCash(task.reward_param[0]);
                    UIManager.Instance.mMainMenuScript.UpdateCoinCash();
                    break;
                case CommonType.RewardType.Gold:
                    User.Instance.AddCoin(task.reward_param[0]);
                    UIManager.Instance.mMainMenuScript.UpdateCoinCash();
                    break;
                case CommonType.RewardType.Item:
                    User.Instance.SetItemNum(task.reward_param[1], User.Instance.GetItemNum(task.reward_param[1]) + task.reward_param[0]);
                    break;
                case CommonType.RewardType.Exp:
                    User.Instance.AddExp(task.reward_param[0]);
                    break;

            }
            // Saved once after any reward branch, including reward types with no case here.
            User.Instance.Save();

            return task;
            
        }

        private bool IsSameType(CommonType.TaskSubType type)
        {
            // Matches the event exactly, or lets a general event also feed its per-game variant; a
            // Jump event, for example, advances JumpInOneGame tasks.
            if (task.type == (int)type) return true;
            
            switch (type)
            {
                case CommonType.TaskSubType.Collect:
                    return task.type == (int)CommonType.TaskSubType.CollectInOneGame;
                case CommonType.TaskSubType.Score:
                    return task.type == (int)CommonType.TaskSubType.ScoreInOneGame;
                case CommonType.TaskSubType.Jump:
                    return task.type == (int)CommonType.TaskSubType.JumpInOneGame;
                case CommonType.TaskSubType.Slide:
                    return task.type == (int)CommonType.TaskSubType.SlideInOneGame;
                case CommonType.TaskSubType.DestroyItem:
                    return task.type == (int)CommonType.TaskSubType.DestroyItemInOneGame;
                case CommonType.TaskSubType.RunDistance:
                    return task.type == (int)CommonType.TaskSubType.RunDistanceInOneGame;
                default:
                    return false;
            }
        }

        public void ProcessEvent(CommonType.TaskSubType eventType, int param1, float param2)
        {
            // Only Normal tasks react, so finished or rewarded tasks ignore every event, including
            // game start and end.
            if (state != CommonType.TaskState.Normal) return;
            if(eventType == CommonType.TaskSubType.OneGameEnd || eventType == CommonType.TaskSubType.OneGameStart)
            {
                if (task.type == (int)CommonType.TaskSubType.CollectInOneGame ||
                    task.type == (int)CommonType.TaskSubType.ScoreInOneGame ||
                    task.type == (int)CommonType.TaskSubType.JumpInOneGame ||
                    task.type == (int)CommonType.TaskSubType.SlideInOneGame ||
                    task.type == (int)CommonType.TaskSubType.DestroyItemInOneGame ||
                    task.type == (int)CommonType.TaskSubType.RunDistanceInOneGame)
                {
                    // Per-game tasks restart from zero at each game start and end, so only
                    // progress made within one game can finish them.
                    parameter = 0;
                    return;
                }
            }
            // The sub-types that pass this filter are the event's own type or one of the six
            // per-game pairs in IsSameType.
            if (!IsSameType(eventType)) return;
            switch (eventType)
            {
                case CommonType.TaskSubType.Collect:
                case CommonType.TaskSubType.Use:
                case CommonType.TaskSubType.Kill:
                case CommonType.TaskSubType.Buy:
                case CommonType.TaskSubType.CollectInOneGame:
                case CommonType.TaskSubType.Cost:
                case CommonType.TaskSubType.SuckGold:
                case CommonType.TaskSubType.CollectFragment:
                {
                                        // Item-style tasks count only events whose param1 equals
                                        // type_param[0], and their target is type_param[1] times
                                        // level. For example, with {2001, 10}, four Collect events
                                        // of item 2001 and amount 3 reach 12 and finish the task.
                                        if (task.type_param[0] == param1)
                    {
                        parameter += param2;
                        if (parameter >= task.type_param[1] * level)
                        {
                            Finish();
                        }
                    }
                    break;
                }


                case CommonType.TaskSubType.LevelUp:
                case CommonType.TaskSubType.Invite:
                case CommonType.TaskSubType.Score:
                case CommonType.TaskSubType.ScoreInOneGame:
                case CommonType.TaskSubType.DestroyItem:
                case CommonType.TaskSubType.DestroyItemInOneGame:
                case CommonType.TaskSubType.Jump:
                case CommonType.TaskSubType.JumpInOneGame:
                case CommonType.TaskSubType.Slide:
                case CommonType.TaskSubType.SlideInOneGame:
                case CommonType.TaskSubType.RunDistance:
                case CommonType.TaskSubType.Collide:
                case CommonType.TaskSubType.TaskFinished:
                case CommonType.TaskSubType.RunDistanceInOneGame:
                            case CommonType.TaskSubType.SlideInRiver:
                            case CommonType.TaskSubType.StepOnObject:
                            case CommonType.TaskSubType.OnFire:
                            case CommonType.TaskSubType.DestroyItemInOverwhelmState:
                            case CommonType.TaskSubType.Revive:
                            case CommonType.TaskSubType.Challenge:
                            case CommonType.TaskSubType.RunTimes:
                            case CommonType.TaskSubType.FindPrecious:
                            case CommonType.TaskSubType.AttackBossTimes:
                            case CommonType.TaskSubType.RunStageTimes: 
                            
			{
							    // Count-style tasks ignore param1 and add param2 toward a target
							    // of type_param[0] times level.
							    parameter += param2;
			    if (parameter >= task.type_param[0] * level)
			    {
				    Finish();
			}
                    break;
                }
            }
        }
    }
		
    
}
