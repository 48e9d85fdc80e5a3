using System;
using System.Security.Cryptography;
using System.Text;

namespace Solderel.Lms.Data
{
    /// <summary>
    /// Decrypts the secrets kept in the host program's config (the PWD app setting).
    /// </summary>
    public static class Crypto
    {
        private const string KeyHex = "2a3c877b7c1580abe7a3352f7c8e1091c2affc2d731bb72f84ade807f8fa7159";
        private const string IVHex = "d5ece75eceae9325f9e2e17c6da091d2";

        /// <summary>
        /// Plain text of a base64 AES-256-CBC (PKCS7) cipher text made with this class's key and IV
        /// </summary>
        /// <param name="cipherText">base64 cipher text</param>
        /// <returns>plain text (UTF-8)</returns>
        public static string Decrypt(string cipherText)
        {
            try
            {
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Convert.FromHexString(KeyHex);
                    byte[] plain = aes.DecryptCbc(Convert.FromBase64String(cipherText), Convert.FromHexString(IVHex), PaddingMode.PKCS7);
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Crypto.Decrypt: " + ex.Message);
            }
        }
    }
}
