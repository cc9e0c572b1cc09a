/*
 * Lazily creates one object holding an NGUI UIRoot constrained to 1136 by 640 and parents UI
 * objects under it; CreateChild instantiates a prefab, then calls AddChild.
 */
using UnityEngine;

public class UIRootManager : MonoBehaviour 
{
	private static UIRootManager m_instance = null;
	private UIRoot m_currentUIRoot = null;

	public static UIRootManager SharedInstance
	{
		get
		{
			// AddComponent runs Awake at once, and Awake sets m_instance, so the return below gets
			// the new manager.
			if( m_instance == null )
			{
				GameObject gameObject = new GameObject( "UIRootManager" );
				gameObject.AddComponent<UIRootManager>();
			}
			return m_instance;
		}
	}

	public static UIRoot CurrentUIRoot
	{
		get
		{
			return SharedInstance.m_currentUIRoot;
		}
	}
	
	public static GameObject AddChild( GameObject obj )
	{
		// Assigning transform.parent keeps the world pose and so alters local values; restoring
		// the saved ones keeps the local layout under the new root.
		Vector3 orginalPos = obj.transform.localPosition;
		Quaternion orginalRot = obj.transform.localRotation;
		Vector3 originalScale = obj.transform.localScale;

		obj.transform.parent = CurrentUIRoot.transform;
		obj.transform.localPosition = orginalPos;
		obj.transform.localRotation = orginalRot;
		obj.transform.localScale = originalScale;

		return obj;
	}

	public static GameObject CreateChild( GameObject prefab )
	{
		GameObject gameObject = Object.Instantiate(prefab) as GameObject;
		return AddChild(gameObject);
	}

	#region UnityMethods

	void Awake()
	{
		if( m_instance != null )
		{
			Destroy( this.gameObject );
			return;
		}
		m_instance = this;
		
		m_currentUIRoot = this.gameObject.AddComponent<UIRoot>();
		m_currentUIRoot.scalingStyle = UIRoot.Scaling.Constrained;
		m_currentUIRoot.manualWidth = 1136;
		m_currentUIRoot.manualHeight = 640;
	}

	#endregion
}
