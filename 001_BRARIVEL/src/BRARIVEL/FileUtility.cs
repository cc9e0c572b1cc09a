using System.IO;
using System.Security.Cryptography;
using System.Text;
using BradeRel.Unity.IO;

namespace BRARIVEL
{
	/// <summary>
	/// Save and cache files hold JSON text encrypted with 3DES. Cache files (isCache) use the key of
	/// ClientDefine.TDesKey_Template, the local save files ClientDefine.KeyLocalData.
	/// </summary>
	public static class FileUtility
	{
		public static bool Exists(string path)
		{
			return File.Exists(path);
		}

		/// <summary>
		/// A missing file, or one that does not decrypt with the key, gives null.
		/// </summary>
		public static char[] ReadFromJsonFileWith3DES(string path, bool isCache)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			try
			{
				return Encoding.UTF8.GetChars(CSEncryptHelper.DecryptData(GetKey(isCache), File.ReadAllBytes(path)));
			}
			catch (CryptographicException)
			{
				return null;
			}
		}

		public static void WriteToJsonFileWith3DES(char[] json, string path, bool isCache)
		{
			WriteToJsonFileWith3DES(json, 0, json.Length, path, isCache);
		}

		public static void WriteToJsonFileWith3DES(char[] json, int offset, int length, string path, bool isCache)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, CSEncryptHelper.EncryptData(GetKey(isCache), Encoding.UTF8.GetBytes(json, offset, length)));
		}

		private static string GetKey(bool isCache)
		{
			return isCache ? ClientDefine.TDesKey_Template : ClientDefine.KeyLocalData;
		}
	}
}
