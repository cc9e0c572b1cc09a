/*
 * Shakes the current script camera together with the background camera and back texture for a
 * given time and strength. It can optionally hold the script until the shake is over. Each command
 * adds a new AdvShakeCamera component to the background manager's object.
 */
namespace Adv2
{
    /// <summary>
    /// カメラ揺れ
    /// </summary>
    public class ScriptShakeCamera : ScriptBase
    {
        private AdvShakeCamera m_shake;

        private enum EParam : int
        {
            eTime,
            eValue, // 揺れの大きさ
            eWait,  // 終了を待つか？
        }

        public ScriptShakeCamera()
        {
        }

        //------------------------------------------------------------------------------------
        public override void Init( string[] data, bool skip)
        {
            if (GameStateManager.Mission.IsSuspend)
            {
                End();
                return;
            }

            float time = GetFloat(data, (int)EParam.eTime, 0.0f);
            float value = GetFloat(data, (int)EParam.eValue, 0.0f);
            // A wait of zero or less ends the command at once while the shake keeps running; a
            // positive value keeps it active until Update sees the shake stop.
            int wait = GetInt(data, (int)EParam.eWait, 0);

            UnityEngine.Camera camera = Manager.GetCurCamera();
            if (camera == null)
            {
                End();
                return;
            }

            UnityEngine.Camera backCamera = Manager.m_bgMng.BGCamera;
            if (backCamera == null)
            {
                End();
                return;
            }

            // A missing camera above ends the command before any shake component is added.
            m_shake = Manager.m_bgMng.gameObject.AddComponent<AdvShakeCamera>();
            m_shake.Play(value, time, camera, backCamera, Manager.m_UIMng.m_backTexture.gameObject);

            if (wait <= 0)
            {
                End();
            }
           
        }

        protected override void Update()
        {
            // The command also ends if the shake component has been destroyed.
            if (m_shake == null || m_shake.IsShake == false)
            {
                End();
            }
        }
    }
}
