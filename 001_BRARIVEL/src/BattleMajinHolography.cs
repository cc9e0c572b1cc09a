/*
 * Shows a majin's holography render texture above a battle grid cell, together with foot and info
 * effects. The effects are split into a player entry and an enemy entry. Grid cells map to local
 * positions from a fixed start point and cell size. SetHolographyPosition places the character and
 * turns on one side's effects, and ViewHolography(false) hides them all again.
 */
using UnityEngine;

public class BattleMajinHolography : MonoBehaviour
{
	public enum eEffectArray	// 0:味方側 1:敵側
	{
		ePlayer = 0,
		eEnemy = 1,
	}

	/// <summary>
	/// Hidden in Awake, so the holography shows only after ViewHolography(true).
	/// </summary>
	public UITexture m_renderTexture;		// Holographyキャラのレンダリングテクスチャ
	/// <summary>
	/// Both arrays are indexed by eEffectArray and must hold at least two entries.
	/// </summary>
	public GameObject[] m_effectObject;		// 足元に表示するトランスフォームアニメのエフェクト：味方と敵でオブジェクト分ける
	public GameObject[] m_infoEffectObject;	// キャラに表示する黄色い人型のエフェクト

	public float m_offsetY = 60.0f; 		// エフェクトの表示Y値調整用

	// 乗算値
	private int m_gridSize = 96;
	// 開始点
	private Vector3 m_vecStartPos = new Vector3( -336.0f, 192.0f, 0.0f);

	void Awake()
	{
		m_renderTexture.gameObject.SetActive(false);
	}

	/// <summary>
	/// Holographyの表示位置を設定する
	/// </summary>
	public void SetHolographyPosition(SNodePos pos, bool isEnemy)
	{
		// Cell position is start + (column*96, -row*96); e.g. column 2, row 1 gives (-144, 96).
		// The character keeps that x but uses m_offsetY as its y.
		Vector3 gridPos = m_vecStartPos + new Vector3((float)(pos.column * m_gridSize), (float)(-pos.row * m_gridSize), 0.0f);
		Vector3 charaPos = gridPos;
		charaPos.y = m_offsetY;
		transform.localPosition = charaPos;

		if (isEnemy)
		{
			// Enemies are mirrored horizontally and use the enemy effect objects.
			m_renderTexture.flip = UIBasicSprite.Flip.Horizontally;
			m_effectObject[(int)eEffectArray.eEnemy].transform.localPosition = gridPos;
			m_effectObject[(int)eEffectArray.eEnemy].SetActive(true);
			m_infoEffectObject[(int)eEffectArray.eEnemy].SetActive(true);
		}
		else
		{
			m_renderTexture.flip = UIBasicSprite.Flip.Nothing;
			m_effectObject[(int)eEffectArray.ePlayer].transform.localPosition = gridPos;
			m_effectObject[(int)eEffectArray.ePlayer].SetActive(true);
			m_infoEffectObject[(int)eEffectArray.ePlayer].SetActive(true);
		}
	}

	/// <summary>
	/// Holographyの表示を切り替える
	/// </summary>
	public void ViewHolography(bool enable)
	{
		// Showing only activates the texture; effects are turned on separately by
		// SetHolographyPosition or DispPlayerEffObj.
		if (!enable)
		{
			foreach (GameObject effect in m_effectObject)
			{
				effect.SetActive(false);
			}
			foreach (GameObject infoEffect in m_infoEffectObject)
			{
				infoEffect.SetActive(false);
			}
		}
		m_renderTexture.gameObject.SetActive(enable);
	}

	/// <summary>
	/// 味方側の足元エフェクトを表示する
	/// </summary>
	public void DispPlayerEffObj(SNodePos pos)
	{
		m_effectObject[(int)eEffectArray.ePlayer].SetActive(true);
		// Uses the same cell formula as SetHolographyPosition.
		Vector3 gridPos = m_vecStartPos + new Vector3((float)(pos.column * m_gridSize), (float)(-pos.row * m_gridSize), 0.0f);
		m_effectObject[(int)eEffectArray.ePlayer].transform.localPosition = gridPos;
	}

	/// <summary>
	/// 味方側の足元エフェクトを非表示にする
	/// </summary>
	public void HidePlayerEffObj()
	{
		m_effectObject[(int)eEffectArray.ePlayer].SetActive(false);
	}
}
