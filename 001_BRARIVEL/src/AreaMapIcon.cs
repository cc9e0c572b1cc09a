/*
 * Displays one stage icon on the area map. SetData fills the labels and stores the stage's ids and
 * position. SetData and SetClearedStage both go through RenderColor, which shows the event and
 * light objects only while the stage is not cleared. PlayNewStage finds the child Animation, plays
 * it with a sound and writes the unlock message. IsPlaying and SkipAnim use that same animation,
 * so IsPlaying returns false until PlayNewStage has run.
 */
using UnityEngine;
using BRARIVEL.Net.Master;

public class AreaMapIcon : MonoBehaviour {

	public UILabel		m_IconIdLabel;		// アイコンID
	public UILabel		m_IconNameLabel;	// エリア名
	public UISprite[]	m_icosp;
	public GameObject	m_eventIcon;		// イベント用
	public GameObject   m_ligthObj;         // 光イベント
	public UILabel		m_labOpenStage;//解放されたステージのラベル

	private Animation	m_anim;
	
	public int SceneId { get; set; }
	public int IconId { get; set; }
	public Vector3 Position { get; set; }
	public bool IsColor { get; set; }	// クリア　している場合false

	/// <summary>
	/// 表示するデータを設定
	/// </summary>
	public void SetData(int sceneId, int iconId, string iconIdText, string name, Vector3 position, bool isColor)
	{
		SceneId = sceneId;
		IconId = iconId;
		m_IconIdLabel.text = iconIdText;
		m_IconNameLabel.text = name;
		Position = position;
		IsColor = isColor;

		RenderColor(isColor);
	}

	/// <summary>
	/// ステージ・クリアを設定する
	/// </summary>
	public void SetClearedStage(bool isCleared)
	{
		// IsColor is the inverse of the cleared flag. For example, SetClearedStage(true) leaves
		// IsColor false and hides the event and light objects.
		IsColor = !isCleared;

		RenderColor(IsColor);

		if(isCleared == false)
		{
			// Uncleared icons get panel depth 20, and cleared ones keep whatever depth they had.
			this.gameObject.GetComponent<UIPanel>().depth = 20;
		}
	}

	public void SetActive(bool flg){
		this.gameObject.SetActive(flg);
	}

	/// <summary>
    /// 新規ステージ解放演出再生
	/// </summary>
    public void PlayNewStage()
    {
        m_anim = gameObject.GetComponentInChildren<Animation>();
        m_anim.Play();
        Sound_Manager.SE.PlaySE(ESEKind.eERIA_OPEN, false, 0.5f);

        m_labOpenStage.text = m_IconNameLabel.text + "へ行けるようになりました";                    
    }

	/// <summary>
    /// アニメーションが再生中かどうか
	/// </summary>
	public bool IsPlaying()
	{
        return m_anim != null  && m_anim.isPlaying;
	}

	/// <summary>
    /// アニメーションをスキップする
	/// </summary>
    public void SkipAnim()
    {
        AnimationClip clip = m_anim.clip;
        AnimationState stata = m_anim[clip.name];
        // Moving the state time to the clip's length jumps the animation to its last frame.
        stata.time = stata.length;
    }


	private void RenderColor(bool active)
	{
		if(active)
		{
			m_eventIcon.SetActive(true);
            m_ligthObj.SetActive( true );
            for( int i=0;i<m_icosp.Length; i++ ){
                m_icosp[i].color = Color.white;
            }
		}
		else
		{
			m_eventIcon.SetActive(false);
            m_ligthObj.SetActive( false );
            for( int i=0;i<m_icosp.Length; i++ ){
                m_icosp[i].color = Color.white;
            }
        }
	}

}
