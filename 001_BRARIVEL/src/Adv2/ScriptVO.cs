/*
 * Plays a character voice and marks it as pending for the next talk line's backlog entry; when the
 * IDs are not both positive, it stops voice playback instead.
 */
namespace Adv2
{
    /// <summary>
    /// 一括管理化対応 20150709
    /// </summary>
    public class ScriptVO : ScriptBase
    {
        /// <summary>
        /// Used as parameter positions: character ID at 0, voice ID at 1, log flag at 2.
        /// </summary>
        protected enum EState
        {
            eCharaID,
            eVOID,
            eSetLog,
        }

        public ScriptVO()
        {
        }

        //--------------------------------------------------------------------------------------
        public override void Init(string[] data, bool skip)
        {

            int charaId = GetInt(data, (int)EState.eCharaID, -1);
            int voId = GetInt(data, (int)EState.eVOID, -1);
            EOnOff setLogOnOff = (EOnOff)GetInt(data, (int)EState.eSetLog, (int)EOnOff.eOn);

            if (0 < charaId && 0 < voId)
            {

                // When skipping, a valid pair neither plays nor changes the pending voice; while
                // the mission is suspended the voice is not played, but the pending entry is still
                // set.
                if (!skip)
                {
                    if (!GameStateManager.Mission.IsSuspend)
                    {
                        Sound_Manager.VO.PlayCharaVO(charaId, voId, false);
                    }

                    if (setLogOnOff != EOnOff.eOff)
                    {
                        ParamVoScript param = new ParamVoScript();
                        param.charaID = charaId;
                        param.voID = voId;
                        // ScriptTalkBase.WriteLog uses this and resets it to null.
                        Manager.PreVoScript = param;
                    }
                    else
                    {
                        Manager.PreVoScript = null;
                    }
                }
            }
            else
            {
                Sound_Manager.VO.Stop();
            }

            End();
        }
    }

    /// <summary>
    /// Character and voice ID pair kept on the manager between this command and the next logged
    /// line.
    /// </summary>
    public class ParamVoScript
    {
        public int charaID;
        public int voID;

        public ParamVoScript()
        {
        }
    }
}
