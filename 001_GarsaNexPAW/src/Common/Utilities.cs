using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace GarsaNex.PAW.Common
{
    public static partial class Utilities
    {
        private const string initVector = "pemgail9uzpgzl88";
        private const int keysize = 256;

        public static string DecryptString(string cipherText, string passPhrase)
        {
            if (string.IsNullOrWhiteSpace(cipherText))
            {
                return cipherText;
            }
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, null);

            //-- Generate key
            byte[] keyBty = password.GetBytes(keysize / 8);
            AesCryptoServiceProvider aesCipher = new AesCryptoServiceProvider();
            aesCipher.Mode = CipherMode.CBC;
            aesCipher.Padding = PaddingMode.ANSIX923;

            ICryptoTransform decryptor = aesCipher.CreateDecryptor(keyBty, initVectorBytes);
            MemoryStream curMemoryStream = new MemoryStream(cipherTextBytes);
            CryptoStream curCSStream = new CryptoStream(curMemoryStream, decryptor, CryptoStreamMode.Read);

            byte[] InBuf = new byte[cipherTextBytes.Length];
            int byteCount = curCSStream.Read(InBuf, 0, InBuf.Length);
            curMemoryStream.Close();
            curCSStream.Close();

            return Encoding.UTF8.GetString(InBuf, 0, byteCount);
        }
    }
}
