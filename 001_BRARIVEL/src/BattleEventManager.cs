/*
 * Creates the battle event script by reflection and forwards hooks to it. LoadEventData must run
 * first: it resolves a fixed type name that needs a public parameterless constructor, and both
 * Exec methods call into the result.
 */
using System;

public class BattleEventManager
{
		public enum eBattleEventKind{
				eBattleEvent_PreBattle = 0,
				eBattleEvent_EnemyDirectAttack,
		}

		private BattleEventData m_eventData;

		public void LoadEventData()
		{
				Type eventType = Type.GetType("Stage00_Battle00");
				m_eventData = eventType.GetConstructor(Type.EmptyTypes).Invoke(null) as BattleEventData;
		}

		public BattleEventData GetEventData()
		{
				return m_eventData;
		}
		
		public bool ExecPreBattleEvent()
		{
				return m_eventData.PreBattleEvent();
		}
		public bool ExecEnemyDirectAttackEvent(BattleMajin majin)
		{
				return m_eventData.EnemyDirectAttackEvent(majin);
		}

};
