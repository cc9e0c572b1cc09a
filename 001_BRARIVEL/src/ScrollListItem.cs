/// <summary>
/// Abstract list entry whose public Tap forwards to the subclass's OnTap.
/// </summary>
public abstract class ScrollListItem : UIBase
{
	public void Tap()
	{
		OnTap();
	}
	public abstract void OnTap();
}
