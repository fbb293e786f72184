/*
 * Wraps Triple DES in ECB mode with PKCS7 padding, plus an MD5 hex helper, to produce and check
 * the encrypted query values that Http sends. The one-argument Encrypt and Decrypt take their key
 * from the EncryptKey constant read as Base64, while FormatParams uses the UTF-8 bytes of
 * EncryptKeyString. Encrypt output is Base64 that is then URL-encoded, so it can go straight into
 * a query string. Decrypt expects plain Base64. Cryptographic failures are written to the console
 * and give null instead of throwing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
namespace TBFWToolUpdate.Bizlogic
{
    public class Crypt
    {
        private const string EncryptKey = "PLACEHOLDERKEYPLACEHOLDERKEY0000";
        private const string EncryptKeyString = "PLJJYQOGEOI4NGO9SKCOLY44";

        /// <summary>
        /// 3重DES加密
        /// </summary>
        /// <param name="key">加密key</param>
        /// <param name="strData">待加密串</param>
        /// <returns></returns>
        public static string Encrypt(byte[] key, string strData)
        {
            // ECB mode uses no IV, so null is passed with the caller's key, and the encryptor is
            // built from those key bytes alone.
            try
            {
                //将待加密字符串转换成UTF-8格式的字节数组
                byte[] data = System.Text.Encoding.UTF8.GetBytes(strData);

                //实例化内存流
                MemoryStream mStream = new MemoryStream();

                //实例化3重DES算法类
                TripleDESCryptoServiceProvider tdesProvider = new TripleDESCryptoServiceProvider();

                //明文分组模式
                tdesProvider.Mode = CipherMode.ECB;

                //填充方式
                tdesProvider.Padding = PaddingMode.PKCS7;

                //实例化加密流
                CryptoStream cStream = new CryptoStream(mStream, tdesProvider.CreateEncryptor(key, null), CryptoStreamMode.Write);

                //将待加密字符串写入加密流
                cStream.Write(data, 0, data.Length);
                // FlushFinalBlock writes the last padded block, and without it ToArray would miss
                // the tail. PKCS7 always adds 1 to 8 bytes, so 5 input bytes become 8 and 8 input
                // bytes become 16.
                cStream.FlushFinalBlock();

                //读出加密后的字节数组
                byte[] result = mStream.ToArray();
                // The bytes are read before the streams close. For the 16-byte example, Base64
                // gives 24 characters, and UrlEncode then escapes any '+', '/' and '=' as
                // %-sequences so the text survives a query string.
                cStream.Close();
                mStream.Close();

                //将加密后的字节数组转换位base64格式的字符串
                return HttpUtility.UrlEncode(System.Convert.ToBase64String(result));
            }
            catch (CryptographicException e)
            {
                Console.WriteLine("A Cryptographic error occurred: {0}", e.Message);
                return null;
            }
        }
        /// <summary>
        /// Runs exactly the same steps, with the same settings and output format, as
        /// Encrypt(byte[], string).
        /// </summary>
        public static string Encrypt1(byte[] key, string strData)
        {
            try
            {
                //将待加密字符串转换成UTF-8格式的字节数组
                byte[] data = System.Text.Encoding.UTF8.GetBytes(strData);

                //实例化内存流
                MemoryStream mStream = new MemoryStream();

                //实例化3重DES算法类
                TripleDESCryptoServiceProvider tdesProvider = new TripleDESCryptoServiceProvider();

                //明文分组模式
                tdesProvider.Mode = CipherMode.ECB;

                //填充方式
                tdesProvider.Padding = PaddingMode.PKCS7;

                //实例化加密流
                CryptoStream cStream = new CryptoStream(mStream, tdesProvider.CreateEncryptor(key, null), CryptoStreamMode.Write);

                //将待加密字符串写入加密流
                cStream.Write(data, 0, data.Length);
                cStream.FlushFinalBlock();

                //读出加密后的字节数组
                byte[] result = mStream.ToArray();
                cStream.Close();
                mStream.Close();

                //将加密后的字节数组转换位base64格式的字符串
                return HttpUtility.UrlEncode(System.Convert.ToBase64String(result));
            }
            catch (CryptographicException e)
            {
                Console.WriteLine("A Cryptographic error occurred: {0}", e.Message);
                return null;
            }
        }
        /// <summary>
        /// 3重DES解密
        /// </summary>
        /// <param name="key">解密key</param>
        /// <param name="strData">待解密的串</param>
        /// <returns></returns>
        public static string Decrypt(byte[] key, string strData)
        {
            // A FormatException from input that is not valid Base64 is not caught here and reaches
            // the caller.
            try
            {
                //将待解密的串转换为字节数组
                byte[] data = System.Convert.FromBase64String(strData);

                //实例化内存流
                MemoryStream mStream = new MemoryStream(data);

                //实例化3重DES算法类
                TripleDESCryptoServiceProvider tdesProvider = new TripleDESCryptoServiceProvider();

                //明文分组模式
                tdesProvider.Mode = CipherMode.ECB;

                //填充方式
                tdesProvider.Padding = PaddingMode.PKCS7;

                //实例化解密流
                CryptoStream cStream = new CryptoStream(mStream, tdesProvider.CreateDecryptor(key, null), CryptoStreamMode.Read);

                //从解密流中读出解密后的字符串
                byte[] result = new byte[data.Length];
                // The buffer is sized to the ciphertext, which is never shorter than the
                // plaintext. TrimEnd removes the zero bytes left unfilled after the padding is
                // stripped.
                cStream.Read(result, 0, result.Length);
                return System.Text.Encoding.UTF8.GetString(result).TrimEnd('\0');
            }
            catch (CryptographicException e)
            {
                Console.WriteLine("A Cryptographic error occurred: {0}", e.Message);
                return null;
            }
        }

        public static string Encrypt(string SourceData)
        {
            // Null or empty input returns an empty string without touching the cipher.
            if (string.IsNullOrEmpty(SourceData))
            {
                return "";
            }
            return Encrypt(System.Convert.FromBase64String(EncryptKey), SourceData);
        }

        public static string Decrypt(string SourceData)
        {
            if (string.IsNullOrEmpty(SourceData))
            {
                return "";
            }
            return Decrypt(System.Convert.FromBase64String(EncryptKey), SourceData);
        }
        /// <summary>
        /// Replaces list in place with its decryption under the EncryptKeyString bytes. list must
        /// be plain Base64, and it becomes null if decryption fails.
        /// </summary>
        public static void FormatParams(ref string list)
        {
            list = Crypt.Decrypt(System.Text.Encoding.UTF8.GetBytes(EncryptKeyString), list);
        }
        /// <summary>
        /// 解密并检验MD5是否与Key一致
        /// </summary>
        /// <param name="str"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool CheckMd5(string str, string value)
        {
            // value arrives encrypted under the EncryptKey key. After decryption it is compared
            // case-sensitively with the lowercase hex MD5 of str, so the sender must hash into the
            // same lowercase format.
            value = Decrypt(value);
            str = MD5(str);
            if (str == value) return true;
            else return false;
        }
        public static string MD5(string str)
        {
            byte[] b = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(str));
            // Each of the 16 hash bytes becomes two lowercase hex digits, giving 32 characters;
            // for example, byte 10 becomes "0a". The invariant culture keeps the digits
            // independent of machine settings.
            StringBuilder ret = new StringBuilder(16);
            for (int i = 0; i < b.Length; i++)
            {
                ret.Append(b[i].ToString("x2", System.Globalization.CultureInfo.InvariantCulture));
            }
            return ret.ToString();
        }
    }
}
