/*
 * Tracks the player's progress in the current server campaign and reconciles it with a copy stored
 * in User and with the server leaderboard. Game code reports events through FireTaskEvent, which
 * adds matching event amounts to mRecorder while the static mFlag gate is open. Once both sync
 * flags are set, FindNewData compares the server campaign (mActiveInfo, mActiveRank) with the
 * local one: a higher server score is adopted, a lower one is uploaded, and a new campaign id
 * replaces the local data. UpdateLocalActiveInfo closes the gate, and ReadLocalActive,
 * UpdateCurActiveData, Init and UpdateLocalActiveRank reopen it.
 */
using UnityEngine;

public class Active
{

    public NetworkManager.CampaignInfo mActiveInfo;
    public NetworkManager.LeaderBoard mActiveRank;
    public bool mDBSynFlag = false;//服务器是否已经返回数据，如果返回添加该值为true，始发为false
    public bool mLocalSynFlag = false;//本地数据是否有读取，如果读取为true，始发为false
    public int mScoreFromDB = 0;
    /// <summary>
    /// Static gate for FireTaskEvent: while it is false, every reported event is dropped.
    /// </summary>
    static private bool mFlag = false;
    /// <summary>
    /// Progress for the current campaign. It is kept as a float but parsed and uploaded as an
    /// integer.
    /// </summary>
    private float mRecorder = 0.0f;
    /// <summary>
    /// Numeric campaign type, matched against TaskSubType values directly and through the alias
    /// codes in IsSameType.
    /// </summary>
    private int mCurActiveType = 0;
    private int mActiveParam1 = 0;
    private int mActiveParam2 = 0;
    public string mCurActiveId;
    static private Active mInstance;
    /// <summary>
    /// Static flag: while true, the next FireTaskEvent call runs FindNewData first. It starts true
    /// and is set again at each OneGameEnd.
    /// </summary>
    static private bool startGame = true;

    static public Active Instance
    {
        get
        {
            if (mInstance == null)
            {
                // Created lazily on first access.
                mInstance = new Active();
            }
            return mInstance;
        }
    }
    public void SaveLocalActive()
    {
        User.Instance.localActiveId = mCurActiveId;
        User.Instance.localActiveType = mCurActiveType;
        User.Instance.localActiveParam1 = mActiveParam1;
        User.Instance.localActiveParam2 = mActiveParam2;
        User.Instance.localActiveResult = mRecorder.ToString();
        User.Instance.Save();
    }
    public void ReadLocalActive()
    {
        mCurActiveId = User.Instance.localActiveId;
        mCurActiveType = User.Instance.localActiveType;
        mActiveParam1 = User.Instance.localActiveParam1;
        mActiveParam2 = User.Instance.localActiveParam2;
        mRecorder = wlUtil.ToInt(User.Instance.localActiveResult);
        mFlag = true;
        mLocalSynFlag = true;
    }
    public void UpdateCurActiveData()
    {
        // With no server campaign, the locally stored one is used. Otherwise mActiveRank must also
        // be set, because its score is parsed below.
        if (mActiveInfo == null)
        {
            ReadLocalActive();
        }
        else
        {
            mCurActiveId = mActiveInfo.id;
            mCurActiveType = mActiveInfo.type;
            mActiveParam1 = mActiveInfo.param1;
            mActiveParam2 = mActiveInfo.param2;
            mRecorder = wlUtil.ToInt(mActiveRank.myScore);
        }
        mFlag = true;
    }
    public void Init()
    {
        // Resets to an empty campaign with id "0" and opens the event gate and the local-sync
        // flag, so events are counted from zero.
        mScoreFromDB = 0;
        mCurActiveType = 0;
        mActiveParam1 = 0;
        mActiveParam2 = 0;
        mRecorder = 0f;
        mCurActiveId = "0";
        mFlag = true;
        mLocalSynFlag = true;
    }
    /*--------------------------------------------------------------------------*/
    // 查找是否有新的数据
    public void FindNewData()
    {

        // The comparison needs both server and local data. mActiveInfo and mActiveRank are
        // dereferenced here, so they must be set once mDBSynFlag is true.
        if (mDBSynFlag && mLocalSynFlag)
        {
            // 判断数据库传来的数据是否发生了变化
            if (string.Compare(mActiveInfo.id, mCurActiveId) == 0)
            {
                // 若没有变化，判断数据库传回的数据是否比本地保存的数据要大
                if (wlUtil.ToInt(mActiveRank.myScore) > mRecorder)
                {
                    // The server wins: a server score of "150" against local 120 sets mRecorder to
                    // 150 and updates User's stored result, without calling Save.
                    mRecorder = wlUtil.ToInt(mActiveRank.myScore);
                    mFlag = true;
                    User.Instance.localActiveResult = mRecorder.ToString();
                }
                else if (wlUtil.ToFloat(mActiveRank.myScore) < mRecorder) // 如果服务器上的信息小于本地的信息,上传数据到服务器上
                {
                    // The server is behind: server "120" against local 150.7 sends request 20017
                    // with CampaignId and CampaignScore "150", the progress truncated to int.
                    // Equal scores send nothing.
                    ActionParam param = new ActionParam();
                    param["CampaignId"] = mCurActiveId;
                    param["CampaignScore"] = ((int)mRecorder).ToString();
                    Net.Instance.Send(20017, null, param, true);
                }
            }
            else
            {
                if (mDBSynFlag)
                {
                    // A different campaign id means the server campaign replaces the local one:
                    // fields and progress are taken from the server, then saved to User.
                    UpdateCurActiveData();
                    SaveLocalActive();
                }
            }
        }
    }
    public void UpdateLocalActiveInfo(NetworkManager.CampaignInfo info)
    {
        // Closes the event gate until ReadLocalActive, UpdateCurActiveData, Init, FindNewData or
        // UpdateLocalActiveRank opens it again.
        mFlag = false;
        if (string.Compare(info.id, User.Instance.localActiveId) != 0) // 是新的活动
        {
            // A new id resets the stored progress to "0" and records the new campaign in User,
            // without calling Save. With the same id, the stored fields are kept.
            User.Instance.localActiveResult = "0";
            User.Instance.localActiveType = info.type;
            User.Instance.localActiveParam1 = info.param1;
            User.Instance.localActiveParam2 = info.param2;
            User.Instance.localActiveId = info.id;
        }
    }
    public void UpdateLocalActiveRank(NetworkManager.LeaderBoard lb)
    {
        // Stored "80" with server "100": the server score is stored and everything is reloaded
        // from User, which also opens the gate. Stored "120" keeps the local value and only opens
        // the gate.
        if (wlUtil.ToInt(User.Instance.localActiveResult) <= wlUtil.ToInt(lb.myScore))
        {
            User.Instance.localActiveResult = lb.myScore;
            ReadLocalActive();
            return;
        }
        mFlag = true;
    }
    private bool IsSameType(CommonType.TaskSubType type)
    {
        // An event matches when its enum value equals the campaign type, or when the type is the
        // alias code listed for it below; for example, type 9 accepts Score events.
        if (mCurActiveType == (int)type)
            return true;
        switch (type)
        {
            case CommonType.TaskSubType.Collect:
                return mCurActiveType == 7;
            case CommonType.TaskSubType.Score:
                return mCurActiveType == 9;
            case CommonType.TaskSubType.Jump:
                return mCurActiveType == 15;
            case CommonType.TaskSubType.Slide:
                return mCurActiveType == 17;
            case CommonType.TaskSubType.DestroyItem:
                return mCurActiveType == 11;
            case CommonType.TaskSubType.RunDistance:
                return mCurActiveType == 22;
            default:
                break;
        }
        return false;
    }
    /************事件改变，fire出相应函数*************/
    public void FireTaskEvent(CommonType.TaskSubType type, int param1, float param2)
    {
        if (startGame)
        {
            // The first event after start, or after a game end, syncs with the server before
            // anything is counted.
            FindNewData();
            startGame = false;
        }
        if (!mFlag)
        {
            return;
        }
        if (type == CommonType.TaskSubType.OneGameEnd || type == CommonType.TaskSubType.OneGameStart)
        {
            // On game end the next event re-syncs as well, because startGame is set again.
            if (type == CommonType.TaskSubType.OneGameEnd)
            {
                startGame = true;
                FindNewData();
            }
            // For these campaign types, progress counts per game, so it is cleared at each game
            // start and end. For other types, the start or end event falls through and is counted
            // only if it matches the type.
            if (mCurActiveType == 9 || mCurActiveType == 15 || mCurActiveType == 7 || mCurActiveType == 17
                || mCurActiveType == 11 || mCurActiveType == 22 || mCurActiveType == 8)
            {
                mRecorder = 0f;
                return;
            }
        }
        if (!IsSameType(type))
        {
            return;
        }
        switch (type)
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
                    // These events count only when param1 equals mActiveParam1: with mActiveParam1
                    // 3, FireTaskEvent(Collect, 3, 2) adds 2, and FireTaskEvent(Collect, 4, 2)
                    // adds nothing.
                    if (mActiveParam1 == param1)
                    {
                        mRecorder += param2;
                    }
                }
                break;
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
                {
                    // These events add param2 whatever param1 is. Types not listed in either group
                    // are ignored.
                    mRecorder += param2;
                }
                break;

            default:
                break;
        }
    }
}
