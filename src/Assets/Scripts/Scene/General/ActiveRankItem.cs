/*
 * Fills one leaderboard row from a name and a score string. Init reads mRankNum to choose the
 * layout: ranks 1 to 3 get a medal sprite and a matching banner, while other ranks show the
 * number. The current user's row gets its own banner.
 */
using UnityEngine;

public class ActiveRankItem : MonoBehaviour {
    public UISprite mSpriteRank { get; set; }
    public wlNumber mRank { get; set; }
    public UILabel mName2 { get; set; }
    public wlNumber mScore { get; set; }
    public UISprite mBg { get; set; }
    private GameObject mGb;

    public long mRankNum = 0;
    public void Init( GameObject gb, string name, string score )
    {
        // A null name or score returns at once and leaves the row unfilled.
        if (name == null || score == null)
            return;
        mGb = gb;

        mBg = wlUtil.Find(gb, "rank0").GetComponent<UISprite>();

        // Ranks up to 3 bind Label1 as a plain sprite for a medal icon, while larger ranks wrap it
        // in wlNumber to draw digits.
        if ( mRankNum <= 3 )
        {
            mSpriteRank = wlUtil.Find( gb, "Label1" ).GetComponent<UISprite>();
        }
        else 
        {
            mRank = wlNumber.CreateFromUISprite(wlUtil.Find(gb, "Label1").GetComponent<UISprite>());
        }
        mName2 = wlUtil.Find( gb, "Label2_2" ).GetComponent<UILabel>();
        mScore = wlNumber.CreateFromUISprite(wlUtil.Find( gb, "Label4" ).GetComponent<UISprite>());
        switch (mRankNum)
        {
            case 3:
                mSpriteRank.spriteName = "top3icon";
                wlUtil.SetOriginSize( mSpriteRank );
                mBg.spriteName = "rankbanner3";
                break;
            case 2:
                mSpriteRank.spriteName = "top2icon";
                wlUtil.SetOriginSize( mSpriteRank );
                mBg.spriteName = "rankbanner2";
                break;
            case 1:
                mSpriteRank.spriteName = "top1icon";
                wlUtil.SetOriginSize(mSpriteRank);
                mBg.spriteName = "rankbanner1";
                break;
            default:
                mRank.num = (int)mRankNum;
                // A compare result of 0 means the name equals the logged-in username, so that row
                // gets banner 5 resized to 632 by 104.
                if (string.Compare(name, User.Instance.username) == 0)
                 {
                     mBg.spriteName = "rankbanner5";
                     mBg.SetDimensions(632, 104);
                 }
                 else
                 {
                     mBg.spriteName = "rankbanner4";
                 }
                 
                break;
        }
        mName2.text = name;
        // The score string is converted with wlUtil.ToInt before it is drawn.
        mScore.num = wlUtil.ToInt( score );
    }
}
