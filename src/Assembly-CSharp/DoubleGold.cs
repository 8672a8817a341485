/*
 * Equipment 3005 that doubles the gold pickups it touches for its timed duration. A touched
 * PowerupGold gets mNum 2 and its parent is tweened to 1.6 scale, and when the tween completes
 * ShowAnim spawns a short bubble effect at that parent.
 */
using System.Collections;
using UnityEngine;

public class DoubleGold : Equipment
{
	public override void _Init()
	{
		mEquipId = 3005;
		ReEquip();
		if (mPlayer.mCurRoleId == 1005)
		{
			UIManager.Instance.mGameMainScript.ShowRoleSkillEffect();
		}
	}

	public override void ReEquip()
	{
		if (mCharDuration > 0f)
		{
			mRestTime = mCharDuration + User.Instance.GetItemDuration(3005);
			mCharDuration = 0f;
		}
		else
		{
			mRestTime = User.Instance.GetItemDuration(3005);
		}
		// Starts the UI cooldown with the same rest time that the base FixedUpdate counts down.
		UIManager.Instance.mGameMainScript.StartCooldown(3005, mRestTime);
	}

	public override void UnEquip()
	{
		if (mSound != null)
		{
			AudioObject audioObject = mSound.Get();
			if (audioObject != null)
			{
				audioObject.Stop();
			}
		}
	}

	private void OnTriggerEnter(Collider c)
	{
		PowerupGold component = c.gameObject.GetComponent<PowerupGold>();
		// A parent scale of exactly 1.6 marks coins that are already doubled, so they are skipped.
		if (!(component == null) && !c.gameObject.transform.parent.localScale.Equals(new Vector3(1.6f, 1.6f, 1.6f)))
		{
			component.mNum = 2;
			// oncompletetarget sends the callback to this object, where ShowAnim is defined, and
			// the coin's parent is passed as its argument.
			iTween.ScaleTo(c.gameObject.transform.parent.gameObject, iTween.Hash("scale", new Vector3(1.6f, 1.6f, 1.6f), "time", 0.2f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "ShowAnim", "oncompleteparams", c.gameObject.transform.parent.gameObject, "oncompletetarget", base.gameObject));
		}
	}

	private void ShowAnim(GameObject go)
	{
		GameObject gameObject = Object.Instantiate(GameManager.Instance.mClickBubbleEffect, new Vector3(go.transform.position.x, go.transform.position.y, go.transform.position.z), Quaternion.identity) as GameObject;
		gameObject.transform.localScale = new Vector3(10f, 10f, 10f);
		Object.Destroy(gameObject, 0.3f);
	}

	private IEnumerator _removeAnim(GameObject go)
	{
		yield return new WaitForSeconds(3f);
		Object.Destroy(go.GetComponent<ObjectAnimation>());
	}
}
