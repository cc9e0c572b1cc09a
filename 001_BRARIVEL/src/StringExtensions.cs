/*
 * Provides extension helpers for stripping markup and converting kana in strings. It also adds
 * GameObject and Transform helpers for clearing children, reparenting, adding components and
 * reassigning shaders. MemoryUtil scales a size by the device's system memory.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq;
using UnityEngine;

public static class StringExtensions
{
	public static string ReplaceNewLine( this string s )
	{
		// Null or empty input returns string.Empty rather than null.
		if ( string.IsNullOrEmpty( s ) ) {
			return string.Empty;
		}

		return s.Replace( "<br>", System.Environment.NewLine );
	}

	public static string RemoveBR( this string s )
	{
		if ( string.IsNullOrEmpty( s ) ) {
			return string.Empty;
		}
		return s.Replace( "<br>", string.Empty );
	}

	public static string RemoveTag( this string s )
	{
		if ( string.IsNullOrEmpty( s ) ) {
			return string.Empty;
		}

		// The lazy match removes each shortest <...> span, so "a<b>c</b>" becomes "ac"; a lone "<"
		// with no ">" after it is kept.
		return Regex.Replace( s, "<.*?>", string.Empty, RegexOptions.IgnoreCase );
	}

	/// <summary>
	/// ひらがなを全角カタカナに変換
	/// </summary>
	public static string ToKatakana( this string s )
	{
		// Shifts each character by the fixed 0x60 gap between the two blocks, so U+3042 becomes
		// U+30A2. Characters outside U+3041..U+3096, such as the long-vowel mark, pass through
		// unchanged.
		return new string( s.Select( c => ( c >= '\u3041' && c <= '\u3096' ) ? ( char )( c + '\u30A1' - '\u3041' ) : c ).ToArray() );
	}

	/// <summary>
	/// 全角カタカナをひらがなに変換
	/// </summary>
	public static string ToHiragana( this string s )
	{
		// Applies the reverse 0x60 shift to U+30A1..U+30F6; null input makes Select throw.
		return new string( s.Select( c => ( c >= '\u30A1' && c <= '\u30F6' ) ? ( char )( c + '\u3041' - '\u30A1' ) : c ).ToArray() );
	}

	public static void DestroyAllChild( this GameObject self, bool isImmediate = false )
	{
		// Walking from the last child keeps indices valid when DestroyImmediate removes children
		// during the loop.
		for ( int i = self.transform.childCount - 1; i >= 0; i-- ) {
			Transform t = self.transform.GetChild( i );
			if ( isImmediate ) {
				GameObject.DestroyImmediate( t.gameObject );
			} else {
				GameObject.Destroy( t.gameObject );
			}
		}
	}


	/// <summary>
	/// 位置を変えずに別の親につける
	/// </summary>
	/// <param name="self">Self.</param>
	/// <param name="parent">Parent.</param>
	public static void SetParentWithKeepPosRotScale(this Transform self, Transform parent)
	{
		// 位置と回転を取っておく
		Vector3 prePos = self.localPosition;
        Quaternion preRotate = self.localRotation;
        Vector3 preScale = self.localScale;

		// 親を変更する
		self.parent = parent;

		// 先程の位置に補正する
		self.localPosition = prePos;
		self.localRotation = preRotate;
		self.localScale = preScale;
	}

	public static T GetComponentIfNeedAdd<T>(this GameObject self) where T : Component {
		var component = self.GetComponent<T>();
		if (component == null) {
			component = self.AddComponent <T>();
		}
		return component;
	}

	/// <summary>
	/// Objの以下の子オブジェクトで登録されてるシェーダーを再登録
	/// （特殊なリソースから取得したマテリアルだとついてない場合がある）
	/// </summary>
	/// <param name="obj">Object.</param>
	public static void RebindShader (this GameObject obj) {
		// Passing true includes renderers on inactive children.
		var renderers = obj.GetComponentsInChildren<Renderer>(true);
		foreach (var renderer in renderers) {
			// Each material's shader is looked up again by name. When Shader.Find returns null,
			// the material keeps its shader and a warning is logged.
			foreach (var mat in renderer.materials) {
				var name = mat.shader.name;
				var shader = Shader.Find (name);
				if (shader != null) {
					mat.shader = shader;
				} else {
					Dbg.LogWarning( EDbgTag.eSystem, "unable to refresh shader: " + name + " in material " + mat.name );
				}
			}
		}
	}
}

public static class MemoryUtil {
	const int systemMemoryScale = 987;
	public static int GetAvailableMemorySize(int size) {
		// Integer division runs first, so any size below 987 yields 0. Size 2000 with
		// systemMemorySize 4096 gives 2 * 4096 / 2 = 4096.
		return size / systemMemoryScale * SystemInfo.systemMemorySize / 2;
	}
}
