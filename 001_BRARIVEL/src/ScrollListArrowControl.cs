/*
 * Shows left and right arrows only when the NGUI scroll view needs horizontal scrolling. Each
 * FixedUpdate it measures how far the content overshoots the visible clip area and toggles the end
 * indicators. It then eases any pending move toward m_targetMove. Tap handlers set that target
 * through AddScrollView; dragging or an active SpringPanel cancels it.
 */
using UnityEngine;

/// <summary>
///  スクロールリストの左右の矢印の出現状態を管理する
/// </summary>
public class ScrollListArrowControl : UIBase
{
	public UIScrollView ScrollView;
	public UIButton LeftArrow;
	public UIButton RightArrow;
	public GameObject LeftEndEnabled;
	public GameObject LeftEndDisabled;
	public GameObject RightEndEnabled;
	public GameObject RightEndDisabled;

	private bool bMove = false;
	private Vector3 m_targetMove;
	
	private void Awake ()
	{
		LeftArrow.gameObject.SetActive (false);
		RightArrow.gameObject.SetActive (false);
	}

	void FixedUpdate ()
	{
		if (!ScrollView.shouldMoveHorizontally) {
			LeftArrow.gameObject.SetActive (false);
			RightArrow.gameObject.SetActive (false);
			
			return;
		}

		LeftArrow.gameObject.SetActive (true);
		RightArrow.gameObject.SetActive (true);

		Bounds b = ScrollView.bounds;

		Vector3 vMin = b.min;
		Vector3 vMax = b.max;

		if (ScrollView.isDragging) {
			bMove = false;
		}

		if (IsSpring()) {
			bMove = false;
		}

		// finalClipRegion holds the center in x,y and the size in z,w, so vCMin and vCMax are the
		// visible corners.
		Vector4 region = ScrollView.panel.finalClipRegion;
		float w = region.z * 0.5f;
		float h = region.w * 0.5f;
		Vector2 vPMin = new Vector2(vMin.x, vMin.y);
		Vector2 vPMax = new Vector2(vMax.x, vMax.y);
		Vector2 vCMin = new Vector2(region.x - w, region.y - h);
		Vector2 vCMax = new Vector2(region.x + w, region.y + h);
		// Soft-clip padding shrinks the visible rectangle by the softness on each side.
		if (ScrollView.panel.softBorderPadding && ScrollView.panel.clipping == UIDrawCall.Clipping.SoftClip) 
		{
			vCMin.x += ScrollView.panel.clipSoftness.x;
			vCMin.y += ScrollView.panel.clipSoftness.y;			
			vCMax.x -= ScrollView.panel.clipSoftness.x;
			vCMax.y -= ScrollView.panel.clipSoftness.y;
		}

		// Example: content min.x -500 with view min.x -300 gives OffsetLeft -200, meaning content
		// is hidden on the left.
		m_offsetLeft = vPMin.x - vCMin.x;
		m_offsetRight = vPMax.x - vCMax.x;


		// MOVE
		if (bMove) {
			// Each step covers 20 percent of the remaining distance: 100 away moves 20, leaving
			// 80. It stops within 0.1.
			Vector3 val = m_targetMove - ScrollView.transform.localPosition;
			ScrollView.MoveRelative (val * 0.2f);

			if (val.magnitude < 0.1f) {
				bMove = false;
			}
		}

		if( LeftEndEnabled != null ) LeftEndEnabled.SetActive (IsLeftEnd);
		if( LeftEndDisabled != null ) LeftEndDisabled.SetActive (!IsLeftEnd);
		if( RightEndEnabled != null ) RightEndEnabled.SetActive (IsRightEnd);
		if( RightEndDisabled != null  ) RightEndDisabled.SetActive (!IsRightEnd);
	}

	private float m_offsetLeft;
	public float OffsetLeft {
		get {
			return m_offsetLeft;
		}
	}
	
	private float m_offsetRight;
	public float OffsetRight {
		get {
			return m_offsetRight;
		}
	}

	/// <summary>
	/// Within one unit of the edge counts as the end.
	/// </summary>
	public bool IsLeftEnd {
		get {
			return OffsetLeft > -1.0f;
		}
	}
	public bool IsRightEnd {
		get {
			return OffsetRight < 1.0f;
		}
	}

	public bool IsPlaying {
		get {
			return bMove;
		}
	}

	public void AddScrollView (Vector3 move)
	{
		m_targetMove = ScrollView.transform.localPosition + move;
		bMove = true;
    }

	/// <summary>
	/// At the left end, the tap uses the right offset instead.
	/// </summary>
	private void DidTapLeftStart ()
	{
		if (IsLeftEnd) {
			AddScrollView (new Vector3 (-OffsetRight, 0, 0));
		} else {
			DidTapLeftRepeat ();
		}
	}

	/// <summary>
	/// Moves by the left overshoot if it is under one view width, else by exactly one width.
	/// Example: width 400, OffsetLeft -250 moves 250; OffsetLeft -900 moves 400.
	/// </summary>
	private void DidTapLeftRepeat ()
	{
		Vector4 region = ScrollView.panel.finalClipRegion;
		if (OffsetLeft > -region.z) {
			AddScrollView (new Vector3 (-OffsetLeft, 0, 0));
		} else {
			AddScrollView (new Vector3 (region.z, 0, 0));
		}
	}


	private void DidTapRightStart ()
	{
		if (IsRightEnd) {
			AddScrollView (new Vector3 (-OffsetLeft, 0, 0));
		} else {
			DidTapRightRepeat ();
		}
	}
	
	private void DidTapRightRepeat ()
	{
		Vector4 region = ScrollView.panel.finalClipRegion;
		if (OffsetRight < region.z) {
			AddScrollView (new Vector3 (-OffsetRight, 0, 0));
		} else {
			AddScrollView (new Vector3 (-region.z, 0, 0));
		}
	}

	/// <summary>
	/// An enabled SpringPanel means the panel is already being animated.
	/// </summary>
	private bool IsSpring() {
		//spring
		SpringPanel springPanel = ScrollView.gameObject.GetComponent<SpringPanel>();
		if (springPanel == null) { return false; }
		return springPanel.enabled;
	}
}
