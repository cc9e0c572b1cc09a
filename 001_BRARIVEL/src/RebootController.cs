/*
 * Once any running scene change has finished, fades out the music, clears the app cache, forces a
 * full garbage collection, then loads the title scene and resets quest state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using BradeRel.Unity;

public class RebootController : MonoBehaviour {
	private IEnumerator Start() {
		CSDebug.Log("[BRARIVELApp] Reboot()");
		
		// Waiting here keeps the reboot from overlapping a SceneChanger transition.
		while (SceneChanger.Instance.IsExec) {
			yield return null;
		}
		
		Sound_Manager.BGM.Stop(0.5f);
		yield return new WaitForSeconds(0.2f);
		
		ClearMemoryCache();
		
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		
		SceneManager.LoadScene("title");
		GameStateManager.IsKairoku = false;
		MissionManager.Reboot();
	}
	
	private void ClearMemoryCache() {
		// 念のためにキャッシュを消しておく(元からキャッシュはないはず)
		BRARIVELApp.Remove();
	}
}
