/*
 * Expects a string mixing Chinese and ASCII to round-trip with the same key and to throw
 * CryptographicException with another key. The keyless _TBKC pair must round-trip on its own.
 */
using System.Security.Cryptography;
using TBFWToolUpdate.Bizlogic;
using Xunit;

namespace TBFWToolUpdate.Bizlogic.Tests
{
    public class Trip3DESTests
    {
        [Fact]
        public void SameKeyGivesTheValueBackAndAnotherDoesNot()
        {
            Trip3DES des = new Trip3DES();
            string encrypted = des.EncryptString("更新包 1.0.1.2", "key one");

            Assert.Equal("更新包 1.0.1.2", des.DecryptString(encrypted, "key one"));
            Assert.Throws<CryptographicException>(() => des.DecryptString(encrypted, "key two"));
            Assert.Equal("更新包", des.DecryptString_TBKC(des.EncryptString_TBKC("更新包")));
        }
    }
}
