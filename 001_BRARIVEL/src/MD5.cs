/*
 * Returns the MD5 digest as lowercase hex with no dashes; the string overload hashes the string's
 * UTF-16 little-endian bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class MD5
{
	public MD5 ()
	{
	}
	
	public static string ComputeHash( byte[] datas)
	{
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] result = md5.ComputeHash(datas);
		return BitConverter.ToString(result).ToLower ().Replace("-", string.Empty);
	}

	public static string ComputeHash( string str)
	{
		return ComputeHash( Encoding.Unicode.GetBytes(str) );
	}
}
