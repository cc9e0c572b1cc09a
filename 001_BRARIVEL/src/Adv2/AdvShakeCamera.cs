/*
 * Shakes the view for a set time by jittering a perspective camera's field of view, a background
 * camera's orthographic size and a backdrop object's scale. When the time runs out it restores the
 * values captured in Play and removes itself. Play must run first, because Update only drives Exec
 * while IsShake is true.
 */
using UnityEngine;

namespace Adv2 {
    /// <summary>
    /// 鍔囨紨鐢ㄧ敾闈㈠舰
    /// </summary>
    public class AdvShakeCamera : MonoBehaviour
    {
        public bool IsShake { get; set; }

        //========================================================================//
        private float m_srcFOV;
        private float m_srcBgOrthSize;
        private Vector3 m_srcBackTexSize;

        private readonly float cRandMax = 1f;
        private float m_width;
        private float m_procTime;
        private float m_curTime;
        private Camera m_objCamera;
        private Camera m_bgCamera;
        private GameObject m_backTex;

        //========================================================================//
        private void Update() {
            if (IsShake) {
                Exec();
            }
        }

        /// <summary>
        /// The original values are captured before anything changes, so that Exec can restore them
        /// exactly. A time under 0.001 seconds removes the component at once, with no shake.
        /// </summary>
        public void Play(float width, float time, Camera objCamera, Camera bgCamera, GameObject backTex){
            m_width = width;
            m_procTime = time;
            m_objCamera = objCamera;
            m_bgCamera = bgCamera;
            m_backTex = backTex;
            m_srcFOV = m_objCamera.fieldOfView;
            m_srcBgOrthSize = m_bgCamera.orthographicSize;
            m_srcBackTexSize = m_backTex.transform.localScale;

            if(m_procTime < 0.001f){
                Destroy(this);
            } else {
                IsShake = true;
            }
        }

        private void Exec() {
            m_curTime += Time.deltaTime;
            // Only whether this rate has reached 1 is used.
            float rate = Mathf.Clamp(m_curTime / m_procTime, 0f, 1f);

            if(rate >= 1f) {
                m_objCamera.fieldOfView = m_srcFOV;
                m_bgCamera.orthographicSize = m_srcBgOrthSize;
                m_backTex.transform.localScale = m_srcBackTexSize;
                IsShake = false;
                Destroy(this);
            } else {
                // Each frame draws a fresh offset between 0 and width, always applied to the
                // original values, so the jitter never builds up. For example, width 2 and a roll
                // of 0.5 give 1: a field of view of 60 becomes 59, and the backdrop grows by 0.1
                // in X and Y.
                float value = Random.Range(0f, cRandMax);
                value *= m_width;
                m_objCamera.fieldOfView = m_srcFOV - value;
                m_bgCamera.orthographicSize = m_srcBgOrthSize - value;
                value /= 10f;
                m_backTex.transform.localScale = m_srcBackTexSize + new Vector3(value, value, 0f);
            }
        }
    }
} // Adv
