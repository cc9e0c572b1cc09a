/*
 * Pushes a serialized sorting layer name and order onto the object's Renderers, both in Awake and
 * whenever the inspector changes them, in play mode and in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class SortingLayer : MonoBehaviour {

    void Awake() {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }

    void OnValidate() {
        LayerName = layerName;
        OrderInLayer = orderInLayer;
    }


    [SerializeField]
    private int orderInLayer;
    private Renderer _renderer;
	
    [SortingLayerAttribute]
	[SerializeField]
	private string layerName = "Default";
	public string LayerName {
		get {
			return layerName;
		}
		set {
			layerName = value;
			// Writes to every Renderer returned by GetComponents, not just the first.
			foreach( Renderer rend in GetComponents<Renderer>() ) {
				rend.sortingLayerName = layerName;
			}
		}
	}
	public int OrderInLayer {
		get{
			return orderInLayer;
		}
		set {
			orderInLayer = value;
				foreach( Renderer rend in GetComponents<Renderer>() ) {
					rend.sortingOrder = orderInLayer;
				}
		}
	}
}

class SortingLayerAttribute : PropertyAttribute {
}
