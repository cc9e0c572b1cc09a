/// <summary>
/// Base class for scripted battle events. Each virtual hook returns false here, so a subclass
/// overrides only the hooks it needs. The two protected integers start at zero for subclasses to
/// use.
/// </summary>
public class BattleEventData
{
		protected int   m_battleSetUpNum = 0;
		
		protected int   m_playRow = 0;
		
		public virtual bool PreStartEvent()
		{
				return false;
		}

		public virtual bool EndStartEvent()
		{
				return false;
		}
   
		public virtual bool PreTurnEvent()
		{
				return false;
		}

	    public virtual bool EndTurnEvent()
		{
				return false;
		}
                
		public virtual bool PreSummonEvent()
		{
				return false;
		}
        
		public virtual bool EndSummonEvent()
		{
				return false;
		}

		public virtual bool PreBattleEvent()
		{
				return false;
		}

		public virtual bool EndBattleEvent()
		{
				return false;
		}

		// カードが伏せられているときの敵プレイヤーへのダイレクトアタック
		public virtual bool EnemyDirectAttackEvent(BattleMajin majin)
		{
				return false;
		}

};
