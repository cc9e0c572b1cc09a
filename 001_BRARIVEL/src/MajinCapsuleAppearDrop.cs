/*
 * Moves the object down from its start position and back. Each frame the offset changes by
 * addPosY, which starts at -0.8 and rises by deltaTime. When the offset passes 0, the object is
 * pinned at its start and this component removes itself.
 */
using UnityEngine;

//---------------------------------------
//  魔神カプセル
//---------------------------------------

public class MajinCapsuleAppearDrop : MonoBehaviour
{
	//---[ 変数 ]-------------------------------
		private float	offsetPosY;
		private Vector3	pos = Vector3.zero;

		private float addPosY = -0.8f;
		private float offsetScale = 3.0f;

	//---[ メソッド ]-------------------------------

	private void Awake()
	{
		pos = transform.localPosition;
	}

    private void Update()
	{
		bool flag = false;
		offsetPosY += addPosY;
		addPosY += Time.deltaTime;
		if (offsetPosY > 0.0f) {
			offsetPosY = 0.0f;
			flag = true;

		}

		// The offset is multiplied by offsetScale, so -0.8 moves the object 2.4 units down.
		transform.localPosition = pos + new Vector3(0.0f, offsetPosY, 0.0f) * offsetScale;

		if (flag) {
			Destroy(this);
		}
        
	}
}
