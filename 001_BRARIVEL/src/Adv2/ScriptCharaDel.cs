/*
 * Removes the displayed Live2D character with a fade of the given length, defaulting to 0.5
 * seconds, then ends once the character's fade stops. Skip or suspend ends at once, and End always
 * hides the toon back and jumps any character animation to its end.
 */
using UnityEngine;

namespace Adv2
{
	//キャラクター削除
	public class ScriptCharaDel : ScriptBase
	{
		public ScriptCharaDel()
		{
		}

		private enum EParam
		{
			eTime,
		}

		public override void Init(string[] data, bool skip)
		{
			if( data.Length == 0 )
			{
				End();
				return;
			}

			float fTime			= GetFloat(data, (int)EParam.eTime, 0.5f);

			Manager.DelLive2DChara( fTime );

			//スキップ
			if( skip || GameStateManager.Mission.IsSuspend)
			{
				End();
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
			if( null != Manager.Chara )
			{
				Manager.Chara.SkipAnim();
			}

			base.Skip ();
		}

		protected override void End ()
		{
			Manager.SetActiveToonBack(false);
			if( null != Manager.Chara )
			{
				Manager.Chara.SkipAnim();
			}
			base.End ();
		}
	}
}
