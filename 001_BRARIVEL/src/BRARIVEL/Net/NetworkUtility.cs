using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace BRARIVEL.Net
{
	/// <summary>
	/// Helpers of the network layer: splitting a JSON object into its members' raw text, hashing
	/// and the login request.
	/// </summary>
	public static class NetworkUtility
	{
		/// <summary>
		/// Splits a JSON object into its top-level members, each kept as the raw text of its value.
		/// Leading and trailing blanks are allowed; text that is not an object throws.
		/// </summary>
		public static Dictionary<string, char[]> SplitJsonData(char[] json)
		{
			var result = new Dictionary<string, char[]>();
			int i = SkipBlank(json, 0);
			if (json[i] != '{')
			{
				throw new FormatException("[NetworkUtility] not a JSON object");
			}
			i = SkipBlank(json, i + 1);
			while (json[i] != '}')
			{
				int keyEnd = SkipValue(json, i);
				string key = new string(json, i + 1, keyEnd - i - 2);
				i = SkipBlank(json, keyEnd);
				if (json[i] != ':')
				{
					throw new FormatException("[NetworkUtility] ':' expected after " + key);
				}
				i = SkipBlank(json, i + 1);
				int end = SkipValue(json, i);
				char[] value = new char[end - i];
				Array.Copy(json, i, value, 0, value.Length);
				result[key] = value;
				i = SkipBlank(json, end);
				if (json[i] == ',')
				{
					i = SkipBlank(json, i + 1);
				}
			}
			return result;
		}

		/// <summary>
		/// The value of a top-level member of a JSON object; a string comes without its quotes.
		/// Null when the member is missing.
		/// </summary>
		public static char[] ExtractObjectDataFromJSON(char[] json, string key)
		{
			char[] value;
			if (!SplitJsonData(json).TryGetValue(key, out value))
			{
				return null;
			}
			if (value.Length >= 2 && value[0] == '"')
			{
				return new string(value, 1, value.Length - 2).ToCharArray();
			}
			return value;
		}

		/// <summary>
		/// Index of the first occurrence of text in data, or -1.
		/// </summary>
		public static int ContainsStringAtCharArray(char[] data, string text)
		{
			for (int i = 0; i + text.Length <= data.Length; i++)
			{
				int n = 0;
				while (n < text.Length && data[i + n] == text[n])
				{
					n++;
				}
				if (n == text.Length)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// SHA-1 of the UTF-8 text as 40 lowercase hex characters.
		/// </summary>
		public static string GetHashWithSHA1(string text)
		{
			return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLower();
		}

		/// <summary>
		/// The login that NetworkManager puts in front of a request when there is no session.
		/// </summary>
		public static ReqUserLogin CreateLoginRequestAPI()
		{
			ReqUserLogin api = new ReqUserLogin();
			api.GUID = BRARIVELNetwork.UserAccount.GUID;
			api.PLATFORM = NetSysDefine.PlatformID;
			api.DEVICE_TYPE = NetSysDefine.DeviceType;
			api.DEVICE_TOKEN = RemoteNotification.GetRegistrationId();
			return api;
		}

		private static int SkipBlank(char[] json, int i)
		{
			while (char.IsWhiteSpace(json[i]))
			{
				i++;
			}
			return i;
		}

		/// <summary>
		/// Index just after the value (string, object, array or literal) that starts at i.
		/// </summary>
		private static int SkipValue(char[] json, int i)
		{
			if (json[i] == '"')
			{
				for (i++; json[i] != '"'; i++)
				{
					if (json[i] == '\\')
					{
						i++;
					}
				}
				return i + 1;
			}
			if (json[i] == '{' || json[i] == '[')
			{
				for (int depth = 0; ; i++)
				{
					char c = json[i];
					if (c == '"')
					{
						i = SkipValue(json, i) - 1;
					}
					else if (c == '{' || c == '[')
					{
						depth++;
					}
					else if ((c == '}' || c == ']') && --depth == 0)
					{
						return i + 1;
					}
				}
			}
			while (i < json.Length && ",}] \t\r\n".IndexOf(json[i]) < 0)
			{
				i++;
			}
			return i;
		}
	}
}
