/*
 * Shows one normal task as a row (icon, name, description, price). A click on its button pays the
 * price in cash, completes the task, and hands the row back to NormalTaskScene so it can be
 * animated and refilled.
 */
using UnityEngine;

public class NormalTaskBar : MonoBehaviour {
	//image
	public UISprite mIcon{ get; set; }
	
	//label
	public UILabel mName{ get; set; }
	public UILabel mDesc{ get; set; }
	public wlNumber mPrice{ get; set; }

	public GameObject mBtn{ get; set; }

	private NormalTaskScene mNormalTaskScene;
	private TaskManager.PlayerTask mTask;
	private bool mChanged;

	public void Init(NormalTaskScene normalTaskScene, TaskManager.PlayerTask task) {
		mNormalTaskScene = normalTaskScene;
		mTask = task;

        // Child lookups and the click hook run only on the first Init. Later Inits from
        // NormalTaskScene.ChangeTaskMiddle reuse them.
        if (mIcon == null) {
			mIcon = wlUtil.Find(gameObject, "task2").GetComponent<UISprite>();
			mName = wlUtil.Find(gameObject, "lb039").GetComponent<UILabel>();
			mDesc = wlUtil.Find(gameObject, "lb040").GetComponent<UILabel>();
			mPrice = wlNumber.CreateFromUISprite(wlUtil.Find(gameObject, "lb049").GetComponent<UISprite>());
			mBtn = wlUtil.Find(gameObject, "enter_pic");
			UIEventListener.Get(mBtn).onClick = ChangeTask;
		}

		mChanged = false;
		mIcon.spriteName = task.GetIcon();
		mName.text = task.GetName();
		mDesc.text = task.GetDesc();
		mPrice.text = task.GetPrice().ToString();
	}

	private void ChangeTask(GameObject btn) {
		AudioController.Play("button");
		// mChanged blocks repeat clicks until the next Init, so each task is charged and rewarded
		// once.
		if (mChanged) {
			return;
		}

		int num = User.Instance.GetCash();
		if (num < mTask.GetPrice()) {
			UIManager.Instance.MsgLackCash();
			return;
		}

		mChanged = true;
		mTask.Reward();
		TaskManager.Instance.FireEvent(CommonType.TaskSubType.TaskFinished, 1);

		User.Instance.SubCash(mTask.GetPrice());

		UIManager.Instance.mMainMenuScript.UpdateCoinCash();
		User.Instance.Save();

		mNormalTaskScene.ChangeTask(this);
	}
}
