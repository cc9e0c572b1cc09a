/*
 * Encodes a string as UTF-8 bytes led by the byte order mark.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// String helper class of CS quiz.
/// </summary>
public static class CSStringHelper
{
    public static byte[] ToUTF8WithBOMBytes(this string str)
    {
        byte[] ret;
        using (MemoryStream mstr = new MemoryStream())
        {
            // memorystreamにbomを含んだ形でwrite
            using (BinaryWriter bw = new BinaryWriter(mstr, Encoding.UTF8))
            {
                // BinaryWriter writes byte arrays raw, without a length prefix, so output is the
                // preamble then the text.
                bw.Write(Encoding.UTF8.GetPreamble());
                bw.Write(Encoding.UTF8.GetBytes(str));
            }
            ret = mstr.ToArray();
        }

        return ret;
    }
}
