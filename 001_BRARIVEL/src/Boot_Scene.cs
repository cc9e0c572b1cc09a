/*
 * Startup step: with a locally authenticated game service it signs in, and on success disables the
 * title screen's Google button if that screen exists. It then registers remote notifications,
 * turns off multi-touch and loads the title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Boot_Scene : MonoBehaviour
{
    private void Start ()
    {
        if(GameService.IsAuthenticatedLocal)
        {
            GameService.SignIn(success =>
            {
                if(!success)
                {
                    return;
                }
                // Without a title screen instance the sign-in result is dropped.
                if(Title_Screen.SharedInstance == null)
                {
                    return;
                }
                UIButton button = Title_Screen.SharedInstance.GoogleButton;
                if(button != null)
                {
                    button.isEnabled = false;
                }
            });

        }

        RemoteNotification.Register();

        Input.multiTouchEnabled = false;
        SceneManager.LoadScene("title");
    }
}
