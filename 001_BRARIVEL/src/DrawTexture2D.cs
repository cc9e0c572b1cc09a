using UnityEngine;

/// <summary>
/// Draws into a Texture2D: Begin takes the texture, the calls draw into a pixel buffer, and End
/// writes the buffer back and applies it. Points outside the texture are skipped.
/// </summary>
public class DrawTexture2D
{
	private Texture2D m_texture;
	private Color[] m_pixels;
	private int m_width;
	private int m_height;

	public void Begin(Texture2D texture)
	{
		m_texture = texture;
		m_width = texture.width;
		m_height = texture.height;
		m_pixels = new Color[m_width * m_height];
	}

	public void Clear(Color color)
	{
		for (int i = 0; i < m_pixels.Length; i++)
		{
			m_pixels[i] = color;
		}
	}

	public void DrawLine(int x0, int y0, int x1, int y1, Color color)
	{
		int dx = Mathf.Abs(x1 - x0);
		int dy = -Mathf.Abs(y1 - y0);
		int sx = (x0 < x1) ? 1 : -1;
		int sy = (y0 < y1) ? 1 : -1;
		int err = dx + dy;
		while (true)
		{
			if (0 <= x0 && x0 < m_width && 0 <= y0 && y0 < m_height)
			{
				m_pixels[y0 * m_width + x0] = color;
			}
			if (x0 == x1 && y0 == y1)
			{
				break;
			}
			int e2 = 2 * err;
			if (e2 >= dy)
			{
				err += dy;
				x0 += sx;
			}
			if (e2 <= dx)
			{
				err += dx;
				y0 += sy;
			}
		}
	}

	public void End()
	{
		m_texture.SetPixels(m_pixels);
		m_texture.Apply();
	}
}
