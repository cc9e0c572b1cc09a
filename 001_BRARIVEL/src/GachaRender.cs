/*
 * Loads a prefab from the Majin resources folder, parents it under this object at z -200, and
 * tweens it to the origin over 0.2 seconds.
 */
using UnityEngine;

public class GachaRender : MonoBehaviour
{
	// モデルのロード
	public void ModelLoad(string file)
	{
		GameObject obj = Instantiate( Resources.Load("Majin/" + file) ) as GameObject;
		obj.transform.parent = this.transform;
		obj.transform.localPosition = new Vector3( 0.0f, 0.0f, -200.0f );
		TweenPosition.Begin( obj, 0.2f, new Vector3(0.0f, 0.0f, 0.0f) );
	}

}
