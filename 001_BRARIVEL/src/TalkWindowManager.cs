/*
 * Keeps one persistent talk window and routes static calls to it. Awake registers the first
 * instance as SharedInstance and keeps it across scene loads, and every static entry point does
 * nothing while no instance exists. UpdateMessage creates the window on demand. The call flag set
 * by the latest message decides which sound effects go with creation and removal. Create replaces
 * any existing window, so m_talkWindow holds at most one.
 */
using UnityEngine;

public class TalkWindowManager : MonoBehaviour
{
	public GameObject TalkWindowPrefab;
	
	public static TalkWindowManager SharedInstance;
	
	/// <summary>
	/// Set by each _UpdateMessage from whether the type is eCall; _Remove reads it to decide
	/// whether to request eCALL_OFF.
	/// </summary>
	private bool bCall;
	private TalkWindow m_talkWindow;
	
	private void Awake()
	{
		// A second instance destroys itself; the existing shared one stays registered and alive.
		if (SharedInstance != null)
		{
			Destroy(gameObject);
			return;
		}
		SharedInstance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static bool IsMessageWait
	{
		get
		{
			if (SharedInstance == null) return false;
			if (SharedInstance.m_talkWindow == null) return false;
			return SharedInstance.m_talkWindow.IsMessageWait;
		}
		set
		{
			if (SharedInstance == null) return;
			if (SharedInstance.m_talkWindow == null) return;
			SharedInstance.m_talkWindow.IsMessageWait = value;
		}
	}
	
	public static bool IsTalkWindow { get { return (SharedInstance != null) && (SharedInstance.m_talkWindow != null); } }
	
	public static void Create(GameObject parent = null)
	{
		if (SharedInstance == null) return;
		SharedInstance._Create(parent);
	}
	public static void Remove()
	{
		if (SharedInstance == null) return;
		SharedInstance._Remove();
	}
	public static void UpdateMessage(string name, string text, Adv2.ETextWindowType type = Adv2.ETextWindowType.eTalk)
	{
		if (SharedInstance == null) return;
		SharedInstance._UpdateMessage(name, text, type);
	}
	public static void ChangeLayer(int layer)
	{
		if (SharedInstance == null) return;
		if (SharedInstance.m_talkWindow == null) return;
		
		// The true argument includes inactive children, so hidden parts of the window also move to
		// the new layer.
		Transform[] transforms = SharedInstance.m_talkWindow.gameObject.GetComponentsInChildren<Transform>(true);
		foreach (Transform t in transforms)
		{
			t.gameObject.layer = layer;
		}
	}

	private void _Create(GameObject parent = null)
	{
		if (m_talkWindow != null)
		{
			_Remove();
		}
		
		GameObject obj = Object.Instantiate(TalkWindowPrefab) as GameObject;
		// The prefab's local transform is captured before reparenting and restored after, because
		// assigning parent keeps the world position and would otherwise change these values.
		Vector3 pos = obj.transform.localPosition;
		Quaternion rot = obj.transform.localRotation;
		Vector3 sca = obj.transform.localScale;
		obj.transform.parent = parent != null ? parent.transform : transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = rot;
		obj.transform.localScale = sca;
		
		m_talkWindow = obj.GetComponent<TalkWindow>();
		m_talkWindow.UpdateMessage(string.Empty, string.Empty);
	}
	
	private void _Remove()
	{
		if (m_talkWindow == null) return;
		
		Destroy(m_talkWindow.gameObject);
		m_talkWindow = null;
		
		if (bCall)
		{
			Sound_Manager.SE.PlaySE(ESEKind.eCALL_OFF);
		}
	}
	
	private void _UpdateMessage(string name, string text, Adv2.ETextWindowType type = Adv2.ETextWindowType.eTalk)
	{
		// Set before creation so that the noise below and a later removal both use this message's
		// type.
		bCall = (type == Adv2.ETextWindowType.eCall);
		
		if (m_talkWindow == null)
		{
			// Goes through the static Create, which reaches _Create on this shared instance.
			Create(null);
			if (bCall)
			{
				Sound_Manager.SE.PlaySE(ESEKind.eCALL_NOISE);
			}
		}
		m_talkWindow.UpdateMessage(name, text, type);
	}
}
