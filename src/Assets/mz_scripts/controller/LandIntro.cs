/*
 * Tutorial trigger that shows a localized hint box with a pointing hand when touched.
 * IsFindPrecious says which of two tutorial flows this object belongs to, and the object acts only
 * when that matches the user's current flag. The first flow runs while the boss tutorial is
 * unfinished. The second runs at teach step 16 until its final hint has been shown.
 */
using UnityEngine;

public class LandIntro : LandObjScript {

	public string  text= "向下滑动";
    public int x;
    public int BoxWidth = 300;
    public int BoxHeight = 150;
    public int LabelWidth = 200;
    public int LabelHeight = 100;
    public Vector3 BoxPos = Vector3.zero;
    public Vector3 HandPos = Vector3.zero;

    public int tutorial;
    public bool IsFindPrecious;
    public UIManager.EN_ORIENTATION Orientation = UIManager.EN_ORIENTATION.RightDown;

	public override void _Trigger()
    {        
        // text holds a localization key and is overwritten with the localized value.
        text = Localization.Get(text);
        if (IsFindPrecious == User.Instance.mIsFindPrecious)//第一次找宝物教学或第二次找宝物教学
        {
            if (IsFindPrecious == false)
            {
                if (User.Instance.GetBossTutorial() == 0)//第一次找宝物教学
                {
                    // Reports an event named after the parent of this trigger.
                    DCEvent.onEvent("教学中碰到的物体" + transform.parent.name);
                    UIManager.Instance.InGameIntro(x, BoxWidth, BoxHeight, LabelWidth, LabelHeight, BoxPos, HandPos, Orientation, text);
                    // Only the object marked tutorial 1 starts the battle region.
                    if (tutorial == 1)
                    {
                        RegionManager.Instance.StartBattleRegion();
                    }
                }
            }
            else//第二次找宝物教学
            {
                // mFindPreciousIntroEnd keeps this flow from repeating once its final hint has
                // been shown.
                if (User.Instance.GetTeachStep() == 16 && !mPlayer.mFindPreciousIntroEnd)
                {
                    DCEvent.onEvent("教学中碰到的物体" + transform.parent.name);
                    UIManager.Instance.InGameIntro(x, BoxWidth, BoxHeight, LabelWidth, LabelHeight, BoxPos, HandPos, Orientation, text);
                    if (tutorial == 1)
                    {
                        // Marking the intro as ended and showing the buy items closes the second
                        // flow.
                        mPlayer.mFindPreciousIntroEnd = true;
                        UIManager.Instance.mGameMainScript.ShowBuyItems();
                    }
                }
            }
        }
	}

}
