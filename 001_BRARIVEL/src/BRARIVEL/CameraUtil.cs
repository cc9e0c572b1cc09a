/*
 * Decides whether a GameObject is in view of any NGUI camera. It tests each camera in
 * UICamera.list in turn and returns true on the first match.
 */
using UnityEngine;

namespace BRARIVEL
{
	public static class CameraUtil
	{
		/// <summary>
		/// カメラに映ったか
		/// </summary>
		public static bool IsFrameIn(GameObject obj) {
			int layer = 1 << obj.layer;
			for (int i = 0; i < UICamera.list.size; ++i) {
	            Camera cam = UICamera.list.buffer[i].cachedCamera;
	            if (cam == null) {
	                continue;
	            }   // if

	            // Cameras whose culling mask lacks the object's layer bit are skipped; layer 3
	            // gives bit value 8.
	            if ((cam.cullingMask & layer) == 0) {
	                continue;
	            }   // if

				Vector3 v = cam.WorldToViewportPoint(obj.transform.position);

	            // A 0.2 margin past each edge still counts, so viewport x = 1.1 is in frame but
	            // 1.3 is not.
	            if (v.x < -0.2f) { continue; }    // if
	            if (v.x > 1.2f) { continue; }    // if
	            if (v.y < -0.2f) { continue; }    // if
	            if (v.y > 1.2f) { continue; }    // if
				return true;
	        }
	        return false;
		}
	}
}
