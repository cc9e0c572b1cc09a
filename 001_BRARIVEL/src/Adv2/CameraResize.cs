/*
 * Keeps a camera's framing tied to a 1136 by 640 base aspect. It records the camera's starting
 * orthographic size and field of view, then each frame divides both by the ratio of the screen
 * aspect to the base aspect. AdvUIManager also reads the static base height to bound icons.
 */
using UnityEngine;

namespace Adv2 {
    /// <summary>
    /// 뫡罚覲摫孯荌亦腔憩俙
    /// </summary>
    public class CameraResize : MonoBehaviour
    {
        public static float cBaseCameraWidth = 1136f;
        public static float cBaseCameraHeight = 640f;

        private Camera camera;
		private float m_orthographicSize = 14f;
		private float m_fieldOfView = 20f;

		void Start () {
			camera = gameObject.GetComponent<Camera>();
			if(camera != null){
				m_orthographicSize = camera.orthographicSize;
				m_fieldOfView = camera.fieldOfView;
			}
		}
		
		void Update(){
			if(camera != null){
				float baseAspect = cBaseCameraWidth / cBaseCameraHeight;
				float myAspect = (float)Screen.width / (float)Screen.height;
				// At 2048 by 1536 (aspect 1.333) against the base 1.775, the ratio is about 0.751,
				// so a size of 14 becomes about 18.6.
				float resizeRate = myAspect / baseAspect;

                camera.orthographicSize = m_orthographicSize / resizeRate;
				camera.fieldOfView = m_fieldOfView/resizeRate;
			}
		}
    }
} // Adv
