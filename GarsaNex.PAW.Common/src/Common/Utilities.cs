/*
 * Caches user preferences read from the add-in settings file and decrypts Base64 AES text. Each
 * preference property reads its numeric code from /PAW/Licensing/<name> on first get and caches
 * it; a setter replaces the cached value without writing the file. DecryptString derives a 256-bit
 * key from the passphrase and uses the fixed init vector, CBC mode and ANSI X9.23 padding, so the
 * encrypting side must use the same settings.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace GarsaNex.PAW.Common
{
    public static partial class Utilities
    {
        /// <summary>
        /// Sixteen ASCII characters give 16 bytes, the AES block size an IV needs.
        /// </summary>
        private const string initVector = "pemgail9uzpgzl88";
        /// <summary>
        /// In bits; 256 / 8 = 32 key bytes are drawn from the passphrase.
        /// </summary>
        private const int keysize = 256;

        /// <summary>The add-in's Settings.xml (CommonApplicationData\GarsaNex\PAW).</summary>
        public static XmlSettingDocument SettingFile = new XmlSettingDocument("PAW", null);

        private static PropertiesForm.enYesNo? _screenReaderMode;
        private static PropertiesForm.enYesNo? _updateTOC;
        private static PropertiesForm.enGenerateTagsUsing? _generateTagsUsing;

        /// <summary>Preferences read from Settings.xml on first use (numeric codes, as PropertiesForm writes them).</summary>
        public static PropertiesForm.enYesNo ScreenReaderMode
        {
            // The first get stores the ReadCode result, or No when the setting is missing; later
            // gets return the cache.
            get { return (_screenReaderMode ?? (_screenReaderMode = (PropertiesForm.enYesNo)ReadCode("ScreenReaderMode", (int)PropertiesForm.enYesNo.No))).Value; }
            set { _screenReaderMode = value; }
        }

        public static PropertiesForm.enYesNo UpdateTOC
        {
            get { return (_updateTOC ?? (_updateTOC = (PropertiesForm.enYesNo)ReadCode("UpdateTOC", (int)PropertiesForm.enYesNo.No))).Value; }
            set { _updateTOC = value; }
        }

        public static PropertiesForm.enGenerateTagsUsing GenerateTagsUsing
        {
            get { return (_generateTagsUsing ?? (_generateTagsUsing = (PropertiesForm.enGenerateTagsUsing)ReadCode("GenerateTagsUsing", (int)PropertiesForm.enGenerateTagsUsing.OfficeStyleNames))).Value; }
            set { _generateTagsUsing = value; }
        }

        /// <summary>
        /// Returns defaultValue when the file, the key or a non-blank value is missing.
        /// Convert.ToByte limits codes to 0–255; "1" gives 1, while "abc" or "300" throws.
        /// </summary>
        private static int ReadCode(string name, int defaultValue)
        {
            string value;
            if (File.Exists(SettingFile.FileName) && SettingFile.GetSettingKey("/PAW/Licensing/" + name, out value) && !string.IsNullOrWhiteSpace(value))
                return Convert.ToByte(value);
            return defaultValue;
        }

        public static string DecryptString(string cipherText, string passPhrase)
        {
            // Null, empty or whitespace input is returned unchanged, not decrypted.
            if (string.IsNullOrWhiteSpace(cipherText))
            {
                return cipherText;
            }
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            // Throws FormatException when the text is not valid Base64.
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

            // Plaintext is never longer than the ciphertext, so this buffer is large enough; only
            // byteCount bytes are decoded as UTF-8.
            byte[] InBuf = new byte[cipherTextBytes.Length];
            int byteCount = curCSStream.Read(InBuf, 0, InBuf.Length);
            curMemoryStream.Close();
            curCSStream.Close();

            return Encoding.UTF8.GetString(InBuf, 0, byteCount);
        }
    }
}
