/*
 * Grows a game object's scale on X and Z only, leaving Y as it is, in one of two ways.
 * SetScaleObject adds m_scaleSpeed on each call. ScaleSetting advances a time value and maps it
 * through SetScale onto a squared size between 0.1 and 10. IsMaxSize turns true once that time
 * value passes 1.
 */
using UnityEngine;

namespace Adv2 {
    /// <summary>
    /// 瀛愬浘鎵圭敤
    /// </summary>
    public class AdvScaleObj : MonoBehaviour
    {
        public float m_scaleSpeed;
        private float m_time;

        //========================================================================//
		public void SetScaleObject() {
			Vector3 scale = gameObject.transform.localScale;
			scale.x += m_scaleSpeed;
			scale.z += m_scaleSpeed;
			gameObject.transform.localScale = scale;
		}

        public void ScaleSetting() {
            // m_scaleSpeed acts here as the seconds needed to reach 1: a value of 2 adds 0.5 per
            // second.
            m_time += Time.deltaTime / m_scaleSpeed;
            SetScale(gameObject, m_time);
        }

        public void SetScale(GameObject obj, float fScale)
        {
            float maxScale = 10.0f;
            float minScale = 0.1f;

            // This blends linearly from 0.1 at fScale 0 to 10 at fScale 1, then squares the
            // result: fScale 0.5 gives 5.05, which squares to 25.5025.
            float scale = (1f - fScale) * minScale + fScale * maxScale;
            scale = scale * scale;
            Vector3 childScale = obj.transform.localScale;
            childScale.x = scale;
            childScale.z = scale;
            obj.transform.localScale = childScale;
        }

        public bool IsMaxSize { get { return m_time > 1f; } }
    }
} // Adv
