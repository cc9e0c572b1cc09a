/*
 * Keeps one persistent loading overlay that shows while any caller still wants it. Each true
 * assignment to IsDisp adds one to a counter and each false subtracts one, so nested loads keep it
 * up until the last one ends. Update toggles the root only after a change.
 */
using UnityEngine;

public class LoadingManager : UIBase
{
	public GameObject RootObject;
	public static LoadingManager SharedInstance;

	/// <summary>
	/// Dereferences SharedInstance, so Awake must have run first.
	/// </summary>
	public static bool IsDisp { 
		set { SharedInstance.IsDispEX = value; }
		get { return SharedInstance.IsDispEX;  }
	}

	bool IsDispEX { 
		set
		{
			if (value)
			{
				m_count += 1;
			}
			else
			{
				m_count -= 1;
			}
			bUpdate = true;
		}
		get 
		{
			return m_count > 0;
		}
	}

	bool bUpdate                = false;
	int m_count                 = 0;

	void Awake()
	{
		if ( SharedInstance != null )
		{
			// A second copy destroys itself, so the first stays the shared instance across scene
			// loads.
			Destroy( gameObject );
			return;
		}
		SharedInstance = this;
		DontDestroyOnLoad( gameObject );
		RootObject.SetActive( false );
	}

	void Update()
	{
		if (bUpdate == false)
		{
			return;
		}
		bUpdate = false;
		RootObject.SetActive( IsDisp );
	}
};
