/*
 * Hosts the PvP lobby screen. On Start it connects the PhotonLobby component on the same
 * GameObject, wires the back and home buttons, and shows the top view. Each view switch also sets
 * the back action: back from the create or join view returns to the top view, and back from the
 * top view goes home. Joining a room pauses Photon's message queue and changes to the co-op lobby
 * scene.
 */
using UnityEngine;

public class Screen_PvPLobby : UIBase {
    /// <summary>
    /// Set by the first screen to wake. Later duplicates destroy their GameObject.
    /// </summary>
    static public Screen_PvPLobby SharedInstance;
    /// <summary>
    /// Returns null before any screen has woken, and null from a screen whose Start has not yet
    /// run.
    /// </summary>
    static public PhotonLobby PhotonLobby{ get{
            if (SharedInstance == null)
                return null;
            return SharedInstance.m_photonLobby;
        } } 

    PhotonLobby m_photonLobby;

    System.Action m_didTapBack;

    void Awake(){
        if (SharedInstance != null) {
            GameObject.Destroy (this.gameObject);
            return;
        }

        SharedInstance = this;
    }

	// Use this for initialization
	void Start () {
        m_photonLobby = this.gameObject.GetComponent<PhotonLobby>();
        m_photonLobby.StartConnectServer();
        // Random.Range with int arguments excludes the upper bound, so names run from Player1 to
        // Player9998.
        m_photonLobby.PlayerName = "Player" + Random.Range(1, 9999);
        m_photonLobby.AddOnJointRoomCallback(OnJointedCallback);

        EventDelegate.Add (GetScript<UIButton>("Btn_back_coop").onClick, new EventDelegate.Callback(DidTapBack));
        EventDelegate.Add (GetScript<UIButton>("btn_retreat").onClick, new EventDelegate.Callback(DidTapGoToHome));

        UpdateView_PvPLobbyTop ();
    }

    /// <summary>
    /// Runs whatever the most recent BackButtonEvent call stored.
    /// </summary>
    void DidTapBack(){
        if (m_didTapBack != null)
            m_didTapBack ();
    }

    void DidTapGoToHome(){
        Scenes.Change(ESceneID.eHOME);
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
    }

	public void UpdateView_PvPLobbyTop(){
		UpdateView ("View_PvPLobbyTop", AnimeType.SCALE);
		CurrentView.GetComponent<View_PvPLobbyTop> ().Init ();

        BackButtonEvent(()=>{
            DidTapGoToHome();
        });
	}

	public void UpdateView_PvPLobbyCreateRoom(){
		UpdateView ("View_PvPLobbyCreateRoom", AnimeType.SCALE);
		CurrentView.GetComponent<View_PvPLobbyCreateRoom> ().Init ();

		BackButtonEvent (()=>{
            UpdateView_PvPLobbyTop();
		});
	}

	public void UpdateView_PvPLobbyJoinRoom(){
		UpdateView ("View_PvPLobbyJoinRoom", AnimeType.SCALE);
		CurrentView.GetComponent<View_PvPLobbyJoinRoom> ().Init ();

		BackButtonEvent (()=>{
            UpdateView_PvPLobbyTop();
		});
	}

	void BackButtonEvent(System.Action didTapBack){
		m_didTapBack = didTapBack;
	}

    void OnJointedCallback()
    {
        // Holds incoming Photon messages in the queue during the scene change instead of
        // dispatching them.
        PhotonNetwork.isMessageQueueRunning = false;
        Scenes.Change(ESceneID.eCOOP_LOBBY);
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
    }
}
