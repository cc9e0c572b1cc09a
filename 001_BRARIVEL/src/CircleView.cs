/*
 * Lays child items around an ellipse as a rotating carousel driven by drag input. A drag turns
 * into an angular speed in m_move, and LateUpdate adds it to the base angle m_base each frame.
 * Once released, that speed decays, and the view can ease toward the centred item. UpdatePosition
 * then places, scales and depth-sorts every item. The centred index is recomputed from the item
 * angles unless CenterIndex was set explicitly, which holds it until easing finishes, and
 * OnCenterChangeEvent fires whenever the index changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CircleView : UIBase
{
    /// <summary>
    /// 操作無効時に置いておく
    /// </summary>
    public static bool IsPause = false;

	public float				OffsetRotation		= 0.0f;
	public float				CircleWidth			= 600.0f;
	public float				CircleHeight		= 120.0f;
	public Vector3				ScaleMax			= new Vector3 (1f, 1f, 1f);
	public Vector3				ScaleMin			= new Vector3 (0.5f, 0.5f, 0.5f);
	public bool					IsCenterOnChild		= false;
	public System.Action<int>	OnCenterChangeEvent	= null;

	private bool				isPress				= false;
	private bool				isCenter			= false;

	private int 				m_centerIndex		= 0;
	private int 				m_centerIndexOld	= 0;

	private float				m_base				= 0.0f;
	private float				m_move				= 0.0f;

    private Camera              m_camera            = null;

    private List<GameObject>	m_itemList			= null;


	/// <summary>
	/// True in a frame when the view is pressed, still coasting, or easing toward a chosen centre.
	/// </summary>
	public bool IsControl { get; private set; }

	public float Rotation
	{
		get { return m_base; }
	}

	public List<GameObject> ItemList
	{
		get { return m_itemList; }
	}

	public int CenterIndex
	{
		get { return m_centerIndex; }
		// Wraps by one item count only: with 5 items, 5 becomes 0 and -1 becomes 4. Setting it
		// also marks the index as fixed, so LateUpdate stops recomputing it.
		set
		{
			isCenter = true;

			m_centerIndex = value;
			if ( m_centerIndex >= m_itemList.Count ) {
				m_centerIndex -= m_itemList.Count;
			} else if ( m_centerIndex < 0 ) {
				m_centerIndex += m_itemList.Count;
			}
		}
	}

	/// <summary>
	/// Applies the whole offset to the centre item at once, instead of the 10% steps CenterOnChild
	/// takes.
	/// </summary>
	public void ResetPosition()
	{
		// 中のアイテムを探す
		float rotation = GetCenterAngle( GetAngleFromIndex( m_centerIndex ) );

		m_base += rotation;
	}

	public GameObject CenterObject
	{
		get { return ItemList[m_centerIndex]; }
		set
		{
			isCenter = true;
		}
	}

	private void Awake()
	{
		var cs = UICamera.FindCameraForLayer( 10 );

		if (  cs != null ) {
			m_camera = cs.cachedCamera;
		}

		m_itemList = new List<GameObject>();
	}

	/// <summary>
	/// Needs Awake to have created m_itemList, and each added item must carry a UIPanel for
	/// UpdatePosition.
	/// </summary>
	public void AddItem( GameObject obj )
	{
		AddChild( obj );

		m_itemList.Add( obj );

		UpdatePosition();
	}

	private void LateUpdate()
	{
		IsControl = false;

		if ( m_itemList == null ) {
			return;
		}

		m_base += m_move;

		// 360以上では、360戻す
		if ( m_base > 360.0f ) {
			m_base -= 360.0f;
		}
		// 0未満に、360足す
		else if ( m_base < 0.0f ) {
			m_base += 360.0f;
		}

		if ( isCenter == false ) {
			m_centerIndex = GetCenterIndex();
		}

		// While pressed, the latest drag is applied once and then cleared, so rotation follows the
		// finger. After release, any remaining speed shrinks by 0.9 each frame.
		if ( isPress ) {
			m_move = 0.0f;

			isCenter = false;

			IsControl = true;
		} else {
			m_move *= 0.9f;

			CenterOnChild();

			if ( Mathf.Abs( m_move ) > 0.01f ) {
				IsControl = true;
			}

			if ( isCenter ) {
				IsControl = true;
			}
		}

		UpdatePosition();

		// 中心変更したインデックス
		if ( m_centerIndex != m_centerIndexOld ) {
			if ( OnCenterChangeEvent != null ) {
				OnCenterChangeEvent( m_centerIndex );
			}

			m_centerIndexOld = m_centerIndex;
		}
	}

	private void CenterOnChild()
	{
		if ( IsCenterOnChild == false ) {
			return;
		}

		// 中のアイテムを探す
		float rotation = GetCenterAngle( GetAngleFromIndex( m_centerIndex ) );

		// 1割ずつ目的地に近づく
		m_base += rotation * 0.1f;

		// 誤差が小さい場合は、とまる
		if ( Mathf.Abs( rotation ) > 0.01f ) {
			return;
		}

		isCenter = false;
	}

	public int GetIndexFromObject( GameObject obj )
	{
		// 中のアイテムを探す
		for ( int i = 0; i < m_itemList.Count; ++i ) {
			if ( m_itemList[i] == obj ) {
				return i;
			}
		}
		return -1;
	}

	private int GetCenterIndex()
	{
		// 中のアイテムを探す
		int centerIndex = 0;

		// Keeps the item with the smallest angular distance to the front; on a tie, the later
		// index wins.
		for ( int i = 1; i < m_itemList.Count; ++i ) {
			float nowAngle = GetAngleFromIndex( i );
			float selectAngle = GetAngleFromIndex( centerIndex );

			if ( Mathf.Abs( GetCenterAngle( nowAngle ) ) > Mathf.Abs( GetCenterAngle( selectAngle ) ) ) {
				continue;
			}

			centerIndex = i;
		}

		return centerIndex;
	}

	private float GetCenterAngle( float rot )
	{
		// Returns the shortest signed turn from m_base to rot: rot 350 with base 10 gives 340,
		// which folds to -20.
		float rotation = rot - m_base;

		// 180を超えたら、反対の値を返す
		if ( rotation > 180.0f ) {
			return -360f + rotation;
		} else if ( rotation < -180.0f ) {
			return 360.0f + rotation;
		}

		return rotation;
	}

	private float GetAngleFromIndex( int index )
	{
		if ( m_itemList.Count == 0 ) {
			return 0.0f;
		}

		// Items are evenly spaced: with 4 items, index 1 sits at 90 degrees.
		return 360.0f * index / m_itemList.Count;
	}

	public void UpdatePosition()
	{
		if ( m_itemList == null ) {
			return;
		}

		for ( int i = 0; i < m_itemList.Count; ++i ) {
			// 360を個数で割り算して、
			// 必要な間隔を求める
			float rotation = 360.0f * i / m_itemList.Count - m_base + OffsetRotation;

			// 中心点を0として、
			// 0度を中心に表示できるように、Sinを使って
			// X軸の移動量を決める
			float spaceX	= Mathf.Sin( rotation * Mathf.Deg2Rad );

			// Y軸
			float spaceY	= Mathf.Cos( rotation * Mathf.Deg2Rad );

			// At angle 0, cos is 1, so the item sits at y -CircleHeight and z -1000 with ScaleMax
			// and depth 40. At 180, it gets y +CircleHeight, z +1000, ScaleMin and depth 10.
			m_itemList[i].transform.localPosition = new Vector3( CircleWidth * spaceX, -CircleHeight * spaceY, -1000.0f * spaceY );

			// Y軸の値によって、大きくする
			float scaleY = ( spaceY + 1 ) / 2.0f;

			m_itemList[i].transform.localScale = ScaleMin + ( ScaleMax - ScaleMin ) * scaleY;

			m_itemList[i].GetComponent<UIPanel>().depth = 10 + (int)( 30 * scaleY );
		}
	}

	public void OnPress( bool bPress )
	{
		isPress = bPress;
	}

	public void OnDrag( Vector2 delta )
	{
		ViewRotation( delta );
	}

	private void ViewRotation( Vector2 delta )
	{
        if (IsPause) {
            return;
        }

        if (m_camera == null) {
            return;
        }

        // Subtracting the origin's viewport point turns a pixel delta into a fraction of the
        // screen. Dragging a tenth of the width to the right gives m_move -36.
        Vector3 distance =
				m_camera.ScreenToViewportPoint( new Vector3( delta.x, delta.y, 0.0f ) )
			-
				m_camera.ScreenToViewportPoint( new Vector3( 0.0f, 0.0f, 0.0f ) );

		// Y軸回転の移動
		m_move = -360.0f * distance.x;
	}
}
