/*
 * Checks Crypt round trips, the validate code and the MD5 format. Encrypt's output is URL-encoded,
 * so every test decodes it with HttpUtility.UrlDecode before handing it to Decrypt, CheckMd5 or
 * FormatParams.
 */
using System.Text;
using System.Web;
using TBFWToolUpdate.Bizlogic;
using Xunit;

namespace TBFWToolUpdate.Bizlogic.Tests
{
    public class CryptTests
    {
        /// <summary>
        /// 24 bytes, given to the overloads that take the caller's key.
        /// </summary>
        private static readonly byte[] CallerKey = Encoding.UTF8.GetBytes("0123456789abcdefghijklmn");

        [Fact]
        public void EncryptThenDecryptGivesTheValueBack()
        {
            string encrypted = Crypt.Encrypt("1.0.1.2 版本");

            Assert.NotEqual("1.0.1.2 版本", HttpUtility.UrlDecode(encrypted));
            Assert.Equal("1.0.1.2 版本", Crypt.Decrypt(HttpUtility.UrlDecode(encrypted)));
            // Empty input must give empty output in both directions, not the encryption of an
            // empty string.
            Assert.Equal("", Crypt.Encrypt(""));
            Assert.Equal("", Crypt.Decrypt(""));
        }

        [Fact]
        public void CallersKeyDecryptsWhatEitherEncryptMade()
        {
            Assert.Equal("abc", Crypt.Decrypt(CallerKey, HttpUtility.UrlDecode(Crypt.Encrypt(CallerKey, "abc"))));
            Assert.Equal("abc", Crypt.Decrypt(CallerKey, HttpUtility.UrlDecode(Crypt.Encrypt1(CallerKey, "abc"))));
        }

        [Fact]
        public void FormatParamsDecryptsWithTheKeyString()
        {
            // FormatParams takes no key. The list is encrypted with this key string, and
            // FormatParams is expected to replace it through ref with the plain text.
            byte[] key = Encoding.UTF8.GetBytes("PLLBJKUZJFV0XQN1TFYMAR14");
            string list = HttpUtility.UrlDecode(Crypt.Encrypt(key, "RowGuid=42"));

            Crypt.FormatParams(ref list);

            Assert.Equal("RowGuid=42", list);
        }

        [Fact]
        public void CheckMd5ComparesTheEncryptedMd5()
        {
            // The validate code is the encrypted MD5 of the value. This is the form the stub's
            // Checked expects for the concatenated parameter values.
            string validateCode = HttpUtility.UrlDecode(Crypt.Encrypt(Crypt.MD5("1.0.0.0")));

            Assert.True(Crypt.CheckMd5("1.0.0.0", validateCode));
            Assert.False(Crypt.CheckMd5("1.0.0.1", validateCode));
        }

        [Fact]
        public void Md5IsLowercaseHex()
        {
            // 32 lowercase hex digits with no separators.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Crypt.MD5("abc"));
        }
    }
}
