/*
 * Shows a summon-list row as either a free slot or an end marker, with exactly one of the two
 * objects active, plus a number label.
 */
using UnityEngine;

public class BattleUISummonFreeListItem : MonoBehaviour {
	public GameObject m_freeItemObj;
	public GameObject m_endItemObj;

	public UILabel		m_labNo;

	public void SetMode( bool isEnd )
	{
		if( isEnd ){
			m_endItemObj.SetActive( true );
			m_freeItemObj.SetActive( false );
		}
		else{
			m_endItemObj.SetActive( false );
			m_freeItemObj.SetActive( true );
		}
	}

	public void SetIndex( int index )
	{
		m_labNo.text = index.ToString();
	}	
}
