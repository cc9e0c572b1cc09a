using UnityEngine;

/// <summary>
/// Init is empty, so this screen registers no buttons and shows no data of its own.
/// </summary>
public class Setup_SerialCode : UIBase
{
    /// <summary>
    /// シリアルコードの初期化を行います
    /// </summary>
	public void Init()
	{

	}
}
