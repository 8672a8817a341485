/*
 * Shows a numeric string by placing one pooled digit object per character under this transform,
 * and returns the previous set to the pool whenever the text changes. Setting the same text again
 * does nothing.
 */
using UnityEngine;

public class wlText : MonoBehaviour {

    public GameObject[] Digits;

    private GameObject[] mObjs;
    private string mText = string.Empty;
    public string text
    {
        get { return mText; }
        set
        {
            if (value == mText)
                return;
            
            mText = value;
            if (mObjs != null)
            {
                for (int i = 0; i < mObjs.Length; ++i)
                {
                    wlPool.Destroy(mObjs[i]);
                }
            }

            mObjs = new GameObject[mText.Length];
            Vector3 tmpPos = Vector3.zero;
            for (int i = 0; i < mText.Length; ++i)
            {
                // Each character must be '0' to '9' with a matching entry in Digits; any other
                // character indexes outside the array.
                mObjs[i] = (GameObject)wlPool.Instantiate(Digits[mText[i] - '0']);
                mObjs[i].transform.parent = transform;

                if (i == 0)
                {
                    // Centres the row with a spacing of 0.025: three digits sit at x = 0.025, 0
                    // and -0.025.
                    tmpPos = new Vector3((mText.Length - 1) * 0.5f * 0.025f, 0, 0);
                }
                mObjs[i].transform.localPosition = tmpPos;
                tmpPos.x -= 0.025f;
            }
        }
    }
}
