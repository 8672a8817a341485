/*
 * Jump pad that launches the player unless the player is flying. With a target set, the launch
 * speed is solved so the arc reaches the target's height just as the player covers the horizontal
 * distance at mPlayerSpeed. OnDrawGizmos draws that arc in the editor.
 */
using UnityEngine;

public class LandJump : LandObjScript
{
	public GameObject mTarget = null;
	public float mVelocity = 80f;
	/// <summary>
	/// Static, so every jump pad assumes the same player speed.
	/// </summary>
	public static float mPlayerSpeed = 30f;

	public override void _Trigger()
	{
		if (mPlayer.IsInFly())
		{
			return;
		}
		if(mTarget != null)
		{
			ReCalculateVelocity(mPlayerSpeed);
		}
		mPlayer.mJumpSpeed = mPlayerSpeed;
		mPlayer.Jump(mVelocity, true);
	}

	private void ReCalculateVelocity(float playerSpeed)
	{
		Vector3 ps = transform.position;
		Vector3 ts = mTarget.transform.position;
		float yDis = ts.y - ps.y;

		ts.y = 0;
		ps.y = 0;
		
		float playerTime = Vector3.Distance(ps,ts) / playerSpeed;

		// This is y = v*t - a*t²/2 solved for v. For example, a target 10 up and 60 away at speed
		// 30 gives t = 2, so v = 10/2 + 0.5*a*2 = 5 + a.
		mVelocity = yDis / playerTime + 0.5f * Player.ACCELERATION_JUMP * playerTime;
	}
	void OnDrawGizmos()
	{
		if (mTarget == null) return;
		ReCalculateVelocity(mPlayerSpeed);
		Vector3 sp = transform.position;
		Gizmos.color = Color.white;

		float timeElapse = 0.016f;
        float distanceElapse = mPlayerSpeed * timeElapse;

		Vector3 ep = transform.position;
		Vector3 ts = mTarget.transform.position;
		ts.y = 0;
		ep.y = 0;
		float distance = Vector3.Distance(ep,ts);
		// The arc is drawn in 0.016-second steps of horizontal travel up to the target.
		int segment = (int)(distance / distanceElapse);

		Vector3 direction = (ts - ep).normalized;
		Vector3 step = direction * distanceElapse;

		Vector3 nep = sp;
		float verticalVelocity = mVelocity;
		for (int i = 0; i <= segment; i++)
		{
			verticalVelocity -= timeElapse * Player.ACCELERATION_JUMP;
			// Clamping keeps the falling speed from exceeding the launch speed.
			verticalVelocity = Mathf.Clamp(verticalVelocity,-mVelocity,mVelocity);

			nep = sp + step;
			nep.y += verticalVelocity * (timeElapse / 1.4f);
			Gizmos.DrawLine(nep,sp);
			sp = nep;
		}
	}
}
