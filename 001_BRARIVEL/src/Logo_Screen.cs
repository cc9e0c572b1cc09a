/*
 * Registers for remote notifications on start and moves to the title scene once more than a second
 * has passed.
 */
using UnityEngine;

public class Logo_Screen : UIBase
{
    private float time;
    void Start()
    {
        RemoteNotification.Register();
    }
    void Update()
    {
        time += Time.deltaTime;
        if (time > 1)
            Scenes.Change(ESceneID.eTITLE);
    }
}
