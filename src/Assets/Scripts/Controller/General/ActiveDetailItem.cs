/*
 * Fills one activity detail row. It finds two labels and sets a subtitle chosen by a static
 * counter shared by all rows. It then sets the body text, and sizes and centres the box collider
 * from the label heights.
 */
using UnityEngine;

public class ActiveDetailItem : MonoBehaviour {
    

    private UILabel mSubTitle {get; set; }
    private UILabel mText { get; set; }
    public GameObject mGb{ get; set; }

    //活动特殊处理的变量
    public Vector2 mFrontSize;
    public UnityEngine.BoxCollider mCollider { get; set; }

    public Vector3 boxPos;

    /// <summary>
    /// Cycles 1, 2, 3 across successive Init calls in any instance. On the third call it is set to
    /// 0, and the increment at the end brings it back to 1.
    /// </summary>
    static int flag = 1;
    public void Init(GameObject gb, string temp)
    {
        mGb = gb;

        mSubTitle = wlUtil.Find(gb,"Label005").GetComponent<UILabel>();
        mText = wlUtil.Find(gb, "Label006").GetComponent<UILabel>();

        

        

        mCollider = gb.GetComponent<UnityEngine.BoxCollider>();

        if (flag == 1)
        {
            mSubTitle.text = "活动描述：";
        }
        else if (flag == 2)
        {
            mSubTitle.text = "活动时间：";
        }
        else if (flag == 3)
        {
            mSubTitle.text = "活动奖励：";
            flag = 0;
        }
        else 
        {
            mSubTitle.gameObject.SetActive(false);
        }

        mText.text = temp;

        mFrontSize = UIManager.Instance.mActiveSceneScript.mOriginSize;
        // The row height is the subtitle height plus a 24 gap plus the text height, e.g. 30 + 24 +
        // 60 = 114. The collider is centred half that height down and is 627.35 wide.
        mFrontSize.y = mSubTitle.height + 24 + mText.height;

        boxPos.Set(17.1f, -mFrontSize.y / 2, 0.0f);
        gb.GetComponent<UnityEngine.BoxCollider>().center = boxPos;
        Vector2 bgsize = mFrontSize;
        bgsize.x = 627.35f;
        mCollider.size = bgsize;


        flag++;

    }

    public void UpdateItems(string temp)
    {
        if (temp == null)
            return;

        mText.text = temp;

    }

}
