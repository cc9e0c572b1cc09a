public static class Layers
{
	/// <summary>
	/// Layer numbers: Local3D is seen by the 3D camera, BackGround by the 2D UI camera.
	/// </summary>
	public enum LayerName
	{
		Local3D = 8,
		BackGround = 31,
	}
}
