/*
 * Parses the character table into DataCharacter rows and looks them up by string id. Each row
 * after row 0 is read left to right: eleven strings, seven integers and one float, then three
 * columns for each of MAX_LEVEL skill levels, then nine comma-separated lists. That makes 43
 * columns when MAX_LEVEL is 5. The per-level arrays are created in the DataCharacter constructor
 * with the MAX_LEVEL value at that moment.
 */
using System.Collections.Generic;

#region 角色表 ---------------------------------------------------------
/// <summary>
/// 角色表，行的顺序与GameManager.mStartChars（Awake里CheckWebAsset设的9个）一致，角色选择按下标取
/// </summary>
public class DataCharacters : wlDataObject
{
    public List<DataCharacter> mList;

    public DataCharacters()
    {
        mList = new List<DataCharacter>();
    }

    /// <summary>
    /// Static and writable: it sizes both the per-level arrays and the column loop, so it must not
    /// change between creating a DataCharacter and filling it.
    /// </summary>
    public static int MAX_LEVEL = 5;   //技能最高等级

    public DataCharacter Get(string id)
    {
        // Returns the first row with the same id string, or null.
        return mList.Find(c => (c.id == id));
    }

    public override void InitFromStringTable(string[][] t)
    {
        for (int i = 1; i < t.Length; i++)
        {
            DataCharacter pDataChar = new DataCharacter();
            int j = 0;
            pDataChar.id = t[i][j++];
            pDataChar.name = t[i][j++];
            pDataChar.name_text = t[i][j++];
            pDataChar.desc = t[i][j++];
            pDataChar.icon = t[i][j++];
            pDataChar.unlock_icon = t[i][j++];
            pDataChar.idle = t[i][j++];
            pDataChar.sound = t[i][j++];
            pDataChar.path = t[i][j++];
            pDataChar.over_animation = t[i][j++];
            pDataChar.skill_text = t[i][j++];
            pDataChar.hp_type = wlUtil.ToInt(t[i][j++]);
            pDataChar.max_level = wlUtil.ToInt(t[i][j++]);
            pDataChar.skill_show = wlUtil.ToInt(t[i][j++]);
            pDataChar.skill_trigger = wlUtil.ToInt(t[i][j++]);
            pDataChar.skill_trigger_num = wlUtil.ToInt(t[i][j++]);
            pDataChar.unlock_type = wlUtil.ToInt(t[i][j++]);
            pDataChar.unlock_num = wlUtil.ToInt(t[i][j++]);
            pDataChar.effect = wlUtil.ToFloat(t[i][j++]);

            //每级技能：升级宝石类型、数量、效果参数
            for (int k = 0; k < MAX_LEVEL; k++)
            {
                // Columns interleave by level. With 19 fixed columns before them, level k uses
                // columns 19+3k to 21+3k, so level 1 reads columns 22, 23 and 24.
                pDataChar.up_type[k] = wlUtil.ToInt(t[i][j++]);
                pDataChar.up_num[k] = wlUtil.ToInt(t[i][j++]);
                pDataChar.par[k] = wlUtil.ToFloat(t[i][j++]);
            }

            //多个取值用逗号分开
            pDataChar.remarks = t[i][j++].Split(',');
            pDataChar.randact = t[i][j++].Split(',');
            pDataChar.run = t[i][j++].Split(',');
            pDataChar.runwave = t[i][j++].Split(',');
            pDataChar.left = t[i][j++].Split(',');
            pDataChar.right = t[i][j++].Split(',');
            pDataChar.roll = t[i][j++].Split(',');
            pDataChar.jump = t[i][j++].Split(',');
            pDataChar.rush = t[i][j++].Split(',');

            // Rows are appended, so calling this twice doubles the list.
            mList.Add(pDataChar);
        }
    }

    [System.Serializable]
    public class DataCharacter
    {
        public string id;
        public string name;
        public string name_text;
        public string desc;
        public string icon;
        public string unlock_icon;
        public string idle;
        public string sound;
        public string path;             //角色预制体名
        public string over_animation;
        public string skill_text;
        public int hp_type;             //ID_HP表的血量类型
        public int max_level;
        public int skill_show;
        public int skill_trigger;
        public int skill_trigger_num;
        public int unlock_type;         //0免费 1金币 2钻石 3碎片 4飞行次数
        public int unlock_num;
        public float effect;            //技能0级的效果
        public int[] up_type;           //CommonType.LevelUpType
        public int[] up_num;
        public float[] par;
        public string[] remarks;
        public string[] randact;
        public string[] run;
        public string[] runwave;
        public string[] left;
        public string[] right;
        public string[] roll;
        public string[] jump;
        public string[] rush;

        public DataCharacter()
        {
            up_type = new int[MAX_LEVEL];
            up_num = new int[MAX_LEVEL];
            par = new float[MAX_LEVEL];
        }
    };
};
#endregion ------------------------------------------------------------
