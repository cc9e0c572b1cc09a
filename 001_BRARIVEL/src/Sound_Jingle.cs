/*
 * Pauses background music while its object exists and resumes it on destruction, unless the
 * manager is gone or music was restarted meanwhile.
 */
using UnityEngine;

public class Sound_Jingle : MonoBehaviour {

	void Awake(){
		Sound_Manager.BGM.Suspend();
	}

	void OnDestroy(){
		if(!Sound_Manager.IsInstance){
			return;
		}
		if( !Sound_Manager.BGM.IsSuspended ){
			return;
		}
		Sound_Manager.BGM.Resume();
	}
}
