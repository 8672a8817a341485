/*
 * While the boss tutorial is unfinished, touching this shows a swipe prompt for mOperation. The
 * object marked tutorial 1 also saves the boss tutorial as done, which stops later prompts.
 */
using UnityEngine;

public class LandQTE : LandObjScript {

    public QTEManager.EN_OPERATION mOperation = QTEManager.EN_OPERATION.JUMP;
    public string des = "向下滑动";
    public int tutorial;

	public override void _Trigger()
	{ 
        if (User.Instance.GetBossTutorial() == 0)
        {
            DCEvent.onEvent("教学中碰到的物体" + transform.parent.name);
            QTEManager.Instance.SwipeOperation(mOperation, des);
            if (tutorial == 1)
            {
                User.Instance.SetBossTutorial(1);
                User.Instance.Save();
            }
        }		
	}
	
}
