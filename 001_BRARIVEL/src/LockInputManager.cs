using UnityEngine;

/// <summary>
/// Screen-wide input lock. An unlock block (a popup shown over a locked screen) takes input again
/// until it ends; blocks nest.
/// </summary>
public class LockInputManager : MonoBehaviour
{
	private static LockInputManager m_instance = null;
	private int m_unlockBlockCount = 0;

	/// <summary>
	/// Made on first use and kept across scene loads.
	/// </summary>
	public static LockInputManager SharedInstance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject go = new GameObject("LockInputManager");
				DontDestroyOnLoad(go);
				go.AddComponent<LockInputManager>();
			}
			return m_instance;
		}
	}

	public bool IsLock { get; set; }

	public bool IsInUnlockBlock
	{
		get { return m_unlockBlockCount > 0; }
	}

	void Awake()
	{
		m_instance = this;
	}

	public void UnlockBlockBegin()
	{
		m_unlockBlockCount++;
	}

	/// <summary>
	/// An end without a matching begin is ignored.
	/// </summary>
	public void UnlockBlockEnd()
	{
		if (m_unlockBlockCount > 0)
		{
			m_unlockBlockCount--;
		}
	}

	public void ForceUnlockInput()
	{
		IsLock = false;
		m_unlockBlockCount = 0;
	}
}
