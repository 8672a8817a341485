/*
 * Finish-line trigger that finds the ground under the player and ends the run there. If the player
 * is flying, the run ends after a one-second linear glide to that spot; otherwise it ends at once.
 * GameOver plays the cheer, stops the speed boost and starts the role's finish animation in both
 * the player and the UI.
 */
using UnityEngine;

public class LandGameOver : LandObjScript
{

	public override void _Trigger()
	{		
		RaycastHit h;
		Vector3 and = mPlayer.mTransform.position;
		// The line runs from 3 above to 100 below on standable layers. The end point is set 0.3
		// above the hit, and the height stays unchanged if nothing is hit.
		if (Physics.Linecast(and + new Vector3(0f, 3f, 0f), and + new Vector3(0f, -100f, 0f), out h, mPlayer.GetCanStandLayer()))
		{
			and.y = h.point.y + 0.3f;
		}
        if (mPlayer.IsInFly())//飞的时候不迅速结束赛跑，等结束飞行再结束赛跑
        {
            iTween.MoveTo(mPlayer.gameObject, iTween.Hash("position", and, "easeType", iTween.EaseType.linear, "time", 1f, "OnComplete", "GameOver", "OnCompleteTarget", this.gameObject, "OnCompleteParams", and));
        }
        else
        {
            GameOver(and);
        }
	}

    private void GameOver(Vector3 pos)
    {
        AudioController.Play("hurrah");
        Player.Instance.RoleSpeedUpStop();
        string name2 = DataManager.Instance.characters.Get(mPlayer.mCurRoleId.ToString()).over_animation;
        // Role 1008 uses idle1 instead of its configured finish animation.
        if (mPlayer.mCurRoleId == 1008)
        {
            name2 = "idle1";
        }
        mPlayer.GameOver(name2, pos);
        UIManager.Instance.mGameMainScript.WaitGameOver(name2);
    }
}
