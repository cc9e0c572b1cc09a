/// <summary>
/// スワイプアイコン.
/// </summary>
public class TutorialSwipeIcon : UIBase
{
	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init( string name )
	{
		// The child sprite with this name must exist in the icon prefab.
		GetScript<UISprite>( name ).gameObject.SetActive( true );
	}
}
