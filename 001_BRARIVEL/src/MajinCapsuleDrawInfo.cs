/*
 * A shared table of local position, y rotation and uniform scale settings that other code reads by
 * index. In the first ten entries, only the height and the scale vary; for example, entry 2 is
 * raised 15.5 and scaled 0.9, and entry 8 is raised 60 and scaled 0.4. From entry 10 onward, every
 * entry sits at the origin with scale 1. No entry sets a rotation other than 0.
 */
using UnityEngine;

[System.Serializable]
public class MajinCapsuleDrawData
{
	public Vector3 localPos   = Vector3.zero;
	public Vector3 localRot   = Vector3.zero;
	public Vector3 localScale = Vector3.one;

	//回転はy軸のみを設定できるように調整
	public MajinCapsuleDrawData(Vector3 pos, float rotY, float scale){
		localPos = pos;
		localRot = new Vector3(0.0f, rotY, 0.0f);
		localScale = Vector3.one * scale;
	}
}


public class MajinCapsuleDrawInfo
{
	/// <summary>
	/// The array reference is readonly, but its entries are class instances with public fields. A
	/// change made through any reader is seen by every other reader.
	/// </summary>
	public static readonly MajinCapsuleDrawData[] sc_capsuleDrawDataList = new MajinCapsuleDrawData[]{
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 0.85f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 15.5f, 0.0f), 0.0f, 0.9f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 0.8f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 0.9f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 0.9f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 40.0f, 0.0f), 0.0f, 0.4f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 60.0f, 0.0f), 0.0f, 0.4f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 30.0f, 0.0f), 0.0f, 0.7f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
			new MajinCapsuleDrawData(new Vector3( 0.0f, 0.0f, 0.0f), 0.0f, 1.0f),
	};
}
