// Stand-in for the NGUI UI library: widgets keep their values and draw nothing.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public virtual float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	public Vector2 localSize { get { return new Vector2(width, height); } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>
	/// Empty here; in NGUI this flags the widget so its geometry is rebuilt.
	/// </summary>
	public void MarkAsChanged() { }
}

public class UIWidgetContainer : MonoBehaviour { }

public class UILabel : UIWidget
{
	string mText = "";
	public int fontSize = 16;
	public Color effectColor = Color.black;

	// NGUI keeps an empty text for null.
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally }

	float mFill = 1f;
	public Flip flip;

	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
	public UIAtlas atlas;

	public void MakePixelPerfect() { }
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour { }
