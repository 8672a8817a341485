/*
 * Chooses which map region to build next and creates it from the region data held on this asset.
 * GetNormalRegion, GetStageRegion and GetBossRegion each pick a dungeon id or region name from the
 * game's data tables. They then pass the region name to CreateRegion, which finds the matching
 * entry in regionNames and builds the paired regionData entry with the shared prefabs. Random
 * picks go through GetRandomRegionId, a weighted draw. Callers own the first-region flag and the
 * sequence counter and pass them by ref. mLastRegionId stays on the asset between calls so that
 * random stage picks avoid repeating a region back to back.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MapManager : ScriptableObject
{
    public int mapId;
    public List<GameObject> regionProtos;
    public List<string> regionNames;
    /// <summary>
    /// Parallel to regionNames: the entry at index i belongs to the name at index i. Both lists
    /// must keep the same order, and regionData needs at least as many entries as regionNames.
    /// </summary>
    public List<RegionData> regionData;
    public List<GameObject> prefabs;
    public List<string> poolObjNames;
    public List<int> poolObjTypes;
    public List<int> poolObjNums;

    /// <summary>
    /// Static, so it is shared by every MapManager. CheckMap replaces it with a three-entry array
    /// when the asset check for "newmap2" succeeds.
    /// </summary>
    static public string[] mCurMaps = new string[] { "common", "newmap1" };

    /// <summary>
    /// Holds the id returned by the previous random pick in GetStageRegion, and is compared against
    /// the next random pick. It is empty until the first random pick.
    /// </summary>
    private string mLastRegionId = string.Empty;

    public void InitPrefabs()
    {
    }

    void OnLoadMap(UnityEngine.Object o, int maxnum, int curnum)
    {
    }

    private void CheckMap()
    {
        bool bnew2 = false;
        // Only ever widens the map list. If the check fails, mCurMaps keeps whatever it held
        // before.
        bnew2 = VersionManager.Instance.CheckAsset("newmap2");

        if (bnew2)
        {
            Debug.Log("tyyyyyyyyyyyyyyyyyyyyyyyyyy");
            mCurMaps = new string[] { "common", "newmap1", "newmap2" };
        }
    }

    /// <summary>
    /// Weighted random pick: each id's chance is its dungeon weight divided by the sum of all
    /// weights. Example with ids A and B weighing 1 and 3: the total is 4, so the cumulative bounds
    /// are 0.25 and 1.0. A Random.value of 0.1 returns A, and 0.6 returns B.
    /// </summary>
    private string GetRandomRegionId(string[] dungeonId)
    {
        float total = 0;
        for (int i = 0; i < dungeonId.Length; i++)
        {
            if (DataManager.Instance.dungeons.Get(dungeonId[i]) == null)
            {
                Debug.Log(dungeonId[i]);
            }
            total += DataManager.Instance.dungeons.Get(dungeonId[i]).weight;
        }
        float rValue = Random.value;
        float curSum = 0;
        for (int i = 0; i < dungeonId.Length; i++)
        {
            curSum += DataManager.Instance.dungeons.Get(dungeonId[i]).weight / total;
            if (rValue < curSum)
            {
                return dungeonId[i];
            }
        }
        // Reached when rValue is not below the final cumulative sum, for example when Random.value
        // is exactly 1.0 or when rounding leaves the sum just under it. The first id is then used.
        return dungeonId[0];
    }

    /// <summary>
    /// Takes the first name that CompareTo reports as equal to regionname and builds its RegionData
    /// with the shared prefabs list. rdata is overwritten on every call. When no name matches,
    /// rdata is set to null and the method returns null, so callers should check both.
    /// </summary>
    public GameObject CreateRegion(string regionname, ref RegionData rdata)
    {
        RegionData rd = null;
        for (int i = 0; i < regionNames.Count; i++)
        {
            if (regionNames[i].CompareTo(regionname) == 0)
            {
                rd = regionData[i];
                break;
            }
        }
        rdata = rd;
        if (rd == null)
        {
            Debug.Log("notfound " + regionname);
            return null;
        }
        return rd.CreateRegion(prefabs);
    }

    public GameObject GetNormalRegion(ref bool mIsFirst, ref int mSequenceId, ref RegionData rd)
    {
        // The start sequence is looked up with score 0 while the tutorial state is 0; otherwise
        // the user's max score is used.
        DataMapStartSequence.SubSequence sequence;
        if (User.Instance.GetTutorial() == 0)
        {
            sequence = DataManager.Instance.mapStartSequence.Get(mapId.ToString(), 0);
        }
        else
        {
            sequence = DataManager.Instance.mapStartSequence.Get(mapId.ToString(), User.Instance.GetMaxScore());
        }

        string regionId;
        // Order of choice: the map's start region on the first call, then the start sequence
        // indexed by mSequenceId, then weighted random picks from the map group for the current
        // map score.
        if (mIsFirst)
        {
            // Clearing the caller's flag makes the start region appear only once. mSequenceId is
            // not advanced here, so the sequence still begins at index 0 on the next call.
            mIsFirst = false;
            DataMapInfo.MapInfo mapInfo = DataManager.Instance.mapInfo.Get(mapId.ToString());
            regionId = mapInfo.start;
        }
        else if (sequence != null && mSequenceId < sequence.dungeonId.Length)
        {
            // The post-increment returns the current index and advances the caller's counter. Once
            // the counter reaches the sequence length, later calls fall through to random picks.
            regionId = sequence.dungeonId[mSequenceId++];
        }
        else
        {
            DataMapGroup.SubGroup group;
            group = DataManager.Instance.mapGroup.Get(mapId.ToString(), Player.Instance.mCurMapScore);
            regionId = GetRandomRegionId(group.dungeonId);
        }
        // Converts the dungeon id into the region name that CreateRegion matches against
        // regionNames.
        string regionname = DataManager.Instance.dungeons.Get(regionId).value;
        return CreateRegion(regionname, ref rd);
    }

    /// <summary>
    /// Stage variant: it takes the level's ordered ids first, then random ids. Once StageManager
    /// reports the task over, it returns the map's gameOver region instead.
    /// </summary>
    public GameObject GetStageRegion(int stageId, int type, ref int mSequenceId, ref RegionData rd)
    {
        if (!StageManager.Instance.GetTaskOver())
        {
            string[] order_id = null;
            string[] rnd_id = null;
            // type 0 selects the level's first pair of ordered and random lists, and type 1
            // selects the second pair.
            if (type == 0)
            {
                order_id = DataManager.Instance.gameLevel.Get(stageId.ToString()).order_map_id1;
                rnd_id = DataManager.Instance.gameLevel.Get(stageId.ToString()).random_map_id1;
            }
            else if (type == 1)
            {
                order_id = DataManager.Instance.gameLevel.Get(stageId.ToString()).order_map_id2;
                rnd_id = DataManager.Instance.gameLevel.Get(stageId.ToString()).random_map_id2;
            }


            string regionId;
            if (order_id != null && mSequenceId < order_id.Length)
            {
                regionId = order_id[mSequenceId++];
            }
            else
            {
                do
                {
                    regionId = GetRandomRegionId(rnd_id);
                }
                while (regionId == mLastRegionId && rnd_id.Length > 1); // 要求不能连续出现相同的地块，除非总共只有一块可以用的地块
                // 由于获取随机地块的时候，mLastRegionId尚未被更新为新获取的随机地块，因此这里额外判断rnd_id.Lengh > 1这个条件，避免死循环

                mLastRegionId = regionId;
            }
            string regionname = DataManager.Instance.dungeons.Get(regionId).value;
            return CreateRegion(regionname, ref rd);
        }
        else
        {
            // The game-over region bypasses both lists and leaves mSequenceId and mLastRegionId
            // untouched.
            string regionid = DataManager.Instance.mapInfo.Get(mapId.ToString()).gameOver;
            string regionname = DataManager.Instance.dungeons.Get(regionid).value;
            return CreateRegion(regionname, ref rd);
        }
    }

    public GameObject GetBossRegion(ref RegionData rd)
    {
        // The boss region name comes straight from map info, so no dungeon lookup is needed before
        // CreateRegion.
        string regionname = DataManager.Instance.mapInfo.GetBossRegion(mapId.ToString());
        return CreateRegion(regionname, ref rd);
    }

    // 添加这个函数，来证明MapManager的生命周期
    public void OnDestroy()
    {
        Debug.LogWarning("mapmanager destroy");
    }
}
