/*
 * Runs an administrator's feedback desk. It downloads the feedback entries, lists them in a table
 * view, shows one in detail and lets the administrator reply to it or delete it. Box3 holds the
 * list, box1 the detail view and box2 the reply form, and each Show method turns on one of them.
 * mCurFeedbackIndex is the shared cursor into mFeedBcItems; cell clicks set it and reply and
 * delete read it. Both requests finish in AfterSendProcFeedback, which on success drops the entry
 * at the cursor and lets AfterProcFeedbackSucs move the cursor and redraw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 
/// in administration scene 
/// deal with in-coming message of feed back
/// 
/// </summary>
public class ProcFeedbackScene : MonoBehaviour
{
	public GameObject mAdmProcCustmServcSnBox1 { get; set; }
	public GameObject mAdmProcCustmServcSnBox2 { get; set; }
	public GameObject mAdmProcCustmServcSnBox3 { get; set; }
	
	private List<FeedBackItem> mFeedBcItems;
	
	/// <summary>
	/// -1 means no entry is selected; any other value is an index into mFeedBcItems.
	/// </summary>
	public int mCurFeedbackIndex { get; set; }
	
	/// <summary>
	/// GUI
	/// </summary>
	public FeedbackTableViewTest mFTableViewTest{ get; set; }
	
	public void Init()
	{
		// Init must run before any button or callback fires, since they use the list and boxes set
		// here. The scene then stays hidden until the administration button opens it.
		mCurFeedbackIndex = -1;
		mFeedBcItems = new List<FeedBackItem>();
		
		// first enter custom service scene
		gameObject.SetActive(false);
		
		mAdmProcCustmServcSnBox1 = wlUtil.Find(gameObject, "bg_root/background/box1");
		mAdmProcCustmServcSnBox2 = wlUtil.Find(gameObject, "bg_root/background/box2");
		mAdmProcCustmServcSnBox3 = wlUtil.Find(gameObject, "bg_root/background/box3");

        wlUtil.Find(UIManager.Instance.mMenurole, "customService/text").GetComponent<UILabel>().text = "反馈处理";
        UIEventListener.Get(wlUtil.Find(UIManager.Instance.mAdministrationScene, "bg_root/background/proc_feedback/btn")).onClick = OpenAdminProcFeedbc;
		UIEventListener.Get(wlUtil.Find(gameObject, "bg_root/close_item")).onClick = CloseProcFeedbackScene;
		
		UIEventListener.Get(wlUtil.Find(mAdmProcCustmServcSnBox1, "deleteBtn")).onClick = DeleteFeedback;
		UIEventListener.Get(wlUtil.Find(mAdmProcCustmServcSnBox1, "sendBtn")).onClick = ShowProcFeedback;
		UIEventListener.Get(wlUtil.Find(mAdmProcCustmServcSnBox1, "retBtn")).onClick = ShowFeedbackBar;
		
		UIEventListener.Get(wlUtil.Find(mAdmProcCustmServcSnBox2, "sendBtn")).onClick = SendProcFeedback;
		UIEventListener.Get(wlUtil.Find(mAdmProcCustmServcSnBox2, "returnBtn")).onClick = ShowFeedbackInfo;
	}
	
	/// <summary>
	/// open administration/process feedback
	/// </summary>
	/// <param name="btn"></param>
	private void OpenAdminProcFeedbc(GameObject btn)
	{
		// The list box is shown and the scene activated before the request is sent, so the reply
		// only has to fill the table.
		UIManager.Instance.ShowLoading();
		
		UIManager.Instance.mAdministrationScene.SetActive(false);
		ShowFeedbackBar(null);
		gameObject.SetActive(true);
		Net.Instance.Send(20035, UpdateFeedbackCall, null, true);
	}
	
	/// <summary>
	/// update feedback
	/// </summary>
	/// <param name="actionResult"></param>
	private void UpdateFeedbackCall(ActionResult actionResult)
	{
		UIManager.Instance.HideLoading();
		if(actionResult == null)
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, "网络有问题", null);
			return;
		}
		
		// total num of feedback data
		int sum = actionResult.Get<int>("Sum");
		// Entries are read by indexed keys from Id0 up to Id{Sum-1} and replace the previous list.
		mFeedBcItems.Clear();
		for(int i=0; i<sum; ++i)
		{
			FeedBackItem temp = new FeedBackItem();
			
			temp.Id = actionResult.Get<long>("Id" + i.ToString()); 			// feedback id
			temp.Name = actionResult.Get<string>("Name" + i.ToString()); 	// name
			temp.UserId = actionResult.Get<string>("UserId" + i.ToString());	// user id
			temp.Content = actionResult.Get<string>("Content" + i.ToString());  // content
			
			// yy-mm-dd
			string[] tempStr = actionResult.Get<string>("SendDate" + i.ToString()).Split(' ');
			// The send date holds a date part and a time part separated by a space. Only the date
			// part is kept, split at each '-' into pieces; the table shows the second and third
			// piece.
			string[] date = tempStr[0].Split('-');	
			temp.SendDate = date;
			
			temp.State = actionResult.Get<int>("State" + i.ToString()).ToString();
			
			mFeedBcItems.Add(temp);
		}
		
		// On a non-empty reply the cursor moves to the first entry. On an empty one only the
		// message is shown, and the table is not refreshed.
		if(mFeedBcItems.Count > 0)
		{
			// show first or current
			mCurFeedbackIndex = 0;
			
			if(mFTableViewTest != null)
			{
				mFTableViewTest.myScrollView.AllReset();
				mFTableViewTest.AfterStart(mFeedBcItems.Count);
			}
		}
		else
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, "木有人反馈啦！", null);
		}
	}
	
	private void ShowFeedbackBar(GameObject btn)
	{
		mAdmProcCustmServcSnBox1.SetActive(false);
		mAdmProcCustmServcSnBox2.SetActive(false);
		mAdmProcCustmServcSnBox3.SetActive(true);
	}
	
	private void ShowFeedbackInfo(GameObject btn)
	{
		// get cell's knowledge
		FeedbackTestCell fb = btn.transform.parent.parent.gameObject.GetComponent<FeedbackTestCell>();
		// Cell buttons sit two levels below their FeedbackTestCell, so the grandparent supplies
		// the index. When the grandparent has no cell, the current cursor is kept.
		if(fb != null)
		{
			mCurFeedbackIndex = fb.GetIndex();
		}
		
		ShowFeedbackInfo(mFeedBcItems[mCurFeedbackIndex]);
	}
	
	/// <summary>
	/// show feedback information
	/// </summary>
	/// <param name="item"></param>
	private void ShowFeedbackInfo(FeedBackItem item)
	{
		if(item != null)
		{
			wlUtil.Find(mAdmProcCustmServcSnBox1, "name").GetComponent<UILabel>().text = item.Name;
			wlUtil.Find(mAdmProcCustmServcSnBox1, "userid").GetComponent<UILabel>().text = item.UserId;
			wlUtil.Find(mAdmProcCustmServcSnBox1, "content").GetComponent<UILabel>().text = item.Content;
		
			mAdmProcCustmServcSnBox1.SetActive(true);
			mAdmProcCustmServcSnBox2.SetActive(false);
			mAdmProcCustmServcSnBox3.SetActive(false);
		}
		else
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, "木有人反馈啦！", null);
		}
	}
	
	/// <summary>
	/// show processing feedback GUI
	/// </summary>
	/// <param name="btn"></param>
	private void ShowProcFeedback(GameObject btn)
	{
		// Replying needs a cursor inside the list; -1 or a stale index shows the message instead
		// of the reply form.
		if(mCurFeedbackIndex < 0 || mCurFeedbackIndex >= mFeedBcItems.Count)
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, "当前反馈不存在！", null);
			return;
		}
		mAdmProcCustmServcSnBox1.SetActive(false);
		mAdmProcCustmServcSnBox2.SetActive(true);
		mAdmProcCustmServcSnBox3.SetActive(false);
	}
	
	/// <summary>
	/// send feedback content to player
	/// </summary>
	/// <param name="btn"></param>
	private void SendProcFeedback(GameObject btn)
	{
		ActionParam para = new ActionParam();

		// info need for send msg to player
		FeedBackItem item = mFeedBcItems[mCurFeedbackIndex];
		// The request carries the entry's id as text, the player's id and whatever is typed in the
		// box2 input.
		para["Id"] = item.Id.ToString();
		para["UserId"] = item.UserId;
		
		string feedB = wlUtil.Find(mAdmProcCustmServcSnBox2, "inputBox/campDetail/input_here").GetComponent<UIInput>().text;
		para["Content"] = feedB;
		
		UIManager.Instance.ShowLoading();
		Net.Instance.Send(20036, AfterSendProcFeedback, para, true);
	}
	
	private void AfterSendProcFeedback(ActionResult actionResult)
	{
		UIManager.Instance.HideLoading();
		if(actionResult == null)
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.INVALID_NET, "网络Hold不住啦！", null);
			return;
		}
		
		int result = actionResult.Get<int>("result");
		// Only result 0 removes the entry at the cursor, so the cursor must not change while the
		// request is pending. Any other code leaves the list unchanged.
		if(result == 0)
		{
			// remove data
			mFeedBcItems.RemoveAt(mCurFeedbackIndex);
			AfterProcFeedbackSucs();
		}
		else
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, "处理失败啦！", null);
		}
	}
	
	private void AfterProcFeedbackSucs()
	{
		UIManager.Instance.mMainMenuScript.mIsSlide1 = UIManager.Instance.mOpenFailSceneScript.getSaveIsSlide1();
		
		// refresh scroll view
		if(mFTableViewTest != null)
		{
			mFTableViewTest.myScrollView.AllReset();
			mFTableViewTest.AfterStart(mFeedBcItems.Count);
		}
		
		// show feedback information
		if(mFeedBcItems.Count <= 0)
		{
			// An empty list clears the cursor and closes the scene.
			mCurFeedbackIndex = -1;
			CloseProcFeedbackScene(null);
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, "木有人反馈啦！", null);
		}
		else if(mCurFeedbackIndex >=0 && mCurFeedbackIndex < mFeedBcItems.Count)
		{
			// After a removal, the same index points at the following entry. For example, removing
			// index 1 of 3 leaves the cursor on the entry that was third.
			ShowFeedbackBar(null);
		}
		else
		{
			// When the last entry was removed, the cursor falls outside the list, for example
			// index 2 with two entries left, and goes back to 0.
			mCurFeedbackIndex = 0;
			ShowFeedbackBar(null);
		}
	}	
	
	private void CloseProcFeedbackScene(GameObject btn)
	{
		gameObject.SetActive(false);
	}
	
	private void DeleteFeedback(GameObject btn)
	{
		// get cell's knowledge
		FeedbackTestCell fb = btn.transform.parent.parent.gameObject.GetComponent<FeedbackTestCell>();
		if(fb != null)
		{
			mCurFeedbackIndex = fb.GetIndex();
		}
		
		// Deleting follows the same bounds rule as replying. It sends only the id and reuses the
		// reply callback, so a successful delete also removes the entry locally.
		if(mCurFeedbackIndex < 0 || mCurFeedbackIndex >= mFeedBcItems.Count)
		{
			UIManager.Instance.mOpenFailSceneScript.ShowFailInfo(CommonType.TitleType.SYS_INFO, "当前反馈不存在！", null);
			return;
		}
		
		ActionParam para = new ActionParam();
		
		FeedBackItem item = mFeedBcItems[mCurFeedbackIndex];
		
		para["Id"] = item.Id.ToString();
		
		UIManager.Instance.ShowLoading();
		Net.Instance.Send(20037, AfterSendProcFeedback, para, true);
	}
	
	private void GetFeedbackTableViewTestObject(FeedbackTableViewTest obj)
	{
		// Until this stores the table view, list refreshes are skipped.
		mFTableViewTest = obj;
	}
	
	/// <summary>
	/// change scroll view
	/// </summary>
	/// <param name="paras"></param>
	private void ShowFeedbackScroll(System.Collections.ArrayList paras)
	{
		int index = (int)paras[0];
		
		string[] strs = new string[4];
		string content = mFeedBcItems[index].Content;
		
		// The preview keeps at most 15 characters: a 40-character message shows its first 15, and
		// a 10-character message shows in full.
		strs[0] = content.Substring(0, content.Length>=15? 15: content.Length);
		strs[1] = mFeedBcItems[index].SendDate[1];
		strs[2] = mFeedBcItems[index].SendDate[2];
		strs[3] = mFeedBcItems[index].State;
		
		FeedbackTestCell cell = (FeedbackTestCell)paras[1];
		
		// for ui click
		UIEventListener.VoidDelegate deleteFeedback = DeleteFeedback;
		UIEventListener.VoidDelegate showFeedbackInfo = ShowFeedbackInfo;
		
		// The cell gets DeleteFeedback and ShowFeedbackInfo as click handlers. Both find the cell
		// through the button's grandparent, so the cell layout must keep that depth.
		cell.Init(strs, deleteFeedback, showFeedbackInfo);
	}
	
	/// <summary>
	/// One feedback entry as read from the server reply. SendDate holds only the pieces of the date
	/// part, and State is the integer state as text.
	/// </summary>
	public class FeedBackItem
	{
		public long Id;
		
		public string Name;
		
		public string UserId;

		public string Content;
		
		public string[] SendDate;
		
		public string State;
	}
}
