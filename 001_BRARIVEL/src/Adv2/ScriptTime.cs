/*
 * Sets the mission's in-game time from five parameters, year, month, day, hour and minute, each
 * defaulting to 0, updates the time display and ends at once.
 */
namespace Adv2
{
    /// <summary>
    /// 時刻を指定
    /// </summary>
    public class ScriptTime : ScriptBase
    {
        private enum EParam : int
        {
            eYear,
            eMonth,
            eDay,
            eHour,
            eMinute,
        }

        public ScriptTime()
        {
        }

        //--------------------------------------------------------------------------------------
        public override void Init(string[] data, bool skip)
        {
            MissionInfo.STime time = new MissionInfo.STime();

            time.year = GetInt(data, (int)EParam.eYear, 0);
            time.month = GetInt(data, (int)EParam.eMonth, 0);
            time.day = GetInt(data, (int)EParam.eDay, 0);
            time.hour = GetInt(data, (int)EParam.eHour, 0);
            time.minute = GetInt(data, (int)EParam.eMinute, 0);

            // The mission state and the UI get the same value, so the shown time matches the
            // stored one.
            GameStateManager.Mission.CurTime = time;
            Manager.m_UIMng.SetTime(time);
            End();
        }
    }
}
