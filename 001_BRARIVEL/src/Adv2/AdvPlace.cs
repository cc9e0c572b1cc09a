/*
 * Shows a place-name banner whose label and backing panel grow with the number of characters, then
 * plays the banner's in animation. Close plays the out animation and has AnimationController
 * report the end to a given object and method. Awake must run before Open or Close, because both
 * use the AnimationController that Awake finds among the children.
 */
using UnityEngine;

namespace Adv2 {
	public class AdvPlace : MonoBehaviour {
		//=========================================================================
		// public(shared) members.
		//=========================================================================
		public UILabel	m_placeName;
		public UILabel m_Rubi;
		public CommonTalkLab 	m_placeName2;
		public UIWidget m_objBase;

		public int m_offsetNameFontSize;

		//=========================================================================
		// private and local(temporary) members.
		//=========================================================================
		AnimationController m_anim;
		//文字が入らないときに、最低これだけ広げる
		readonly int cMinBaseWidth = 260;
		readonly float cLabelBasePosX = -132.0f;
		//一文字につきこの幅だけ延長していく。
		readonly int cOffsetBaseWidth = 116;

		void Awake(){
			m_anim = gameObject.GetComponentInChildren<AnimationController>();	
		}
		/// <summary>
		/// パネルサイズを伸ばす(文字数によって)
		/// </summary>
		void SetText(string text){
			m_placeName2.SetTalkText( text,true );
			// Character count as reported by the talk label; every width and offset below is
			// derived from it.
			int idx = m_placeName2.GetTalkTextCount();

			// Per-character width. For example, font size 30 and offset 2 give 32, so 6 characters
			// make a label 192 wide.
			int currentWidth = m_placeName2.m_labMainTalk.fontSize+m_offsetNameFontSize;
			int LabelWidth = currentWidth*idx;
			int LabelHeight = m_placeName2.m_labMainTalk.height;
			m_placeName2.m_labMainTalk.SetDimensions(LabelWidth,LabelHeight);

			Vector3 pos_label =m_placeName2.m_labMainTalk.transform.localPosition;
			// Continuing the example, integer division gives 16, multiplied by the 2 characters
			// beyond four, so x = -132 - 32 = -164. The next line subtracts half the label width,
			// 96, giving -260. With four or fewer characters, only the half-width shift applies.
			pos_label.x = cLabelBasePosX - (currentWidth/2)*Mathf.Max(0,idx-4);//名前が増えるにつれて、移動値を減らしていく(最初から4文字の分は何もしない)
			pos_label.x -= LabelWidth/2f;//自分の出現分だけを係数かける(textBoxが左にいくのじゃなくてくっついてくる)

			m_placeName2.m_labMainTalk.transform.localPosition = pos_label;
			
			int width = LabelWidth + cOffsetBaseWidth;
			LabelHeight = m_objBase.height;
			// The panel is the label width plus 116, but never less than 260: two characters at
			// width 32 give 180, which is raised to 260.
			width = Mathf.Max(width,cMinBaseWidth);//最低これぐらいの大きさはもらう
			
			m_objBase.SetDimensions(width,LabelHeight);
		}
		/// <summary>
		/// 場所テキストを表示
		/// </summary>
		public void	Open(string name){
			// The object is activated before SetText and the animation, so the widgets are live
			// when they are resized and animated.
			gameObject.SetActive(true);
			SetText(name);
			m_anim.PlayInAnimation();
		}
		
		/// <summary>
		/// 指定オブジェクトに、終了したことを伝える
		/// </summary>
		/// <param name="obj"></param>
		public void Close(GameObject obj ,string method)
		{
			// The target and method are stored before playing, so they are already set when the
			// out animation ends.
			m_anim.sendObj = obj;
			m_anim.OnAnimEndMethod = method;
			m_anim.PlayOutAnimation();
		}

	}
	//========================================================================
	//  MonoBehaviour methods.
	//========================================================================

	//========================================================================
	// overrided methods.
	//========================================================================

	//========================================================================
	//  callback methods.
	//========================================================================
}
