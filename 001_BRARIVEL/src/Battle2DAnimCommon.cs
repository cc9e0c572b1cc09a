/*
 * Shows a battle notice: PlayAnimation restarts this object, picks a child subtree or a banner
 * sprite for the EBattleNotice, plays the first Animation found under it and plays a sound effect
 * when the table lists one. The four down notices (eWinDefeated, eWinAnnihilation, eLoseDefeated,
 * eLoseAnnihilation) switch between the enemy and player subtrees and store that subtree's
 * UITweenReset and BG UITweener in m_reset and m_tween. IsPlaying and IsAnimationEnd read m_tween,
 * so they follow the tween chosen by the last PlayAnimation call.
 */
using UnityEngine;

public class Battle2DAnimCommon : UIBase
{
	public UISprite			m_sprNotice;
	public AnimationController	m_animCtrl;

	public bool				m_dbgPlay;

	public UITweener	m_tween;
	public UITweenReset	m_reset;

	/// <summary>
	/// Indexed by (int)EBattleNotice, so entry order must match the enum; the empty entries belong
	/// to the four down notices, whose switch cases never read this table.
	/// </summary>
	readonly string[] cNoticeSpriteName = {
		"2d_phase_shoukan" //eSkillName
		,"2d_turn_plyer" //eMyTurn
		,"2d_turn_enemy" //eEnemyTurn
		,"2d_win" //eWin
		,"2d_lose" //eLose
		,"2d_gameover_01" //eMajinDefeat
		,string.Empty //eWinDefeated
		,string.Empty //eWinAnnihilation
		,string.Empty //eLoseDefeated
		,string.Empty //eLoseAnnihilation
	};



	//SE
	readonly int[] cSEKindList = {
		312	//eSkillName
		,313	//eMyTurn
		,314	//eEnemyTurn
		,-1	//eWin
		,-1	//eLose
		,-1	//eMajinDefeat
		,-1	//eWinDefeated
		,-1	//eWinAnnihilation
		,-1	//eLoseDefeated
		,-1	//eLoseAnnihilation
	};

	/// <summary>
	/// Setting the public m_dbgPlay flag plays the enemy-turn notice once; clearing it keeps it
	/// from replaying every frame.
	/// </summary>
	void Update () {
		if (m_dbgPlay)
		{
			PlayAnimation(EBattleNotice.eEnemyTurn);
			m_dbgPlay = false;
		}
	}

