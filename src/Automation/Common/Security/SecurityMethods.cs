using System;
using System.Security.Cryptography;
using System.Text;

namespace Automation.Common.Security
{
    /// <summary>
    /// Encryption of stored secrets such as passwords in the settings.
    /// </summary>
    public class SecurityMethods
    {
        /// <summary>
        /// Decrypts a Base64 text encrypted with Triple DES under the MD5 hash of the pass phrase.
        /// </summary>
        public string DecryptString(string message, string passPhrase)
        {
            using (MD5CryptoServiceProvider hash = new MD5CryptoServiceProvider())
            using (TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider())
            {
                des.Key = hash.ComputeHash(Encoding.UTF8.GetBytes(passPhrase));
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                byte[] data = Convert.FromBase64String(message);
                using (ICryptoTransform decryptor = des.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }
    }
}
