/*
 * Lays out the help screen from DataManager's help entries. The box1 template under the scroll
 * view is cloned once per entry, and each clone gets its localized title and description. Each
 * clone is resized from its description length and stacked below the previous one with a 15-unit
 * gap, and the template is hidden at the end.
 */
using UnityEngine;

public class HelpScene : MonoBehaviour {
	private GameObject mHelpBox;
	private UILabel mBoxTitle;
	private UILabel mBoxDesc;
	private GameObject markbgStar;
	private GameObject bgStar;
	
	public void Init(){
		mHelpBox = wlUtil.Find(UIManager.Instance.mHelpInfo, "background/Scroll View/box1");
		markbgStar = wlUtil.Find(UIManager.Instance.mHelpInfo, "background/Scroll View/box1/bg_star");

		int boxHeight = mHelpBox.GetComponent<UISprite>().height;
		int boxWidth = mHelpBox.GetComponent<UISprite>().width;

		int starHeight = markbgStar.GetComponent<UISprite>().height;
		int starWidth = markbgStar.GetComponent<UISprite>().width;
		GameObject help;
		// SavePosition is the running cursor: the first clone takes the template's own spot and
		// each later one sits lower.
		Vector3 SavesScale = mHelpBox.transform.localScale;
		Vector3 SavePosition = mHelpBox.transform.localPosition;
		GameObject parent = wlUtil.Find(UIManager.Instance.mHelpInfo, "background/Scroll View");
		
		for (int i = 0; i < DataManager.Instance.helpInfo.mList.Count; i++)
		{
			help = GameObject.Instantiate(mHelpBox) as GameObject;
			mBoxTitle = wlUtil.Find(help, "lb063").GetComponent<UILabel>();
			mBoxDesc = wlUtil.Find(help, "lb064").GetComponent<UILabel>();
			bgStar = wlUtil.Find(help, "bg_star");
			
			mBoxTitle.text = Localization.Get(DataManager.Instance.helpInfo.mList[i].title);
			mBoxDesc.text = Localization.Get(DataManager.Instance.helpInfo.mList[i].desc);
			float a;
			// a is the description's line count at 15 characters per line, rounded up using
			// integer division: 40 characters give 2+1 = 3 and 60 give exactly 4.
			if (mBoxDesc.text.Length % 15 == 0)
			{
				a = mBoxDesc.text.Length / 15;
			}
			else
			{
				a = mBoxDesc.text.Length / 15 + 1;
			}
			float b = a / 3;

			help.transform.parent = parent.transform;
			
			help.GetComponent<BoxCollider>().size = mHelpBox.GetComponent<BoxCollider>().size;
			help.GetComponent<BoxCollider>().transform.position = mHelpBox.GetComponent<BoxCollider>().transform.position;
			// Reparenting keeps the world transform, so the template's local scale is put back.
			help.transform.localScale = SavesScale;
			// Three lines keep the template height; 6 lines give b = 2 and a height of 2*boxHeight
			// - 150.
			help.GetComponent<UISprite>().SetDimensions(boxWidth, (int)(boxHeight*b + (3-(int)a)*50));
			bgStar.GetComponent<UISprite>().SetDimensions(starWidth, (int)(starHeight*b + (3-(int)a)*40));
			help.transform.localPosition = SavePosition;
			SavePosition.Set(SavePosition.x, SavePosition.y - help.GetComponent<UISprite>().height - 15, SavePosition.z);
		}
		mHelpBox.SetActive(false);
	}
	
	
}
