/*
 * Shows a Live2D character with an emotion, fading out any previous one and fading in the new one,
 * then ends once the character's fade stops; suspend ends without showing anything.
 */
using UnityEngine;

namespace Adv2
{
	//キャラクター表示
	public class ScriptCharaDisp : ScriptBase
	{
		public ScriptCharaDisp()
		{
		}

		private enum EParam
		{
			eCHARAID,
			eEMOTION,
			eOUTTIME,
			eINTIME,
		}

		public override void Init(string[] data, bool skip)
		{
			if( GameStateManager.Mission.IsSuspend )
			{
				End();
				return;
			}
			int iCharaID			= GetInt(data, (int)EParam.eCHARAID, -1);
			Sys.EEmotion drawKey	= (Sys.EEmotion)GetInt(data, (int)EParam.eEMOTION, 0);
			float outTime			= GetFloat(data, (int)EParam.eOUTTIME, 0.5f);
			float inTime			= GetFloat(data, (int)EParam.eINTIME, 0.5f);
			// The in time is passed before the out time, the reverse of the script's parameter
			// order.
			Manager.SetLive2DChara(iCharaID, drawKey, inTime, outTime, false);
		
			//立ち絵用
			if( iCharaID >= 0 )
			{
				Manager.SetActiveCharaRoot(false);
				Manager.SetActiveTalkIcon(false);
			}
		}

		protected override void Update ()
		{
			if( null == Manager.Chara || (!Manager.Chara.IsFadeExec()) )
			{
				End();
			}
		}
		
		public override void Skip ()
		{
			Manager.Chara.SkipAnim();
		}
	}
}
