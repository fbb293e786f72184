/*
 * Encrypts and decrypts strings with Triple DES in ECB mode, deriving the key from a passphrase:
 * the lowercase hex MD5 of the passphrase is read as Base64 to give the key bytes. Each object
 * holds one TripleDES instance, and every call sets its key, IV, mode and padding again before
 * use. A new call therefore never depends on settings left by an earlier one. The _TBKC pair fixes
 * the passphrase to a built-in literal.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace TBFWToolUpdate.Bizlogic
{
    public class Trip3DES
    {
        private SymmetricAlgorithm mCSP = new TripleDESCryptoServiceProvider();
        private string sKey = "";
        private const string sIV = "qcDY61+aPLw=";

        public Trip3DES()
        {
        }

        //解密
        public string DecryptString(string Value,string Key)
        {
            // The 32 hex characters from GetMD5_Str are all valid Base64 letters, and 32 Base64
            // characters decode to 24 bytes, the three-key Triple DES size.
            sKey = GetMD5_Str(Key);
            mCSP.Key = System.Convert.FromBase64String(sKey);
            mCSP.IV = System.Convert.FromBase64String(sIV);
            mCSP.Mode = System.Security.Cryptography.CipherMode.ECB;
            mCSP.Padding = PaddingMode.PKCS7;

            using (ICryptoTransform ct = mCSP.CreateDecryptor(mCSP.Key, mCSP.IV))
            {
                byte[] byt = Convert.FromBase64String(Value);

                MemoryStream ms = new MemoryStream();
                // The ciphertext is written through the decrypting stream, and FlushFinalBlock
                // strips the PKCS7 padding, so ms holds exactly the original UTF-8 bytes. A wrong
                // key or corrupted input throws CryptographicException here, and it reaches the
                // caller.
                using (CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write))
                {
                    cs.Write(byt, 0, byt.Length);
                    cs.FlushFinalBlock();
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        //加密
        public string EncryptString(string Value,string Key)
        {
            sKey = GetMD5_Str(Key);
            mCSP.Key = System.Convert.FromBase64String(sKey);
            mCSP.IV = System.Convert.FromBase64String(sIV);
            mCSP.Mode = System.Security.Cryptography.CipherMode.ECB;
            mCSP.Padding = PaddingMode.PKCS7;

            ICryptoTransform ct = mCSP.CreateEncryptor(mCSP.Key, mCSP.IV);
            byte[] byt = Encoding.UTF8.GetBytes(Value);

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(byt, 0, byt.Length);
            cs.FlushFinalBlock();
            cs.Close();
            // The output is plain Base64 with no URL encoding, unlike Crypt.Encrypt.
            return Convert.ToBase64String(ms.ToArray());

        }

        public string DecryptString_TBKC(string Value)
        {
            return DecryptString(Value, "KEY_PLACEHOLDER");
        }

        public string EncryptString_TBKC(string Value)
        {
            return EncryptString(Value, "KEY_PLACEHOLDER");
        }

        /// <summary>
        /// 字符串MD5加密算法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string GetMD5_Str(string str)
        {
            //・将待转换的字符串转换为byte类型的数组。
            byte[] StrBytes = System.Text.Encoding.UTF8.GetBytes(str);
            // Produces the same 32-character lowercase hex format as Crypt.MD5 for any input,
            // including an empty string.
            byte[] Result;
            using (MD5 md5 = MD5.Create())
            {
                Result = md5.ComputeHash(StrBytes);
            }
            //・声明一个可变长的字符串
            StringBuilder StringBuilder = new StringBuilder();
            //・将加密后的byte类型数组中的各个元素转换为两位16进制的数字拼接至StringBuilder中
            foreach (byte StrByte in Result)
            {
                //・将StrByte中的元素转换为16进制的数字，字符串，长度为2byte
                StringBuilder.Append(StrByte.ToString("x2"));
            }
            return StringBuilder.ToString();
        }
    }
}
