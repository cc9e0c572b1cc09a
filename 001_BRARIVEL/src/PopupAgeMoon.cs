/*
 * Charts fifteen days of cycle power for each entry in Lines, above a strip of day cells that each
 * show a date, a moon-phase icon and any season name. Init builds the cells and season list and
 * calls UpdateView, which re-sorts and recolors Lines, redraws the shared texture through
 * TextureCreate and DrawLine, and fills the cells and the top-three order labels. The arrow and
 * sort buttons change m_spanTime or the sort data and then call UpdateView again. The texture is
 * created once, redrawn in place and destroyed in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One plotted line: cn keys the master-data power lookups and the race-name localization key, col
/// is set by UpdateView, and score holds the key from the current SortData.
/// </summary>
[Serializable]
public class PopupAgeMoonLine
{
	[SerializeField]
	public int cn;
	[SerializeField]
	public Color col;
	public string score;
}

// 季節データ
public class SeasonData
{
	public DateTime Date;
	public string Season;
	
	/// <summary>
	/// The date goes through DateTime.Parse, so each localization key must be a parsable date after
	/// its SEASON_ prefix, or Init throws.
	/// </summary>
	public SeasonData ( string date, string season )
	{
		Date = DateTime.Parse( date );
		Season = season;
	}
}

/// <summary>
/// 月齢ポップアップ
/// </summary>
public class PopupAgeMoon : UIBase
{
	public PopupAgeMoonLine[] Lines;
	public Color[] OrderColors;
	Texture2D m_texture;
	
	SortData m_sortData;
	FilterData m_filterData;
	/// <summary>
	/// Offset from the default window start; the arrows move it in 15-day steps.
	/// </summary>
	TimeSpan m_spanTime;
	UIBase[]	m_dayList;

	Action		m_didTapEnd;

	List<SeasonData>		m_seasonList;
	LineRenderer[]			m_lineRendererList;

	//------------------------------------------------------------------------------
	//	破棄
	//------------------------------------------------------------------------------
	protected override void OnDestroy()
	{
		if ( m_texture != null )
		{
			Destroy( m_texture );
			m_texture = null;
		}
		
		base.OnDestroy();
	}

	#region ペア呪術
	/// <summary>
	/// ペア呪術　日付から年齢(0～29)を取得
	/// </summary>
	/// <returns>年齢</returns>
	/// <param name="day">Day.</param>
	public static int GetAgeMoon( DateTime day )
	{
		// Example for 2010-03-05: (1 % 19) * 11 = 11, plus 3 and 5 gives 19. March adds nothing,
		// so the result is 19 % 30 = 19.
		int num = ( day.Year - 2009 ) % 19 * 11 + day.Month + day.Day;
		
		if( day.Month == 1 || day.Month == 2 )
		{
			num += 2;
		}
		
		return num % 30;
	}
	
	/// <summary>
	/// ペア呪術　日付から呪術陣のスプライトを取得
	/// </summary>
	/// <returns>呪術陣のスプライト名</returns>
	/// <param name="day">Day.</param>
	public static string GetSpriteNameFromDate( DateTime day )
	{
		// The ranges map 0..27 onto sixteen sprites, some one value wide and some two. Values 28
		// and 29 match no range and fall through to the first sprite. Age 19, for example, returns
		// gacha_clock_12.
		int ageMoon = GetAgeMoon( day );
		if( ageMoon >= 0 && ageMoon < 1 )
		{
			return "gacha_clock_01";
		}
		else
		if( ageMoon >= 1 && ageMoon < 3 )
		{
			return "gacha_clock_02";
		}
		else
		if( ageMoon >= 3 && ageMoon < 4 )
		{
			return "gacha_clock_03";
		}
		else
		if( ageMoon >= 4 && ageMoon < 6 )
		{
			return "gacha_clock_04";
		}
		else
		if( ageMoon >= 6 && ageMoon < 7 )
		{
			return "gacha_clock_05";
		}
		else
		if( ageMoon >= 7 && ageMoon < 9 )
		{
			return "gacha_clock_06";
		}
		else
		if( ageMoon >= 9 && ageMoon < 11 )
		{
			return "gacha_clock_07";
		}
		else
		if( ageMoon >= 11 && ageMoon < 13 )
		{
			return "gacha_clock_08";
		}
		else
		if( ageMoon >= 13 && ageMoon < 15 )
		{
			return "gacha_clock_09";
		}
		else
		if( ageMoon >= 15 && ageMoon < 17 )
		{
			return "gacha_clock_10";
		}
		else
		if( ageMoon >= 17 && ageMoon < 19 )
		{
			return "gacha_clock_11";
		}
		else
		if( ageMoon >= 19 && ageMoon < 21 )
		{
			return "gacha_clock_12";
		}
		else
		if( ageMoon >= 21 && ageMoon < 23 )
		{
			return "gacha_clock_13";
		}
		else
		if( ageMoon >= 23 && ageMoon < 25 )
		{
			return "gacha_clock_14";
		}
		else
		if( ageMoon >= 25 && ageMoon < 26 )
		{
			return "gacha_clock_15";
		}
		else
		if( ageMoon >= 26 && ageMoon < 28 )
		{
			return "gacha_clock_16";
		}
		
		return "gacha_clock_01";
	}
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="didTapEnd">Did tap end.</param>
	public void Init( Action didTapEnd = null )
	{
		m_didTapEnd = didTapEnd;
		
		m_sortData = new SortData( "高活性三種", "昇順" );
		m_filterData = new FilterData();

		// ペア呪術
		m_dayList = new UIBase[15];
		// Fifteen cells, one per charted day; UpdateView fills m_dayList 0 to 14 in date order.
		for( int l = 0; l < 15; ++l )
		{
			m_dayList[l] = UIBase.InstantiatePrefab( this.GetScript<UIGrid>( "PGM_grid_day" ).gameObject, Resources.Load( "Popup/PopupAgeMoon_ListItem" ) as GameObject ).AddComponent<UIBase>();
		}
		this.GetScript<UIGrid>( "PGM_grid_day" ).repositionNow = true;

		// 季節データ取得
		m_seasonList = new List<SeasonData>();
		string[] seasons = Localization.GetAll( "SEASON_" );
		for( int l = 0; l < seasons.Length; ++l )
		{
			// Each SEASON_ key becomes one entry: the rest of the key is the date, and the
			// localized text is the label shown under that day.
			m_seasonList.Add( new SeasonData( seasons[ l ].Replace( "SEASON_", string.Empty ), Localization.Get( seasons[ l ] ) ) );
		}

		m_spanTime = new TimeSpan( 0, 0, 0, 0 );

		UpdateView();
		// Month and day are shown through two-digit DAY_ keys such as DAY_03, and line breaks in
		// those texts are removed for this one-line label.
		this.GetScript<UILabel>( "PGM_label_today" ).text = string.Format( "({0}月{1}日)", Localization.Get( "DAY_" + BRARIVEL.Net.NetworkManager.ServerTime.DateTime.Month.ToString( "d2" ) ), Localization.Get( "DAY_" + BRARIVEL.Net.NetworkManager.ServerTime.DateTime.Day.ToString( "d2" ) ) ).Replace( "\n", string.Empty );

		EventDelegate.Add( this.GetScript<UIButton>( "PGM_sort" ).onClick, DidTapSort );
		EventDelegate.Add( this.GetScript<UIButton>( "PGM_week_turn_L" ).onClick, DidTapLeft );
		EventDelegate.Add( this.GetScript<UIButton>( "PGM_week_turn_R" ).onClick, DidTapRight );
		
		EventDelegate.Add( this.GetScript<UIButton>( "PGM_close" ).onClick, DidTapClose );

		// 初回表示だったらチュートリアルを表示
		TutorialController.TutorialPlay( BRARIVEL.TutorialDefine.FirstAgeMoon, null, null );
	}

	/// <summary>
	/// ビュー更新
	/// </summary>
	void UpdateView()
	{
		foreach ( PopupAgeMoonLine line in Lines )
		{
			line.score = m_sortData.SortScoreName( line );
		}
		// Lines is sorted in place by score, so the sort choice decides each line's color and
		// which lines reach the order labels.
		Array.Sort( Lines, (i, j) => string.Compare( i.score, j.score ) );

		int colorIndex = 0;
		foreach ( PopupAgeMoonLine line in Lines )
		{
			// NONE lines are drawn dark gray and take no slot in OrderColors. The others take
			// OrderColors in sorted order, so OrderColors needs at least as many entries as there
			// are non-NONE lines.
			if ( line.score == "NONE" )
			{
				line.col = new Color( 0.2f, 0.2f, 0.2f, 1 );
			}
			else
			{
				line.col = OrderColors[ colorIndex ];
				++colorIndex;
			}
		}

		// The window starts seven days before server time, so with zero offset today is the eighth
		// cell (index 7).
		DateTime date = BRARIVEL.Net.NetworkManager.ServerTime.DateTime - new TimeSpan( 7, 0, 0, 0 ) + m_spanTime;
		TextureCreate( date );
		for( int i = 0; i < 15; ++i )
		{
			UIBase day = m_dayList[ i ];
			day.GetScript<UILabel>( "PGM_day" ).text = string.Format( "{0}\n月\n{1}\n日", Localization.Get( "DAY_" + date.Month.ToString( "d2" ) ), Localization.Get( "DAY_" + date.Day.ToString( "d2" ) ) );
			if ( date.Day == 1 )
			{
				// 赤文字
				day.GetScript<UILabel>( "PGM_day" ).color = new Color( 128.0f / 255.0f, 28.0f / 255.0f, 28.0f / 255.0f, 1.0f );
			}
			else
			{
				day.GetScript<UILabel>( "PGM_day" ).color = Color.black;
			}
			day.GetScript<UISprite>( "PGM_icon" ).spriteName = GetSpriteNameFromDate( date ).Replace( "gacha_clock", "gacha_clock2" );

			SeasonData seasonData = GetSeasonDataFromDateTime( date );
			if ( seasonData != null )
			{
				day.GetScript<UILabel>( "PGM_day_sub" ).text = seasonData.Season;
			}
			else
			{
				day.GetScript<UILabel>( "PGM_day_sub" ).text = string.Empty;
			}

			date += new TimeSpan( 1, 0, 0, 0 );
		}

		this.GetScript<UISprite>( "PGM_today_line" ).gameObject.SetActive( m_spanTime.Days == 0 );

		this.GetScript<UILabel>( "PGM_sort_name" ).text = m_sortData.SortType;

		this.GetScript<UILabel>( "PGM_order_00" ).gameObject.SetActive( false );
		this.GetScript<UILabel>( "PGM_order_01" ).gameObject.SetActive( false );
		this.GetScript<UILabel>( "PGM_order_02" ).gameObject.SetActive( false );

		int index = 0;
		for ( int i = 0; i < Lines.Length; ++i )
		{
			// 表示分の上位３件以上は表示しない
			if ( index >= 3 )
			{
				break;
			}

			if ( Lines[ i ].score == "NONE" )
			{
				continue;
			}

			this.GetScript<UILabel>( "PGM_order_" + index.ToString( "d2" ) ).gameObject.SetActive( true );

			// The rank is read for current server time, not for the shown window, and one is added
			// to the returned order before display.
			int num = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetCyclePowerOrderFromCN( Lines[ i ].cn, BRARIVEL.Net.NetworkManager.ServerTime.DateTime ) + 1;
			this.GetScript<UILabel>( "PGM_order_" + index.ToString( "d2" ) ).text = string.Format( "{0}番 {1}", num, Localization.Get( "DEMON_RACE_NAME_" + Lines[ i ].cn.ToString( "d3" ) ) );

			this.GetScript<UISprite>( "PGM_color_" + index.ToString( "d2" ) ).color = Lines[ i ].col;

			index++;
		}
	}
	
	void PopupClose()
	{
		GameObject.Destroy( gameObject );
	}

	void DidTapClose()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );
		TutorialController.UpdatePoint( "POPUP_TAP" );

		if( m_didTapEnd != null ) m_didTapEnd();
		PopupClose();
	}

	void DidTapLeft()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eTAP );
		m_spanTime -= new TimeSpan( 15, 0, 0, 0 );
		UpdateView();
	}
	void DidTapRight()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eTAP );
		m_spanTime += new TimeSpan( 15, 0, 0, 0 );
		UpdateView();
	}
	
	void DidTapSort()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eTAP );
		PopupSort popupSort = PopupManager.Create<PopupSort>( "PopupSort" );
		popupSort.Init( "07_AgeMoon", m_sortData, m_filterData, ( sort, filter ) =>
		{
			m_sortData = sort;
			m_filterData = filter;
			UpdateView();
		} );
	}

	void Update()
	{
		// Starting from 0 with 15-day steps, the offset can only be -15, 0 or 15, so each arrow
		// allows one page away from today's page.
		this.GetScript<UIButton>( "PGM_week_turn_L" ).gameObject.SetActive( m_spanTime.Days > -15 );
		this.GetScript<UIButton>( "PGM_week_turn_R" ).gameObject.SetActive( m_spanTime.Days < 15 );
	}

	/// <summary>
	/// 季節データ特定日付
	/// </summary>
	/// <returns>The season data from date time.</returns>
	/// <param name="date">Date.</param>
	SeasonData GetSeasonDataFromDateTime( DateTime date )
	{
		// Linear search by calendar date that ignores the time of day. It returns the first match,
		// or null when no season falls on that day.
		foreach ( SeasonData season in m_seasonList )
		{
			if ( season.Date.Date != date.Date )
			{
				continue;
			}
			return season;
		}
		return null;
	}

	/// <summary>
	/// テクスチャー作成
	/// </summary>
	/// <param name="date">日付</param>
	void TextureCreate ( DateTime date )
	{
		if ( m_texture == null )
		{
			int w = 572;
			int h = 164;
			m_texture = new Texture2D( w, h );
			m_texture.filterMode = FilterMode.Bilinear;
			m_texture.mipMapBias = -2.0f;   // 縮小時にボケないように。
		}

		DrawTexture2D texture = new DrawTexture2D();
		texture.Begin( m_texture );
		texture.Clear( new Color( 0, 0, 0, 0 ) );

		// Lines are drawn from last to first, so the first line in sorted order is painted last
		// and stays on top where lines cross.
		for ( int i = Lines.Length - 1; i >= 0; i-- )
		{
			PopupAgeMoonLine line = Lines[ i ];
			List<Vector3> vecList = new List<Vector3>();


			TimeSpan subTime = new TimeSpan( 0, 0, 0, 0 );
			for ( int j = 0; j < 15; j++ )
			{
				int num = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetCyclePower(line.cn, date + subTime );
				// Days are 38 pixels apart starting at x 19, so day 14 lands at x 551. Power is
				// scaled by 160/10000 with integer division and lifted 2 pixels, so 5000 gives y
				// 82 and 10000 gives y 162, inside the 164-pixel height.
				Vector3 vec = new Vector3( j * 38, ( 160 * num ) / 10000, 0 ) + new Vector3( 19, 2, 0 );
				vecList.Add( vec );
				subTime += new TimeSpan( 1, 0, 0, 0 );		// 1日ずれを足していく
			}

			DrawLine( texture, vecList, line.col );
		}

		texture.End();

		this.GetScript<UITexture>( "PGM_active_line" ).mainTexture = m_texture;
	}

	/// <summary>
	/// ピックアップを取得
	/// </summary>
	/// <param name="cn">Cn.</param>
	bool IsPickup( int cn )
	{
		if ( cn == 2 )
		{
			return true;
		}
		return false;
	}


	void DrawLine( DrawTexture2D drawTex2D, List<Vector3> vecList, Color col )
	{
		// Each segment is drawn three times: as is, shifted one pixel in x, and shifted one pixel
		// in y. With 15 points that makes 14 thickened segments.
		for ( int i = 1; i < vecList.Count; i++ )
		{
			drawTex2D.DrawLine( (int)vecList[ i - 1 ].x, (int)vecList[ i - 1 ].y, (int)vecList[ i ].x, (int)vecList[ i ].y, col );

			drawTex2D.DrawLine( (int)vecList[ i - 1 ].x + 1, (int)vecList[ i - 1 ].y, (int)vecList[ i ].x + 1, (int)vecList[ i ].y, col );
			drawTex2D.DrawLine( (int)vecList[ i - 1 ].x, (int)vecList[ i - 1 ].y + 1, (int)vecList[ i ].x, (int)vecList[ i ].y + 1, col );
		}
	}
}
