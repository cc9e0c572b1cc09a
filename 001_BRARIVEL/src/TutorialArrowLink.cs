using UnityEngine;

/// <summary>
/// チュートリアル矢印リンククラス.
/// </summary>
public class TutorialArrowLink : UIBase
{
	public Transform LinkTransform;

	/// <summary>
	/// リンクセット.
	/// </summary>
	/// <param name="link">Link.</param>
	public void SetLinkTransform( Transform link )
	{
		LinkTransform = link;
	}

	/// <summary>
	/// 毎フレーム.
	/// </summary>
	void Update()
	{
		if ( LinkTransform == null )
		{
			return;
		}
		
		// リンク先に従う
		transform.localPosition = transform.parent.InverseTransformPoint( LinkTransform.position );
	}
}
