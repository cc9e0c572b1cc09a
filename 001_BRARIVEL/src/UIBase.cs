using UnityEngine;
using System.Collections;
using BradeRel.Unity;

/// <summary>
/// Base of screens, views, list items and popups: finds child components by name and builds
/// child objects from the prefabs listed in Objects.
/// </summary>
public class UIBase : MonoBehaviour
{
	public enum AnimeType
	{
		NONE = 0,
		SCALE = 1,
	}

	const float cScaleTime = 0.2f;

	public UnityEngine.Object[] Objects = new UnityEngine.Object[0];

	public GameObject CurrentView { get; private set; }

	public bool IsDestroyed { get; private set; }

	protected virtual void OnDestroy()
	{
		IsDestroyed = true;
	}

	/// <summary>
	/// The name is this object's own name, a child name at any depth, or a path such as
	/// "Set/label_01" below any child. Inactive objects count too.
	/// </summary>
	public T GetScript<T>(string name) where T : Component
	{
		Transform t = Find(transform, name);
		return (t != null) ? t.GetComponent<T>() : null;
	}

	static Transform Find(Transform parent, string name)
	{
		if (parent.name == name)
		{
			return parent;
		}
		Transform t = parent.Find(name);
		if (t != null)
		{
			return t;
		}
		foreach (Transform child in parent)
		{
			t = Find(child, name);
			if (t != null)
			{
				return t;
			}
		}
		return null;
	}

	public UnityEngine.Object GetPrefab(string name)
	{
		foreach (var value in Objects)
		{
			if (value != null && value.name == name)
			{
				return value;
			}
		}
		UnityEngine.Debug.LogError("[UIBase] prefab not found: " + name);
		return null;
	}

	public GameObject InstantiatePrefab(GameObject parent, string name)
	{
		return InstantiatePrefab(parent, GetPrefab(name) as GameObject);
	}

	public static GameObject InstantiatePrefab(GameObject parent, GameObject prefab)
	{
		return SceneBase.InstantiatePrefab(parent, prefab);
	}

	public GameObject AddChild(GameObject child)
	{
		return AddChild(gameObject, child);
	}

	public GameObject AddChild(GameObject parent, GameObject child)
	{
		return parent.AddChild(child);
	}

	public static void ClearChildren(GameObject parent)
	{
		foreach (Transform child in parent.transform)
		{
			Destroy(child.gameObject);
		}
		parent.transform.DetachChildren();
	}

	/// <summary>
	/// Removes every T below this object; they leave the hierarchy at once, so new items can be
	/// laid out in the same frame.
	/// </summary>
	public void RemoveItems<T>() where T : Component
	{
		foreach (T item in GetComponentsInChildren<T>(true))
		{
			item.transform.parent = null;
			Destroy(item.gameObject);
		}
	}

	public GameObject UpdateView(string name, AnimeType anime = AnimeType.NONE)
	{
		return UpdateView(gameObject, name, anime);
	}

	/// <summary>
	/// Replaces the current view with a new one built from the named prefab under root.
	/// </summary>
	public GameObject UpdateView(GameObject root, string name, AnimeType anime)
	{
		if (CurrentView != null)
		{
			Destroy(CurrentView);
		}
		CurrentView = InstantiatePrefab(root, name);
		if (anime == AnimeType.SCALE && CurrentView != null)
		{
			StartCoroutine(ScaleIn(CurrentView.transform));
		}
		return CurrentView;
	}

	IEnumerator ScaleIn(Transform view)
	{
		Vector3 scale = view.localScale;
		for (float time = 0f; time < cScaleTime; time += Time.deltaTime)
		{
			if (view == null)
			{
				yield break;
			}
			view.localScale = scale * (time / cScaleTime);
			yield return null;
		}
		if (view != null)
		{
			view.localScale = scale;
		}
	}
}
