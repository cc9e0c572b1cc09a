/*
 * Two components set render queue 3000 plus an offset on materials, placing objects within Unity's
 * transparent range. Each uses a dirty flag, set in Start and OnValidate and cleared by Update, so
 * it recomputes once rather than every frame. The first may recurse into all children; the second
 * sets every material on its own MeshRenderer.
 */
using UnityEngine;

[AddComponentMenu("NGUI/CS/RenderFrontThanNGUI")]
public class RenderFrontThanNGUI : MonoBehaviour {
	[SerializeField] public int rQueue = 0;
	[SerializeField] public bool isChild = false;

	private bool m_bUpdate;

	void OnValidate() {
		m_bUpdate = true;
	}

	void Start() {
		m_bUpdate = true;
	}

	void Update() {
		if( !m_bUpdate ) {
			return;
		}
		m_bUpdate = false;
		UpdateRenderQueue( transform );
	}

	private void UpdateRenderQueue( Transform _transform ) {
		if( _transform.gameObject.GetComponent<Renderer>() != null ) {
			// Example: rQueue 5 gives queue 3005. A negative rQueue goes below 3000.
			_transform.gameObject.GetComponent<Renderer>().material.renderQueue = 3000 + rQueue;
		}
		// Without isChild, only this object's own renderer is changed.
		if( !isChild ) {
			return;
		}
		for( int i=0; i<_transform.childCount; i++ ) {
			UpdateRenderQueue( _transform.GetChild(i) );
		}
	}
}

[AddComponentMenu("NGUI/CS/RenderFrontThanNGUI")]
public class RenderMeshFrontThanNGUI : MonoBehaviour {
	[SerializeField] public int rQueue = 0;

	private bool m_bUpdate;

	MeshRenderer m_meshRenderer = null;

	void OnValidate() {
		m_bUpdate = true;
	}

	void Start() {
		m_bUpdate = true;
		// Cached once, so a MeshRenderer added after Start is not picked up.
		m_meshRenderer = gameObject.GetComponent<MeshRenderer>();
	}

	void Update() {
		if( !m_bUpdate ) {
			return;
		}
		m_bUpdate = false;
		UpdateRenderQueue(m_meshRenderer);
	}

	private void UpdateRenderQueue( MeshRenderer _meshRenderer ) {
		if( _meshRenderer != null ) {
			foreach( Material material in _meshRenderer.materials ) {
				material.renderQueue = 3000 + rQueue;
			}
		}
	}
}
