/*
 * Encrypts and decrypts whole byte arrays with Triple DES in one call; both directions build the
 * cipher the same way through Create, so data decrypts only with the key text it was encrypted
 * with.
 */
using System.Security.Cryptography;
using System.Text;

namespace BradeRel.Unity.IO
{
    /// <summary>
    /// 3DES (CBC, PKCS7) whose 16-byte key is the MD5 of the UTF-8 key text.
    /// </summary>
    public static class CSEncryptHelper
    {
        public static byte[] EncryptData(string key, byte[] data)
        {
            using (TripleDES des = Create(key))
            {
                // Padding grows the output to the next multiple of 8 bytes, e.g. 10 bytes become
                // 16 and 16 become 24.
                return des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            }
        }

        public static byte[] DecryptData(string key, byte[] data)
        {
            using (TripleDES des = Create(key))
            {
                return des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length);
            }
        }

        private static TripleDES Create(string key)
        {
            TripleDES des = TripleDES.Create();
            des.Key = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(key));
            des.IV = new byte[8];
            return des;
        }
    }
}
