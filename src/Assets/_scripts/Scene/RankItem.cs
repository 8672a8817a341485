/*
 * Holds the icon, name, score, rank and role sprites of one ranking entry, with auto-properties
 * for its question sprite, level and RankData.
 */
using UnityEngine;

public class RankItem : MonoBehaviour
{
	UISprite mIcon;
	
	UILabel mName;

	wlNumber mScore;

	UISprite mRankIcon;

	UISprite mRoleIcon;

	public UISprite mQuestion
	{
		set;
		get;
	}

	public wlNumber mLevel
	{
		set;
		get;
	}

	public DataRankScene.RankData mRankData
	{
		set;
		get;
	}

	public void Init(GameObject gb, DataRankScene.RankData temp)
	{
	}


	public void detail()
	{
	}
}
