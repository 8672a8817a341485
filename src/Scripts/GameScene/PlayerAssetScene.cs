/// <summary>
/// 
/// check player info.
/// 
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerAssetScene : MonoBehaviour
{
	#region define varables
	/// <summary>
	/// The three boxes are the panes of this screen: box1 takes the ID, box2 lists pay records and
	/// box3 shows the player summary. Each Show method leaves exactly one of them active.
	/// </summary>
	private GameObject mBox1;
	private GameObject mBox2;
	private GameObject mBox3;
	
	/// <summary>
	/// One record from the server reply; payType is cast to CommonType.PayType when it is
	/// displayed.
	/// </summary>
	private class PayRecord
	{
		public int price;
		public int payType;
		public string payTime;
	}
	
	private UIInput mPromoteIdInBox;
	private OpenFailScene mOpenFailScene;
	
	private User myUser;
	private List<PayRecord> mAllPayRecords;
	/// <summary>
	/// Running total of record prices. It is set to zero only in Init and grows with each record
	/// read.
	/// </summary>
	private int mWholePrice;
	private string mPlayerData;
	
	/// <summary>
	/// GUI
	/// </summary>
	private PayRecordTableViewTest mPRTViewTest;
	private GameObject mMainCheckbtn;
	private UILabel mPlayerInfoText;
	#endregion
	
	
	/// <summary>
	/// init.
	/// </summary>
	public void Init()
	{
		// Resets the query state. myUser stays null until the first result creates a User
		// component on this object.
		myUser = null;
		mPlayerData = string.Empty;
		mWholePrice = 0;
		mAllPayRecords = new List<PayRecord>();
		
		mOpenFailScene = UIManager.Instance.mOpenFailSceneScript;
		
		mBox1 = wlUtil.Find(gameObject, "bg_root/background/box1");
		mBox2 = wlUtil.Find(gameObject, "bg_root/background/box2");
		mBox3 = wlUtil.Find(gameObject, "bg_root/background/box3");
		
		mPlayerInfoText = wlUtil.Find(mBox3, "content").GetComponent<UILabel>();
		
		// main window check button
		mMainCheckbtn = wlUtil.Find(gameObject, "bg_root/check_item");
		
		// box1
		mPromoteIdInBox = wlUtil.Find(mBox1, "inputBox/campDetail/input_here").GetComponent<UIInput>();
		
		UIEventListener.Get(wlUtil.Find(mBox1, "sendBtn")).onClick = StartCheckInfo;
		
		// box2
		UIEventListener.Get(wlUtil.Find(mBox2, "returnBtn")).onClick = ShowPlayerInfoScene;
		
		// box3
		UIEventListener.Get(wlUtil.Find(mBox3, "retBtn")).onClick = ShowPayRecordScene;
		
		// The main check button returns to the ID pane. It is hidden while that pane shows, and
		// shown again by the other two panes.
		UIEventListener.Get(mMainCheckbtn).onClick = ShowCheckScene;
		UIEventListener.Get(wlUtil.Find(gameObject, "bg_root/close_item")).onClick = ClosePlayerAssetScene;
	}
	
	private void ClosePlayerAssetScene(GameObject btn)
	{
		gameObject.SetActive(false);
		UIManager.Instance.mMainMenu.SetActive(true);
	}
	
	// show check information scene
	public void ShowCheckScene(GameObject btn)
	{
		mMainCheckbtn.SetActive(false);
		mBox1.SetActive(true);
		mBox2.SetActive(false);
		mBox3.SetActive(false);
	}
	
	// show pay record scene
	private void ShowPayRecordScene(GameObject btn)
	{
		// The return buttons of box2 and box3 lead to each other, so after a query the user moves
		// back and forth between the record list and the player summary.
		mMainCheckbtn.SetActive(true);
		mBox1.SetActive(false);
		mBox2.SetActive(true);
		mBox3.SetActive(false);
	}
	
	// show player info scene
	private void ShowPlayerInfoScene(GameObject btn)
	{
		mMainCheckbtn.SetActive(true);
		mBox1.SetActive(false);
		mBox2.SetActive(false);
		mBox3.SetActive(true);
	}
	
	// start to check player's info
	private void StartCheckInfo(GameObject btn)
	{
		string inputStr = mPromoteIdInBox.value;
		
		// Only the length is checked. Any eight characters are sent; any other length shows the
		// error dialog and sends nothing.
		if(inputStr.Length != 8)
		{
			mOpenFailScene.ShowFailInfo(CommonType.TitleType.SYS_INFO, "您输入的ID有误！", null);
			return;
		}
		// send unique id
		ActionParam para = new ActionParam();
		para["PromoteId"] = inputStr;
		// The reply arrives through AfterCheckInfo, which hides the loading view shown on the next
		// line.
		Net.Instance.Send(20041, AfterCheckInfo, para, true);
		
		UIManager.Instance.ShowLoading();
	}
	
	// after hit send button
	private void AfterCheckInfo(ActionResult actionResult)
	{
		UIManager.Instance.HideLoading();
		// network error
		if(actionResult == null)
		{
			mOpenFailScene.ShowFailInfo(CommonType.TitleType.SYS_INFO, "查询失败！", null);
			return;
		}
		
		
		// A null result and a non-zero result code both end in the same failure dialog, with the
		// panes left unchanged.
		int result = actionResult.Get<int>("result");
		
		if(result != 0)
		{
			mOpenFailScene.ShowFailInfo(CommonType.TitleType.SYS_INFO, "查询失败！", null);
			return;
		}

		// get all pay records
		int num = actionResult.Get<int>("payRecordNum");
		// Records arrive as indexed keys. With payRecordNum 2, the code reads price0, payType0 and
		// payDateTime0, then price1, payType1 and payDateTime1.
		mAllPayRecords.Clear();
		for(int i=0; i<num; ++i)
		{
			PayRecord temp = new PayRecord();
			temp.price = actionResult.Get<int>("price" + i.ToString());
			mWholePrice += temp.price;
			temp.payType = actionResult.Get<int>("payType" + i.ToString());
			temp.payTime = actionResult.Get<string>("payDateTime" + i.ToString());
			
			mAllPayRecords.Add(temp);
		}

		// get player info
		mPlayerData = string.Empty;
		// When playerDataState is 0, the empty string is passed on to FromSaveData.
		int whetherPlayerData = actionResult.Get<int>("playerDataState");
		if(whetherPlayerData != 0)
		{
			mPlayerData = actionResult.Get<string>("playerData");
		}
		
		// initialize some GUI
		ShowPayRecordScene(null);
		ShowWithUserClass(mPlayerData);

		// The table is refreshed only after GetPayRecordTableViewTestObject has stored the view,
		// and it is sized from the record count.
		if(mPRTViewTest != null)
		{
			mPRTViewTest.myScrollView.AllReset();
			mPRTViewTest.AfterStart(mAllPayRecords.Count);
		}
	}
	
	private void GetPayRecordTableViewTestObject(PayRecordTableViewTest obj)
	{
		mPRTViewTest = obj;
	}
	
	// change scroll view
	private void ShowPayRecordScroll(System.Collections.ArrayList paras)
	{
		// paras holds the row index first and the cell second. A price of 6 becomes "6RMB", and a
		// pay type outside the enum shows as its number.
		int index = (int)paras[0];
		
		string[] strs = new string[3];
		strs[0] = mAllPayRecords[index].price + "RMB";
		strs[1] = mAllPayRecords[index].payTime;
		strs[2] = ((CommonType.PayType)mAllPayRecords[index].payType).ToString();
		
		PayRecordTestCell cell = (PayRecordTestCell)paras[1];
		
		cell.Init(strs);
	}
	
	private void ShowWithUserClass(string s)
	{
		// The User component is added once and then reused; its data is replaced from the save
		// string on each query.
		if(myUser == null)
		{
			myUser = gameObject.AddComponent<User>();
		}
		myUser.FromSaveData(s);
		
		List<DataCharacters.DataCharacter> tempRole = DataManager.Instance.characters.mList;
		
		string playerInfo = "拥有钻石：" + myUser.GetCash() + "颗" + "\n"
				+ "拥有金币：" + myUser.GetCoin() + "枚" + "\n"
				+ "已经闯过 " + myUser.curStageNum + " 关" + "\n"
				+ "各个角色等级情况：" + "\n";
		
		// user level
		for (int i=0; i<tempRole.Count; ++i)
		{
			playerInfo = playerInfo + tempRole[i].name + "  " + myUser.GetRoleLevel(wlUtil.ToInt(tempRole[i].id)) + "级" + "\n"; 
		}
		
		TaskManager.PlayerTask[] tempTrophys = myUser.GetTrophys();
		
		int yiwancheng = 0;
		// A trophy counts as completed when GetTrophy returns non-zero. For example, 3 of 12 gives
		// 3 / 12 * 100 = 25, computed in float so it is not truncated.
		for(int i = 0; i < tempTrophys.Length; ++i)
		{
			if(myUser.GetTrophy(tempTrophys[i].id) != 0)
				++yiwancheng;
		}
		playerInfo = playerInfo + "成就完成度：" + ((float)yiwancheng / tempTrophys.Length * 100) + "%" + "\n";
		
		mPlayerInfoText.text = playerInfo;
	}
}
