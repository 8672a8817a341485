/*
 * Holds the game's static data tables and loads them from the "data.wl" asset bundle into one
 * persistent singleton component. Code reaches the component through Instance, which finds or
 * creates it on a GameObject named "GameManager" and keeps that object alive across scene loads.
 * When Start runs, it asks wlLoader for the bundle. Its callback fills each table property by
 * asset name and then sets GameManager.Instance.dataLoaded. Until that flag is true, the table
 * properties may still be null. dataWait repeats the same load after a one-second delay and
 * reports load progress to GameManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataManager : MonoBehaviour
{
    public GameObject scene1;
    public GameObject boss1;
    private static Dictionary<string, int> gr;
    /// <summary>
    /// Maps a table name to a new, empty ScriptableObject of the matching type, returned as
    /// wlDataObject, so every listed type has to derive from wlDataObject. The keys are the same
    /// asset names that Start and dataWait pass to bundle.Load, so a new table needs a case here as
    /// well as a property and a load line.
    /// </summary>
    public static wlDataObject CreateInstance(string name)
    {
        switch (name)
        {
            case "DataBoss": return ScriptableObject.CreateInstance<DataBoss>();
            case "DataCharacters": return ScriptableObject.CreateInstance<DataCharacters>();
            case "DataChestDaily": return ScriptableObject.CreateInstance<DataChestDaily>();
            case "DataChestFree": return ScriptableObject.CreateInstance<DataChestFree>();
            case "DataChestMoney": return ScriptableObject.CreateInstance<DataChestMoney>();
            case "DataDailyTasks": return ScriptableObject.CreateInstance<DataDailyTasks>();
            case "DataDungeons": return ScriptableObject.CreateInstance<DataDungeons>();
            case "DataMapInfo": return ScriptableObject.CreateInstance<DataMapInfo>();
            case "DataMapGroup": return ScriptableObject.CreateInstance<DataMapGroup>();
            case "DataMapStartSequence": return ScriptableObject.CreateInstance<DataMapStartSequence>();
            case "DataExps": return ScriptableObject.CreateInstance<DataExps>();
            case "DataItems": return ScriptableObject.CreateInstance<DataItems>();
            case "DataNormalTasks": return ScriptableObject.CreateInstance<DataNormalTasks>();
            case "DataPurchase": return ScriptableObject.CreateInstance<DataPurchase>();
            case "DataSkills": return ScriptableObject.CreateInstance<DataSkills>();
            case "DataTrophy": return ScriptableObject.CreateInstance<DataTrophy>();
            case "DataRank": return ScriptableObject.CreateInstance<DataRank>();
            case "DataName": return ScriptableObject.CreateInstance<DataName>();
            case "VIP": return ScriptableObject.CreateInstance<VIP>();
            // The key "ID_HP" creates an ID_HPs, matching the asset name used when loading id_hps.
            case "ID_HP": return ScriptableObject.CreateInstance<ID_HPs>();
            case "DataChallenge": return ScriptableObject.CreateInstance<DataChallenge>();
            case "DataPrecious": return ScriptableObject.CreateInstance<DataPrecious>();
            case "Help": return ScriptableObject.CreateInstance<Help>();
            case "Sensitive": return ScriptableObject.CreateInstance<Sensitive>();
            case "DataWords": return ScriptableObject.CreateInstance<DataWords>();
            case "DataLeaf": return ScriptableObject.CreateInstance<DataLeaf>();
            case "DataMissleMatrix": return ScriptableObject.CreateInstance<DataMissleMatrix>();
            case "GameLevel":return ScriptableObject.CreateInstance<GameLevel>();
            case "Pay": return ScriptableObject.CreateInstance<Pay>();
            case "DataQianDao": return ScriptableObject.CreateInstance<DataQianDao>();
            case "DataNotification": return ScriptableObject.CreateInstance<DataNotification>();
        }
		// Any name without a case, including one that differs only in letter case (for example
		// "databoss"), falls through to null, so callers have to check the result.
		return null;
    }


    /// <summary>
    /// Every table property stays null until the bundle callback assigns it. Because each load uses
    /// an "as" cast, a property is also left null when the bundle lacks that asset name or holds it
    /// under another type.
    /// </summary>
    public DataBoss boss { get; set; }
    public DataCharacters characters { get; set; }
    public DataChestDaily chestDaily { get; set; }
    public DataChestFree chestFree { get; set; }
    public DataChestMoney chestMoney { get; set; }
    public DataDailyTasks dailyTasks { get; set; }
    public DataDungeons dungeons { get; set; }
    public DataMapInfo mapInfo { get; set; }
    public DataMapStartSequence mapStartSequence { get; set; }
    public DataMapGroup mapGroup { get; set; }
    public DataExps exps { get; set; }
    public DataItems items { get; set; }
    public DataNormalTasks normalTasks { get; set; }
    public DataPurchase purchase { get; set; }
    public DataSkills skills { get; set; }
    public DataTrophy trophy { get; set; }
    public DataRank Ranks { get; set; }
    public DataName Names { get; set; }
    public VIP Vips { get; set; }
    public ID_HPs id_hps { get; set; }
    public DataChallenge challenges { get; set; }
    public DataPrecious precious { get; set; }
    public Help helpInfo { get; set; }
    public Sensitive sensitive { get; set; }
    public DataWords words { get; set; }
    public DataLeaf dataLeaf { get; set; }
    public DataMissleMatrix mMatrixes { get; set; }
	public GameLevel gameLevel {get;set;}
	public Pay pay {get;set;}
    public DataQianDao dataQianDao { get; set; }
    public DataNotification dataNotification { get; set; }

    private static DataManager mInstance = null;
    /// <summary>
    /// Lazy singleton accessor. The first call looks for an existing DataManager in the scene. If
    /// none exists, it adds one to the "GameManager" object, creating that object when it is
    /// missing. Later calls return the cached reference.
    /// </summary>
    public static DataManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(DataManager)) as DataManager;
                if (mInstance == null)
                {
                    // FriendManager.Instance looks up the same "GameManager" name, so both
                    // managers can end up as components on one shared GameObject.
                    GameObject container = GameObject.Find("GameManager");
                    if (container == null)
                        container = new GameObject("GameManager");
                    mInstance = container.AddComponent<DataManager>();
                }
                // DontDestroyOnLoad acts on the whole GameObject, so every component on the shared
                // "GameManager" object also survives scene changes.
                DontDestroyOnLoad(mInstance.gameObject);
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Progress callback for dataWait. It forwards the fraction t to GameManager, tagged as the
    /// DATA loading step.
    /// </summary>
    private void OnProgress(float t)
    {
        GameManager.Instance.OnProgress(GameManager.LOADING_TYPE.DATA, t);
    }
    /// <summary>
    /// Unity calls Start once, before this component's first update. This load passes no progress
    /// callback, so loading done from here reports no progress to GameManager.
    /// </summary>
    void Start()
    {
        wlLoader.Instance.Load("data.wl", 
            delegate(AssetBundle bundle)
        {
			// When the bundle cannot be loaded, the method logs and returns before setting
			// dataLoaded, so every table stays null and the flag stays unset.
			if (bundle == null)
			{
				wlLog.Debug("data.wl load null");
				return;
			}
            // Each table is read from the bundle by its asset name and type, one after another
            // inside the same callback.
            boss = bundle.Load("DataBoss", typeof(DataBoss)) as DataBoss;
            characters = bundle.Load("DataCharacters", typeof(DataCharacters)) as DataCharacters;
            chestDaily = bundle.Load("DataChestDaily", typeof(DataChestDaily)) as DataChestDaily;
            chestFree = bundle.Load("DataChestFree", typeof(DataChestFree)) as DataChestFree;
            chestMoney = bundle.Load("DataChestMoney", typeof(DataChestMoney)) as DataChestMoney;
            dailyTasks = bundle.Load("DataDailyTasks", typeof(DataDailyTasks)) as DataDailyTasks;
            dungeons = bundle.Load("DataDungeons", typeof(DataDungeons)) as DataDungeons;
            exps = bundle.Load("DataExps", typeof(DataExps)) as DataExps;
            items = bundle.Load("DataItems", typeof(DataItems)) as DataItems;
            normalTasks = bundle.Load("DataNormalTasks", typeof(DataNormalTasks)) as DataNormalTasks;
            purchase = bundle.Load("DataPurchase", typeof(DataPurchase)) as DataPurchase;
            skills = bundle.Load("DataSkills", typeof(DataSkills)) as DataSkills;
            trophy = bundle.Load("DataTrophy", typeof(DataTrophy)) as DataTrophy;
            mapInfo = bundle.Load("DataMapInfo", typeof(DataMapInfo)) as DataMapInfo;
            mapStartSequence = bundle.Load("DataMapStartSequence", typeof(DataMapStartSequence)) as DataMapStartSequence;
            mapGroup = bundle.Load("DataMapGroup", typeof(DataMapGroup)) as DataMapGroup;
            Ranks = bundle.Load("DataRank", typeof(DataRank)) as DataRank;
            Names = bundle.Load("DataName", typeof(DataName)) as DataName;
            Vips = bundle.Load("VIP", typeof(VIP)) as VIP;
            id_hps = bundle.Load("ID_HP", typeof(ID_HPs)) as ID_HPs;
            challenges = bundle.Load("DataChallenge", typeof(DataChallenge)) as DataChallenge;
            precious = bundle.Load("DataPrecious", typeof(DataPrecious)) as DataPrecious;
            helpInfo = bundle.Load("Help", typeof(Help)) as Help;
            sensitive = bundle.Load("Sensitive", typeof(Sensitive)) as Sensitive;
            words = bundle.Load("DataWords", typeof(DataWords)) as DataWords;
            dataLeaf = bundle.Load("DataLeaf", typeof(DataLeaf)) as DataLeaf;
            mMatrixes = bundle.Load("DataMissleMatrix", typeof(DataMissleMatrix)) as DataMissleMatrix;
            gameLevel = bundle.Load("GameLevel", typeof(GameLevel)) as GameLevel;
			pay = bundle.Load("Pay", typeof(Pay)) as Pay;
            dataQianDao = bundle.Load("DataQianDao", typeof(DataQianDao)) as DataQianDao;
            dataNotification = bundle.Load("DataNotification", typeof(DataNotification)) as DataNotification;
            // The flag is set only after every assignment above, so code that waits for dataLoaded
            // sees all the properties already filled (each one still null if its asset was
            // missing).
            GameManager.Instance.dataLoaded = true;
			});
        }
    /// <summary>
    /// Coroutine that has to be run with StartCoroutine. It waits one second and then reloads
    /// "data.wl", filling the same properties as Start and overwriting any values already there.
    /// </summary>
    public IEnumerator dataWait()
    {
        yield return new WaitForSeconds(1);
        // Unlike Start, this call passes OnProgress as a third argument, which is how GameManager
        // receives DATA progress for this load.
        wlLoader.Instance.Load("data.wl", 
            delegate(AssetBundle bundle)
        {

            boss = bundle.Load("DataBoss", typeof(DataBoss)) as DataBoss;
            characters = bundle.Load("DataCharacters", typeof(DataCharacters)) as DataCharacters;
            chestDaily = bundle.Load("DataChestDaily", typeof(DataChestDaily)) as DataChestDaily;
            chestFree = bundle.Load("DataChestFree", typeof(DataChestFree)) as DataChestFree;
            chestMoney = bundle.Load("DataChestMoney", typeof(DataChestMoney)) as DataChestMoney;
            dailyTasks = bundle.Load("DataDailyTasks", typeof(DataDailyTasks)) as DataDailyTasks;
            dungeons = bundle.Load("DataDungeons", typeof(DataDungeons)) as DataDungeons;
            exps = bundle.Load("DataExps", typeof(DataExps)) as DataExps;
            items = bundle.Load("DataItems", typeof(DataItems)) as DataItems;
            normalTasks = bundle.Load("DataNormalTasks", typeof(DataNormalTasks)) as DataNormalTasks;
            purchase = bundle.Load("DataPurchase", typeof(DataPurchase)) as DataPurchase;
            skills = bundle.Load("DataSkills", typeof(DataSkills)) as DataSkills;
            trophy = bundle.Load("DataTrophy", typeof(DataTrophy)) as DataTrophy;
            mapInfo = bundle.Load("DataMapInfo", typeof(DataMapInfo)) as DataMapInfo;
            mapStartSequence = bundle.Load("DataMapStartSequence", typeof(DataMapStartSequence)) as DataMapStartSequence;
            mapGroup = bundle.Load("DataMapGroup", typeof(DataMapGroup)) as DataMapGroup;
            Ranks = bundle.Load("DataRank", typeof(DataRank)) as DataRank;
            Names = bundle.Load("DataName", typeof(DataName)) as DataName;
            Vips = bundle.Load("VIP", typeof(VIP)) as VIP;
            id_hps = bundle.Load("ID_HP", typeof(ID_HPs)) as ID_HPs;
            challenges = bundle.Load("DataChallenge", typeof(DataChallenge)) as DataChallenge;
            precious = bundle.Load("DataPrecious", typeof(DataPrecious)) as DataPrecious;
            helpInfo = bundle.Load("Help", typeof(Help)) as Help;
            sensitive = bundle.Load("Sensitive", typeof(Sensitive)) as Sensitive;
            words = bundle.Load("DataWords", typeof(DataWords)) as DataWords;
            dataLeaf = bundle.Load("DataLeaf", typeof(DataLeaf)) as DataLeaf;
            mMatrixes = bundle.Load("DataMissleMatrix", typeof(DataMissleMatrix)) as DataMissleMatrix;
            gameLevel = bundle.Load("GameLevel", typeof(GameLevel)) as GameLevel;
            pay = bundle.Load("Pay", typeof(Pay)) as Pay;
            dataQianDao = bundle.Load("DataQianDao", typeof(DataQianDao)) as DataQianDao;
            dataNotification = bundle.Load("DataNotification", typeof(DataNotification)) as DataNotification;
            // Sets the same completion flag as Start once all the tables are reassigned.
            GameManager.Instance.dataLoaded = true;
        },OnProgress);
    }
}
