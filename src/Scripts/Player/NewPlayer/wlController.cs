/*
 * Each frame clears the direction and samples the first touch, or else the left mouse button. It
 * records the start on the press edge and sets one direction per press once the drag is long
 * enough.
 */
using UnityEngine;

/// <summary>
/// 滑屏控制: 在mRect(屏幕比例坐标, 原点在左下)内按下, 拖动超过MIN_SWIPE(屏幕宽度的比例)即判定一次方向,
/// 判定的方向在这一帧里由getSwipeDirection取得, 其余时候为Null. 手指和鼠标都可以.
/// 空的mRect(跑酷时关卡设为Rect(0,0,0,0))不限区域.
/// </summary>
public class wlController : MonoBehaviour
{
	public enum SwipeDirection
	{
		Null,
		Jump,
		Slide,
		Left,
		Right,
	}

	const float MIN_SWIPE = 0.05f;

	Rect mRect = new Rect(0, 0, 1, 1);
	SwipeDirection mDirection = SwipeDirection.Null;
	bool mPressed;
	bool mDone;
	Vector2 mStartPos;
	Vector2 mLastPos;

	public void SetRect(Rect rect)
	{
		mRect = rect;
	}

	public SwipeDirection getSwipeDirection()
	{
		return mDirection;
	}

	void Update()
	{
		mDirection = SwipeDirection.Null;

		bool pressed = false;
		if (Input.touchCount > 0)
		{
			pressed = true;
			mLastPos = Input.GetTouch(0).position;
		}
		else if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
		{
			// On the mouse release frame, pressed is false but the release position is still read,
			// so a swipe can finish on that frame.
			pressed = Input.GetMouseButton(0);
			mLastPos = Input.mousePosition;
		}

		if (pressed && !mPressed)
		{
			mStartPos = mLastPos;
			// 不在区域内按下的不算
			mDone = mRect.width > 0 && mRect.height > 0 && !mRect.Contains(new Vector2(mLastPos.x / Screen.width, mLastPos.y / Screen.height));
		}

		if ((pressed || mPressed) && !mDone)
		{
			Vector2 d = mLastPos - mStartPos;
			// At 0.05 of a 720-pixel-wide screen, a drag must reach 36 pixels.
			if (d.magnitude >= MIN_SWIPE * Screen.width)
			{
				mDone = true;
				// Equal x and y movement counts as vertical.
				if (Mathf.Abs(d.x) > Mathf.Abs(d.y))
				{
					mDirection = d.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
				}
				else
				{
					mDirection = d.y > 0 ? SwipeDirection.Jump : SwipeDirection.Slide;
				}
			}
		}
		mPressed = pressed;
	}
}
