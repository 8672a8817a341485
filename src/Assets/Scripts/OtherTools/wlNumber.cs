/*
 * Draws a number as a row of sprites, one per character, centred on the owning object.
 * CreateFromUISprite attaches the component once, takes the template sprite's name minus a
 * trailing digit as the prefix and hides the template. Setting num or text then updates mText and
 * mNum and calls Show, which reuses or creates child sprites and hides the extra ones.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 用图片数字显示的数字: 以一个显示一位数字的UISprite为样板(精灵名去掉最后一位数字为前缀, 如"num_0"的前缀为"num_"),
/// 每一个字符生成一个子UISprite, 精灵名为前缀加该字符, 对像名就是该字符; 样板自己不再显示.
/// </summary>
public class wlNumber : MonoBehaviour
{
    // 用0补足到mMaxSize位
    public bool isShowZero;
    public int mMaxSize;

    // 复制对像(Instantiate)时要一起复制
    [SerializeField] private UISprite mSprite;
    [SerializeField] private string mPrefix;
    [SerializeField] private int mNum;
    [SerializeField] private string mText = string.Empty;
    [SerializeField] private List<UISprite> mDigits = new List<UISprite>();

    public static wlNumber CreateFromUISprite(UISprite sprite)
    {
        // An existing component is returned unchanged, so only the first call sets the template,
        // the prefix and the starting text.
        wlNumber n = sprite.GetComponent<wlNumber>();
        if (n == null)
        {
            n = sprite.gameObject.AddComponent<wlNumber>();
            string name = sprite.spriteName == null ? string.Empty : sprite.spriteName;
            n.mSprite = sprite;
            // Example: "num_7" gives prefix "num_" and starting text "7". A name with no trailing
            // digit, such as "bar", is kept whole and the starting text is empty.
            n.mPrefix = name.Length > 0 && char.IsDigit(name[name.Length - 1]) ? name.Substring(0, name.Length - 1) : name;
            sprite.enabled = false;
            n.text = name.Substring(n.mPrefix.Length);
        }
        return n;
    }

    public int num
    {
        get { return mNum; }
        set
        {
            string s = value.ToString();
            if (isShowZero)
            {
                // With mMaxSize 3, 5 becomes "005"; strings already that long or longer are left
                // as they are.
                s = s.PadLeft(mMaxSize, '0');
            }
            text = s;
            // Set after text, whose setter recomputes mNum by parsing the string, so mNum ends up
            // as exactly the assigned value.
            mNum = value;
        }
    }

    public string text
    {
        get { return mText; }
        set
        {
            mText = value == null ? string.Empty : value;
            mNum = wlUtil.ToInt(mText);
            Show();
        }
    }

    private void Show()
    {
        int w = mSprite.width;
        for (int i = 0; i < mText.Length; i++)
        {
            if (i == mDigits.Count)
            {
                GameObject go = new GameObject();
                go.layer = gameObject.layer;
                go.transform.parent = transform;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                UISprite s = go.AddComponent<UISprite>();
                s.atlas = mSprite.atlas;
                s.depth = mSprite.depth;
                s.width = mSprite.width;
                s.height = mSprite.height;
                mDigits.Add(s);
            }
            UISprite d = mDigits[i];
            d.gameObject.name = mText[i].ToString();
            d.spriteName = mPrefix + mText[i];
            // Centres the row on the object: with 3 characters and a template width of 20, x is
            // -20, 0 and 20.
            d.transform.localPosition = new Vector3((i - (mText.Length - 1) * 0.5f) * w, 0, 0);
            d.gameObject.SetActive(true);
        }
        // Surplus sprites are only deactivated, so a longer number later can reuse them.
        for (int i = mText.Length; i < mDigits.Count; i++)
        {
            mDigits[i].gameObject.SetActive(false);
        }
    }
}
