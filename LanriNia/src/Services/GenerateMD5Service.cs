/*
 * Hashes a string with MD5 and returns the digest as lowercase hexadecimal text.
 */
#region Using Directives

using System.Text;
using System.Security.Cryptography;

#endregion

namespace LanriNia.Services
{
    public class GenerateMD5Service
    {
        public static string encodeMd5Hash(string input)
        {
            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
            // Encoding.Default varies by platform, so the same non-ASCII text can yield different
            // bytes and hashes.
            byte[] bs = x.ComputeHash(Encoding.Default.GetBytes(input));
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < bs.Length; i++)
            {
                // Format x2 writes each byte as two lowercase hex digits, e.g. 10 becomes 0a,
                // giving 32 characters in all.
                s.Append(bs[i].ToString("x2"));
            }
            return s.ToString();
        }
    }
}
