using UnityEngine;

/// <summary>
/// Two-finger pinch that either zooms the attached Camera or scales this transform; useCamera takes
/// priority when both flags are set.
/// </summary>
public class PinchZoom : MonoBehaviour
{
    public float perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
    public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.
    public bool useCamera = false;
    public bool useScale = false;
    public float minScale = 1.0f;
    public float maxScale = 1.0f;

    public bool isPinching = false;

    void OnGUI()
    {
    }
    // Update is called once per frame
    void Update()
    {
        // Needs exactly two touches; lifting to one finger or adding a third ends the pinch.
        if (Input.touchCount == 2)
        {
            // マルチタッチ通知
            isPinching = true;

            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            if (useCamera)
            {
                // If the camera is orthographic...
                if (this.GetComponent<Camera>().orthographic)
                {
                    // ... change the orthographic size based on the change in distance between the touches.
                    this.GetComponent<Camera>().orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

                    // Make sure the orthographic size never drops below zero.
                    this.GetComponent<Camera>().orthographicSize = Mathf.Max(this.GetComponent<Camera>().orthographicSize, 0.1f);
                }
                else
                {
                    // Otherwise change the field of view based on the change in distance between the touches.
                    this.GetComponent<Camera>().fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;

                    // Clamp the field of view to make sure it's between 0 and 180.
                    this.GetComponent<Camera>().fieldOfView = Mathf.Clamp(this.GetComponent<Camera>().fieldOfView, 0.1f, 179.9f);
                }
            }
            else if (useScale)
            {
                float scale = this.transform.localScale.x;
                // Scale moves by a fixed 0.1 per frame once the weighted change reaches 1,
                // whatever the actual distance. With speed 0.5, the fingers must close by more
                // than 2 px in one frame to shrink it.
                if (deltaMagnitudeDiff * perspectiveZoomSpeed > 1.0f)
                {
                    scale -= 0.1f;
                }
                else if (deltaMagnitudeDiff * perspectiveZoomSpeed <= -1.0f)
                {
                    scale += 0.1f;
                }
                // With the default minScale and maxScale both at 1, scale stays at 1.
                scale = Mathf.Clamp(scale, minScale, maxScale);
                // X and Y both follow the X scale; Z is kept as it was.
                this.transform.localScale = new Vector3(scale, scale, this.transform.localScale.z);
            }
        }
        else
        {
            // マルチタッチ通知
            isPinching = false;

        }
    }
}
