/*
 * Repeats an action while an NGUI button is held. OnPress records the press and schedules the
 * first repeat one interval later. Update then fires the action each time that real-time deadline
 * passes, and releasing the button resets the interval.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIButton))]
public class LongPressHandler : MonoBehaviour
{
    [SerializeField]
    private bool callActionFirstPress = false ;
    [SerializeField]
    private float intervalAction = MAX_SPEED;
    private float nextTime;

    [SerializeField]
    private bool fastCall = true;
    private Action actionLongPress;

    public static float DIFF_SPEED = 0.02f;
    public static float MAX_SPEED = 0.2f;
    public static float MIN_SPEED = 0.01f;

	public bool pressed
	{
		get;
		private set;
	}


    void Update()
    {
        // Unscaled real time keeps repeats going when Time.timeScale is zero, and the action runs
        // at most once per frame. With fastCall, calls land 0.2 s, 0.4 s, 0.58 s and 0.74 s after
        // the press, with gaps never below 0.01 s.
        if (pressed && nextTime < Time.realtimeSinceStartup)
        {
            nextTime = Time.realtimeSinceStartup + intervalAction;
            if (actionLongPress != null)
                actionLongPress();

            if (fastCall)
            {
                intervalAction -= DIFF_SPEED;
                intervalAction = Mathf.Clamp(intervalAction, MIN_SPEED, MAX_SPEED);
            }
        }
    }

    void OnPress(bool pressed)
    {
        this.pressed = pressed;
        nextTime = Time.realtimeSinceStartup + intervalAction;
        if (pressed && callActionFirstPress && actionLongPress != null)
            actionLongPress();

        if (!this.pressed)
            intervalAction = MAX_SPEED;
    }

    public void SetActionLongPress(Action action)
    {
        actionLongPress = action;
    }

    public void SetFastCallFlag(bool flag)
    {
        fastCall = flag;
    }
}
