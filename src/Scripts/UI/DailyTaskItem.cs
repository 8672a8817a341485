/*
 * Wraps one item with a closed and an open pair of child objects plus an icon and a label sprite.
 * Open shows the open pair and hides the closed pair, and Close does the reverse, so after either
 * call exactly one pair is visible. Init must run first to find the children.
 */
using UnityEngine;

public class DailyTaskItem : MonoBehaviour
{
    public UnityEngine.GameObject mCloseUp { get; set; }
    public UnityEngine.GameObject mCloseDown { get; set; }
    public UnityEngine.GameObject mOpenUp { get; set; }
    public UnityEngine.GameObject mOpenDown { get; set; }

    public UISprite mIcon { get; set; }
    public UISprite mLabel { get; set; }

    /// <summary>
    /// Child names are matched exactly as written, "bag1" for the closed pair and "beg1" for the
    /// open pair.
    /// </summary>
    public void Init()
    {
        mCloseUp = wlUtil.Find(gameObject, "close_up_bag1");
        mCloseDown = wlUtil.Find(gameObject, "close_down_bag1");
        mOpenUp = wlUtil.Find(gameObject, "open_up_beg1");
        mOpenDown = wlUtil.Find(gameObject, "open_down_beg1");

        mIcon = wlUtil.Find(gameObject, "icon").GetComponent<UISprite>();
        mLabel = wlUtil.Find(gameObject, "lb").GetComponent<UISprite>();
    }

    public void Open()
    {
        mCloseUp.SetActive(false);
        mCloseDown.SetActive(false);
        mOpenUp.SetActive(true);
        mOpenDown.SetActive(true);
    }

    public void Close()
    {
        mCloseUp.SetActive(true);
        mCloseDown.SetActive(true);
        mOpenUp.SetActive(false);
        mOpenDown.SetActive(false);
    }
}
