/*
 * Shows a demon model through the MajinModelCtrl on PartsCtrl. The DemonData path loads parts in a
 * coroutine, waits for the load callback, then plays the wait motion for one frame and stops it.
 * The Majin path plays the parts directly, and SetCameraRect and AnimePlay adjust the view
 * afterwards.
 */
using UnityEngine;
using System.Collections;
using BRARIVEL;

public class MajinDetails_ModelView : UIBase
{
    public void Init(DemonData demon)
    {
        StartCoroutine(ModelLoad(demon));
    }

    IEnumerator ModelLoad(DemonData demon, string layer = "BOOKCAPTURE")
    {
        // Cleared by the completion callback of PlayMajinParts; the loop below polls it once per
        // frame.
        bool bWait = true;
        this.GetScript<MajinModelCtrl>("PartsCtrl")
            .PlayMajinParts(demon
                , layer, false, false, () =>
                {
                    bWait = false;
                }
            );

        while (bWait)
        {
            yield return null;
        }

        // The wait motion plays for a single frame before it is stopped, so that motion is applied
        // once and then halted.
        GetScript<MajinModelCtrl>("PartsCtrl").PlayAnim(EMajinMotionType.eWait, 0.0f, false);
        yield return null;
        GetScript<MajinModelCtrl>("PartsCtrl").StopAnim();
    }
    
    public void Init(Majin majin)
    {
        GetScript<MajinModelCtrl>("PartsCtrl").PlayMajinParts(majin, "BOOKCAPTURE");
    }

    public void SetCameraRect(Rect rect)
    {
        GetScript<Camera>("BookCamera").rect = rect;
    }

    public void AnimePlay(EMajinMotionType type)
    {
        GetScript<MajinModelCtrl>("PartsCtrl").PlayAnim(type, 0.0f, false);
    }
}