	public void PlayAnimation(EBattleNotice notice)
	{
		// Without the sprite nothing plays, not even the down notices that don't use it.
		if ( m_sprNotice == null )
			return;
		
		// Turning the object off and then on makes it and its children go through disable and
		// enable again before the replay.
		gameObject.SetActive(false);
		gameObject.SetActive(true);


		GameObject objAnime=null;
		switch (notice)
		{
		// Enemy subtree with 01_hontai shown and 02_majin hidden; m_reset comes from the subtree
		// root and m_tween from its BG child, so IsPlaying follows this BG tween.
		case EBattleNotice.eWinDefeated:
			gameObject.transform.Find("2D_anime_down_player").gameObject.SetActive(false);
			objAnime = gameObject.transform.Find("2D_anime_down_enemy").gameObject;
			objAnime.SetActive(true);
			m_reset = objAnime.GetComponent<UITweenReset>();
			objAnime = gameObject.transform.Find("2D_anime_down_enemy/BG").gameObject;
			m_tween = objAnime.GetComponent<UITweener>();
			gameObject.transform.Find("2D_anime_down_enemy/sprite_01").gameObject.SetActive(true);
			gameObject.transform.Find("2D_anime_down_enemy/sprite_01/01_hontai").gameObject.SetActive(true);
			gameObject.transform.Find("2D_anime_down_enemy/sprite_01/02_majin").gameObject.SetActive(false);
			m_reset.ResetTweenForward();
			break;
		// Same as eWinDefeated, but 02_majin is shown instead of 01_hontai.
		case EBattleNotice.eWinAnnihilation:
			gameObject.transform.Find("2D_anime_down_player").gameObject.SetActive(false);
			objAnime = gameObject.transform.Find("2D_anime_down_enemy").gameObject;
			objAnime.SetActive(true);
			m_reset = objAnime.GetComponent<UITweenReset>();
			objAnime = gameObject.transform.Find("2D_anime_down_enemy/BG").gameObject;
			m_tween = objAnime.GetComponent<UITweener>();
			gameObject.transform.Find("2D_anime_down_enemy/sprite_01").gameObject.SetActive(true);
			gameObject.transform.Find("2D_anime_down_enemy/sprite_01/01_hontai").gameObject.SetActive(false);
			gameObject.transform.Find("2D_anime_down_enemy/sprite_01/02_majin").gameObject.SetActive(true);
			m_reset.ResetTweenForward();
			break;
		// Mirror of the win cases on the player subtree, hiding the enemy one first.
		case EBattleNotice.eLoseDefeated:
			gameObject.transform.Find("2D_anime_down_enemy").gameObject.SetActive(false);
			objAnime = gameObject.transform.Find("2D_anime_down_player").gameObject;
			objAnime.SetActive(true);
			m_reset = objAnime.GetComponent<UITweenReset>();
			objAnime = gameObject.transform.Find("2D_anime_down_player/BG").gameObject;
			m_tween = objAnime.GetComponent<UITweener>();
			gameObject.transform.Find("2D_anime_down_player/sprite_01").gameObject.SetActive(true);
			gameObject.transform.Find("2D_anime_down_player/sprite_01/01_hontai").gameObject.SetActive(true);
			gameObject.transform.Find("2D_anime_down_player/sprite_01/02_majin").gameObject.SetActive(false);
			m_reset.ResetTweenForward();
			break;
		case EBattleNotice.eLoseAnnihilation:
			gameObject.transform.Find("2D_anime_down_enemy").gameObject.SetActive(false);
			objAnime = gameObject.transform.Find("2D_anime_down_player").gameObject;
			objAnime.SetActive(true);
			m_reset = objAnime.GetComponent<UITweenReset>();
			objAnime = gameObject.transform.Find("2D_anime_down_player/BG").gameObject;
			m_tween = objAnime.GetComponent<UITweener>();
			gameObject.transform.Find("2D_anime_down_player/sprite_01").gameObject.SetActive(true);
			gameObject.transform.Find("2D_anime_down_player/sprite_01/01_hontai").gameObject.SetActive(false);
			gameObject.transform.Find("2D_anime_down_player/sprite_01/02_majin").gameObject.SetActive(true);
			m_reset.ResetTweenForward();
			break;
		// Banner notices keep whatever m_reset and m_tween already hold; e.g. eMyTurn picks
		// "2d_turn_plyer", and MakePixelPerfect resizes the sprite to that image.
		default:
			m_reset.ResetTweenForward();
			m_sprNotice.spriteName = cNoticeSpriteName[(int)notice];
			m_sprNotice.MakePixelPerfect();
			break;
		}

		// GetComponentInChildren also checks this object and skips inactive children, so only the
		// subtree activated above can be found.
		Animation anim = gameObject.GetComponentInChildren<Animation>();
		if ( anim != null )
		{
			anim.Play();
		}

		// Indexed the same way as the sprite table; -1 means no sound, so only the first three
		// notices play one.
		if ( cSEKindList[(int)notice] > 0 )
		{
			Sound_Manager.SE.PlaySE((ESEKind)cSEKindList[(int)notice]);
		}
	}

	/// <summary>
	/// アニメーション再生状態
	/// </summary>
	/// <returns>The playing.</returns>
	public bool IsPlaying()
	{
		return m_tween.isActiveAndEnabled;
	}

	/// <summary>
	/// アニメーションを非表示にする
	/// </summary>
	public void SetInActive()
	{
		// The next PlayAnimation reactivates it.
		gameObject.SetActive(false);
	}

	public bool IsAnimationEnd()
	{
		return !m_tween.isActiveAndEnabled;
	}

}
