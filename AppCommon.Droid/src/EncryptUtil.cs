/*
 * Provides hashing and encryption helpers over .NET cryptography: SHA-256 and MD5 digests,
 * Rijndael encryption that returns raw bytes, and AES-256 encryption that returns an uppercase hex
 * string. Text is turned into bytes as UTF-8. Keys and IVs arrive either Base64-encoded or as
 * UTF-8 text, and the To…F methods capture a key and IV in a function for later calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace AppCommon
{
    /// <summary>
    /// 暗号化
    /// </summary>
    public static class EncryptUtil
    {
        /// <summary>
        /// Returns the 32-byte digest of the UTF-8 bytes of s.
        /// </summary>
        public static byte[] StrToSHA256Hash(string s)
        {
            SHA256 Hasher = SHA256.Create();

            byte[] ts = System.Text.Encoding.UTF8.GetBytes(s);
            return Hasher.ComputeHash(ts);
        }

        /// <summary>
        /// Uses the RijndaelManaged defaults of CBC mode, PKCS7 padding and a 128-bit block, so the
        /// result is raw ciphertext whose length is a multiple of 16 bytes.
        /// </summary>
        public static byte[] RijndaelEncryptAuth(string strKey, string strIV, string acc_accPassS)
        {
            byte[] ts = System.Text.Encoding.UTF8.GetBytes(acc_accPassS);
            using (System.Security.Cryptography.RijndaelManaged rijndael = new System.Security.Cryptography.RijndaelManaged())
            {
                byte[] key = System.Convert.FromBase64String(strKey);
                byte[] iv = System.Convert.FromBase64String(strIV);
                System.Security.Cryptography.ICryptoTransform encryptor = rijndael.CreateEncryptor(key, iv);

                return encryptor.TransformFinalBlock(ts, 0, ts.GetLength(0));
            }
        }

        public static Func<string, byte[]> ToRijndaelEncryptAuthF(string strKey, string strIV)
        {
            return s => EncryptUtil.RijndaelEncryptAuth(strKey, strIV, s);
        }

        /// <summary>
        /// Zero padding fills the last block with zero bytes, and input that is already a multiple
        /// of 16 bytes gets no extra block. So 5 bytes of text give 16 bytes of ciphertext, which
        /// become 32 hex characters. The IV must be 16 bytes for the 128-bit block.
        /// </summary>
        private static string StrToAES256Base(string source, byte[] iv, byte[] aesKey)
        {
            //encrypt
            AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
            aes.BlockSize = 128;
            aes.KeySize = 256;
            aes.IV = iv;
            aes.Key = aesKey;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.Zeros;

            byte[] source_b = System.Text.Encoding.UTF8.GetBytes(source);

            using (ICryptoTransform encrypter = aes.CreateEncryptor())
            {
                byte[] encrypted = encrypter.TransformFinalBlock(source_b, 0, source_b.Length);
                var sb = new StringBuilder();
                foreach (var b in encrypted)
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// AES256
        /// </summary>
        public static string StrToAES256(string source, string iv, string aesKey)
        {
            // The UTF-8 bytes of the strings serve directly as IV and key, so their byte lengths
            // must be valid AES sizes.
            byte[] iv_b = System.Text.Encoding.UTF8.GetBytes(iv);
            byte[] aesKey_b = System.Text.Encoding.UTF8.GetBytes(aesKey);
            return StrToAES256Base(source, iv_b, aesKey_b);
        }

        public static string StrToAES256FromBase64(string source, string iv, string aesKey)
        {
            byte[] iv_b = System.Convert.FromBase64String(iv);
            byte[] aesKey_b = System.Convert.FromBase64String(aesKey);
            return StrToAES256Base(source, iv_b, aesKey_b);
        }

        public static Func<string, string> ToAES256F(string iv, string aesKey)
        {
            return s => EncryptUtil.StrToAES256(s, iv, aesKey);
        }

        /// <summary>
        /// Hashes the key directly followed by the source, so key "k" with source "v" hashes "kv",
        /// and returns 32 uppercase hex characters.
        /// </summary>
        public static string StrToMD5(string key, string source)
        {
            StringBuilder sb = new StringBuilder();

            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] s = System.Text.Encoding.UTF8.GetBytes(string.Format("{0}{1}", key, source));
            byte[] bs = md5.ComputeHash(s);

            int i, c;
            for (i = 0, c = bs.Length; i < c; i++)
            {
                sb.Append(bs[i].ToString("X2"));
            }

            return sb.ToString();
        }

        public static Func<string, string> ToMD5F(string strKey)
        {
            return s => EncryptUtil.StrToMD5(strKey, s);
        }
    }
}
