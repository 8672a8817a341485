/*
 * Cooldown(time) fills the sprite, then Update sets the fill to remaining over total time, for
 * example 0.75 after 0.5 s of a 2 s cooldown. Stop empties it at once.
 */
using UnityEngine;

/// <summary>
/// 道具按钮的冷却遮罩：精灵的填充量在冷却时间内从满走到空
/// </summary>
public class CooldownSprite : MonoBehaviour
{
    private float mTime;
    private float mRest;

    public void Cooldown(float time)
    {
        mTime = time;
        mRest = time;
        GetComponent<UISprite>().fillAmount = 1.0f;
    }

    public bool IsCooldown()
    {
        return mRest > 0;
    }

    public void Stop()
    {
        mRest = 0;
        GetComponent<UISprite>().fillAmount = 0;
    }

    void Update()
    {
        if (mRest > 0)
        {
            mRest -= Time.deltaTime;
            GetComponent<UISprite>().fillAmount = Mathf.Max(mRest, 0) / mTime;
        }
    }
}
