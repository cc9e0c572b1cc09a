/*
 * On Start, waits five seconds and then loads the scene held in SceneChanger.Instance.PrevScene;
 * the flag keeps ChangeScene from running twice.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class DummyBattle : MonoBehaviour
{
	private bool m_isChangeScene = false;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(ChangeScene());
	}
	
	IEnumerator ChangeScene()
	{
		if (m_isChangeScene == true) { yield break; }
		m_isChangeScene = true;
		
		yield return new WaitForSeconds(5.0f);
		SceneManager.LoadScene(SceneChanger.Instance.PrevScene);
	}
}
