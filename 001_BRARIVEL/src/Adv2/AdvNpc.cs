/*
 * Holds one NPC on the adventure map: its number, enemy flag and level, and two icons, one for
 * ordinary events and one for enemy events. SetMotion attaches or reuses an AdvCharaMotion, loads
 * the motion set named by the last underscore-separated part of the character string, and starts
 * the idle loop. PlayAnim only forwards to that component, so SetMotion must have run first.
 * SetScriptData decides from the mission progress which icon, if any, is shown, and registers the
 * NPC number with the mission for enemy events. The remaining setters move or toggle one icon each
 * and do nothing while that icon is unassigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;

namespace Adv2{
	public class AdvNpc : AdvEvent
	{
	    //=========================================================================
	    // public static members.
	    //=========================================================================
	    
	    //=========================================================================
	    // public(shared) members.
	    //=========================================================================

	    //=========================================================================
	    // protected(see the derived class) number and property.
	    //=========================================================================
	    
	    //=========================================================================
	    // private and local(temporary) members.
	    //=========================================================================
		TextAsset	m_script;
		AdvCharaMotion	m_motionCtrl;
		
		AdvIcon			m_icon;
		AdvIcon			m_iconIsEnemy;
	    private	bool	m_isEnemy;
	    [SerializeField]
	    private	int		m_enemyLv;
		[SerializeField]
		private int m_number;
		[SerializeField]
		private GameObject m_iconAnchor;
	    
	    //=========================================================================
	    // public members.
	    //=========================================================================
	    public bool IsEnemy{
			get{ return m_isEnemy;}
			set{ m_isEnemy = value; }
		}
		
		public int EnemyLv{
			get{ return m_enemyLv;}
			set{ m_enemyLv = value; }
		}

		public int Number{
			get{ return m_number;}
			set{ m_number = value; }
		}
		
		/// <summary>
		/// World-space point for the icon: the anchor's position when an anchor is set, otherwise 2
		/// units above the NPC; for example, an NPC at (1, 0, 3) without an anchor gives (1, 2, 3).
		/// </summary>
		public Vector3 IconPos{
			get{
				Vector3 ret;
				if(m_iconAnchor == null){
					ret = transform.position;
					ret.y += 2.0f;
				}else{
					ret = m_iconAnchor.transform.position;
				}
				return ret;
			}
		}
		
		public AdvIcon Icon{
			get{ return m_icon;}
			set{ m_icon = value;}
		}
		
		public AdvIcon IconIsEnemy{
			get{ return m_iconIsEnemy; }
			set{ m_iconIsEnemy = value;}
		}
	    
	    //=========================================================================
	    // protected(see the derived class) methods.
	    //=========================================================================

	    //=========================================================================
	    // private and local(temporary) methods.
	    //=========================================================================

	    //========================================================================
	    //  MonoBehaviour methods.
	    //========================================================================

	    //========================================================================
	    // overrided methods.
	    //========================================================================

	    //========================================================================
	    //  callback methods.
	    //========================================================================
	    
	    /// <summary>
	    /// Called after loading from location data; id is the record's resource type, number the
	    /// NPC number that scripts and the mission use.
	    /// </summary>
	    public void Initialize(int id, int number)
	    {
	    	Number = number;
	    }

	    public IEnumerator SetMotion(string chara)
	    {	
	    	// Reuses a motion component already on the object, so calling SetMotion again does not
	    	// add a second one.
	    	m_motionCtrl = gameObject.GetComponent<AdvCharaMotion>();
	    	if(m_motionCtrl == null){
	    		m_motionCtrl = gameObject.AddComponent<AdvCharaMotion>();
	    	}
	    	// Only the text after the last underscore names the motion set: "a_b_012" splits into
	    	// three parts and "012" is passed to Init, while a string with no underscore is passed
	    	// whole.
	    	string[] tmp = chara.Split('_');
			int idx = tmp.Length -1;
	    	
	    	var coroutine = m_motionCtrl.Init(tmp[idx]);
			// After the inner coroutine finishes, Current holds its last yielded value, which is
			// read here as the load result; on false the idle motion is not started.
			yield return StartCoroutine(coroutine);
			if(!(bool)coroutine.Current)
			{
				yield break;
			}
	    	m_motionCtrl.PlayAnim(GameDefine.cIdleMotionIdx,true);
	    }
	    
	    public void PlayAnim(int motion ,bool isFade = true)
	    {
	    	// Requires SetMotion to have assigned m_motionCtrl first; before that the field is
	    	// null.
	    	m_motionCtrl.PlayAnim(motion,isFade);
	    }
	    /// <summary>
	    /// 進行度に該当するイベントがあればアイコンを表示する
	    /// </summary>
	    /// <param name="progress">ミッションの進行度</param>
	    /// <param name="serchEnemy">敵イベントを探すか</param>
	    /// <returns>該当するイベントがあればtrue</returns>
	    public bool SetScriptData(int progress,bool serchEnemy){
	    	// Both icons are hidden first. With no matching event, or no event list at all, the
	    	// NPC ends with no icon shown and the method returns false.
	    	if(m_icon)
	    		m_icon.gameObject.SetActive(false);
	    	if(m_iconIsEnemy)
	    		m_iconIsEnemy.gameObject.SetActive(false);
			AdvEventData eventData = null;
			// IsImportant is cleared on every call and is not set again in this method.
			IsImportant = false;
				if(m_eventList!=null){
				eventData = GetEventData(progress,serchEnemy, false);
					if(eventData != null){
						if(!eventData.m_isEnemy){
							if(m_icon!=null){
								m_icon.gameObject.SetActive(true);
								m_icon.SetIconType(eventData.m_isImportant,eventData.IsDone);
							}
						}else{
							if(m_iconIsEnemy != null){
								m_iconIsEnemy.gameObject.SetActive(true);
								m_iconIsEnemy.SetIconType(eventData.m_isImportant,eventData.IsDone);
								// The enemy icon must be an AdvIconEnemy, because the explicit
								// cast throws InvalidCastException for any other AdvIcon.
								AdvIconEnemy tmp = (AdvIconEnemy)m_iconIsEnemy;
								tmp.SetEnemyData(eventData.m_enemyData);
								// The NPC's Number is registered with the current mission only for
								// enemy events, and only when the enemy icon exists.
								GameStateManager.Mission.AddEnemyNpc(Number);
							}
						}
					}
				}
			
	    	// Returns true whenever an event was found, even if the icon it needed is null and
	    	// nothing became visible.
	    	return (eventData == null) ? false : true;
	    }

	    public void SetIconPos(Vector3 pos){
	    	if(m_icon!=null){
	    		m_icon.gameObject.transform.position = pos;
	    	}
	    }

	    public void SetEnemyIconPos(Vector3 pos){
	    	if(m_iconIsEnemy!=null){
	    		m_iconIsEnemy.gameObject.transform.position = pos;
	    	}
	    }
	    
	    public void SetIconActive(bool active){
	    	if(m_icon!=null){
	    		m_icon.gameObject.SetActive(active);
	    	}
	    }

	    public void SetEnemyIconActive(bool active){
	    	if(m_iconIsEnemy!=null){
	    		m_iconIsEnemy.gameObject.SetActive(active);
	    	}
	    }

	}
}
