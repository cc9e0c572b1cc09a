/*
 * Shows a line of dialogue in a UILabel and places ruby (reading) labels along it. SetTalkText
 * takes "<rubi=reading>base</rubi>" tags out of the text and keeps only the base text in
 * m_mainTalk. It records each reading with its position and creates a label from m_prfRubi under
 * m_anchorRubi for every recorded reading. DispTalkTextByLength then reveals the text one visible
 * character at a time and turns on readings whose position has been reached. SetAlpha fades the
 * text and its readings, and Init destroys the reading labels and empties the text and the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ◆共通セリフ表示クラス
/// </summary>
///============================================================================
public class CommonTalkLab : MonoBehaviour
{
	/// <summary>調整済みプレハブ</summary>
	public GameObject m_prfRubi = null;

	/// <summary>親アンカー</summary>
	public GameObject m_anchorRubi = null;

	/// <summary> メインセリフラベル </summary>
	public UILabel m_labMainTalk = null;

	/// <summary> ルビの1文字あたりの配置間隔 </summary>
	public float m_offsetRubiPos = 0;

	/// <summary> 縦書き時のルビ開始座標 </summary>
	public float m_startVRubiPos = 0;

	/// <summary> ルビのフォントサイズ差分値 </summary>
	public int m_SRubiSize = 0;

	/// <summary> ラベルタイプ </summary>
	public ELabelType m_labelType;

	/// <summary> デバッグ用セリフ </summary>
	[SerializeField]
	private string m_dbgTalk;

	/// <summary> デバッグ用ルビ生成フラグ </summary>
	[SerializeField]
	private bool m_dbgMakeRubi;

	/// <summary> メインセリフ </summary>
	string m_mainTalk = null;

	/// <summary> ルビ情報リスト </summary>
	List<RubiInfo> m_listRubi = new List<RubiInfo>();

	/// <summary> ルビ情報クラス </summary>
	public class RubiInfo
	{
		/// <summary> セリフ</summary>
		public	string	talk;
		/// <summary> ルビを配置する相対位置</summary>
		public	float	pos;
		/// <summary> 表示用ラベル</summary>
		public	GameObject	label = null;
	}
	
	/// <summary>
	/// セリフ生成状態
	/// </summary>
	private enum EMakeTalk
	{
		/// <summary> ルビを生成する</summary>
		eRubi = 0,

		/// <summary> メインセリフを生成する</summary>
		eMain,
	}

	/// <summary>
	/// ラベルタイプ
	/// </summary>
	public enum ELabelType
	{
		/// <summary>縦書きセリフ</summary>
		eVertical   = 0,

		/// <summary>横書きセリフ</summary>
		eHorizontal = 1,
	};

	/// <summary> ルビ開始　タグ</summary>
	private readonly string cRubiStart	= "<rubi=";
	/// <summary> ルビ開始　タグ前半</summary>
	private readonly string cRubiStart2 = "<";
	/// <summary> ルビ終了	タグ</summary>
	private readonly string cRubiEnd	= "</rubi>";
	/// <summary> ルビ終了　タグ後半</summary>
	private readonly string cRubiEnd2	= ">";

	// --------------------------------------------------
	// 関数
	// --------------------------------------------------

	/// <summary>
	/// セリフ設定
	/// </summary>
	/// <param name="orgTalk">	表示対象セリフ</param>
	/// <param name="isDisp">		有無</param>
	/// <returns>なし</returns>
	public void SetTalkText( string orgTalk, bool isDisp = true )
	{
		// 一時変数
		m_mainTalk = string.Empty;

		m_dbgTalk = orgTalk;

		string replaceTalk	= orgTalk.Replace( cRubiEnd, "\u0001" );
		replaceTalk			= replaceTalk.Replace( cRubiStart2, "\u0001" + cRubiStart2 );

		string[] talkToken	= replaceTalk.Split('\u0001');
		
		int rubiBasePos = 0;
		for( int i=0; i<talkToken.Length; ++i )
		{
			// Tokens without the opening tag, including any other text that starts with "<", are
			// kept in the main text as they are.
			if( talkToken[i].Contains( cRubiStart ) == false )
			{
				m_mainTalk += talkToken[i];
			}
			else
			{
				// ルビ部
				string orgRubi = talkToken[i].Replace( cRubiStart, string.Empty );
				// Turning ">" into a newline splits "かな>漢字" into the reading "かな" at index 0 and
				// the base text "漢字" at index 1; only the base text goes into the visible line.
				orgRubi = orgRubi.Replace( cRubiEnd2, "\n" );
				
				string[] rubi	= orgRubi.Split('\n');
				m_mainTalk		+= rubi[1];
				
				RubiInfo rubiInfo	= new RubiInfo();
				rubiInfo.talk		= rubi[0];
				// pos is the centre of the base text, counted in visible characters: with one
				// visible character before it and a two-character base, pos = 1 + 2 / 2.0 = 2.
				rubiInfo.pos		= rubiBasePos + ( rubi[1].Length / 2.0f );

				// m_listRubi is only emptied by Init, so readings from an earlier call stay in the
				// list and get new labels below unless Init runs first.
				m_listRubi.Add( rubiInfo );
			}

			// 次回開始基準
			string rubiRemove	= Util.RemoveBBCode( m_mainTalk );
			// The next reading's start is the length of the main text so far after
			// Util.RemoveBBCode, which is the same count GetTalkTextCount and DispTalkTextByLength
			// use.
			rubiBasePos			= rubiRemove.Length;
		}

		// 全体セリフ設定
		m_labMainTalk.text = (isDisp == true) ? m_mainTalk : string.Empty;

		// Vertical text: readings are stacked downward from m_startVRubiPos, one m_offsetRubiPos
		// step per character position.
		if( m_labelType == ELabelType.eVertical )
		{
			foreach( RubiInfo info in m_listRubi )
			{
				GameObject gmRuby = (GameObject)Instantiate( m_prfRubi );
				
				// 親ノード設定
				gmRuby.transform.parent = m_anchorRubi.transform;
				
				// 相対位置
				gmRuby.transform.localPosition	= new Vector3( 0.0f, m_startVRubiPos - (m_offsetRubiPos * info.pos), 0.0f );
				gmRuby.transform.localScale		= Vector3.one;
	
				// When isDisp is false the labels start hidden, and DispTalkTextByLength activates
				// them as the reveal passes their position.
				gmRuby.SetActive( isDisp );
	
				UILabel rubLab	= gmRuby.GetComponent<UILabel>();
				rubLab.text		= info.talk;

				// セリフ自動調整
				int procW	= rubLab.width;
				int procN	= info.talk.Length;
				int procSz	= rubLab.fontSize;

				// The label is made one font size tall per character, e.g. three characters at
				// size 20 give height 60; the width is kept.
				int adjustHeight	= procN * procSz;
				rubLab.SetDimensions( procW, adjustHeight );

				// データ設定
				info.label = gmRuby;
			}
		}
		else
		{
			// Horizontal text: readings go right from the anchor by m_offsetRubiPos per position,
			// and the label is widened instead of heightened.
			foreach( RubiInfo info in m_listRubi )
			{
				GameObject gmRuby = (GameObject)Instantiate( m_prfRubi );
				gmRuby.transform.parent = m_anchorRubi.transform;
				
				// 相対位置
				gmRuby.transform.localPosition	= new Vector3(  m_offsetRubiPos * info.pos, 0.0f,0.0f);
				gmRuby.transform.localScale		= Vector3.one;
				gmRuby.transform.localEulerAngles = Vector3.zero;
				gmRuby.SetActive( isDisp );
	
				UILabel rubLab	= gmRuby.GetComponent<UILabel>();
				rubLab.text		= info.talk;

				// セリフ自動調整
				int procH	= rubLab.height;
				int procN	= info.talk.Length;
				// Width uses the font size plus m_SRubiSize, e.g. two characters at size 18 with
				// m_SRubiSize 2 give 40.
				int procSz	= rubLab.fontSize + m_SRubiSize;

				int adjustWidth	= procN * procSz;
				rubLab.SetDimensions( adjustWidth, procH );

				// データ設定
				info.label = gmRuby;
			}
		}
	}

	/// <summary>
	/// 現在のTalkを文字列数を取得
	/// </summary>
	/// <returns></returns>
	public int GetTalkTextCount()
	{
		// BBCode除去
		string bbRemove	= Util.RemoveBBCode( m_mainTalk );
		// This is the count DispTalkTextByLength expects as its upper bound for length.
		return	bbRemove.Length;
	}

	/// <summary>
	/// 現在のTalkを文字列で取得
	/// </summary>
	/// <returns></returns>
	public string GetTalkText()
	{
		return	m_mainTalk;
	}

	/// <summary>
	/// 長さ指定でメインセリフを表示
	/// </summary>
	/// <param name="length"></param>
	public void DispTalkTextByLength( int length )
	{
		// BBCode除去
		string bbRemove	= Util.RemoveBBCode( m_mainTalk );

		int lastPos	= 0;
		char lastS	= ' ';

		// 表示する位置求める
		for ( int i=0; i<length; ++i )
		{
			// length must not exceed GetTalkTextCount(), or this index runs past the end of the
			// string.
			char searchS = bbRemove[i];

			// When a character repeats, the search starts one past the previous hit, so IndexOf
			// finds the next occurrence instead of the same one again.
			if( lastS == searchS )
				lastPos++;

			// Maps the i-th visible character to its index in m_mainTalk by searching forward from
			// the last match. Example: for "abca" and length 4 the hits are 0, 1, 2, and then 'a'
			// searched from index 2, which is 3.
			lastPos	= m_mainTalk.IndexOf ( searchS, lastPos );

			lastS	= searchS;
		}

		// The cut keeps everything up to and including the last matched character, along with any
		// markup before it.
		m_labMainTalk.text = ( length > 0 ) ? m_mainTalk.Substring( 0, lastPos + 1 ) : string.Empty;

		// 非表示なRubi表示チェック
		for( int i=0; i<m_listRubi.Count; ++i )
		{
			// A reading shows once the reveal passes its centre: a reading at pos 2 turns on when
			// length is 3 or more.
			if( m_listRubi[i].label.GetActive() == false && m_listRubi[i].pos < length )
			{
				m_listRubi[i].label.SetActive( true );
			}
		}
	}

	/// <summary>
	/// メインセリフのフォントサイズを取得
	/// </summary>
	/// <returns></returns>
	public int GetMainTalkFontSize()
	{
		return	m_labMainTalk.fontSize;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		for( int i=0; i<m_listRubi.Count; ++i )
		{
			// ルビ初期化
			Destroy( m_listRubi[i].label );
		}

		// Every remaining child of the anchor is destroyed as well, which also removes reading
		// labels that are no longer in m_listRubi.
		foreach( Transform t in m_anchorRubi.transform )
		{
			if( t.gameObject != null )
			{
				Destroy( t.gameObject );
			}
		}
		
		m_listRubi.Clear();

		m_labMainTalk.text = string.Empty;
	}

	/// <summary>
	/// alpha値設定
	/// </summary>
	/// <param name="alpha"></param>
 	public void SetAlpha( float alpha )
	{
		Color c = m_labMainTalk.color;
		// Alpha is capped at 1 but has no lower bound, and the same value goes to every reading
		// label.
		c.a		= Mathf.Min ( alpha, 1.0f );
		m_labMainTalk.color = c;

		for ( int i=0; i<m_listRubi.Count; ++i )
		{
			UILabel rubLab	= m_listRubi[i].label.GetComponent<UILabel>();
			c = rubLab.color;
			c.a				= Mathf.Min ( alpha, 1.0f );
			rubLab.color = c;
		}
	}
}
