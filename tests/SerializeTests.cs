/*
 * Round-trips a TBFW_UpdatePackage through Serialize's XML methods and a Block through its JSON
 * methods, then compares the fields one by one.
 */
using System;
using TBFWToolUpdate.Bizlogic;
using Xunit;

namespace TBFWToolUpdate.Bizlogic.Tests
{
    public class SerializeTests
    {
        [Fact]
        public void PackageComesBackThroughXml()
        {
            Serialize serialize = new Serialize();
            // Covers a nullable int Size and a DateTime with whole seconds.
            TBFW_UpdatePackage package = new TBFW_UpdatePackage { Version = "1.0.1.2", Size = 1234, UpdateDate = new DateTime(2026, 8, 1, 12, 30, 0) };

            TBFW_UpdatePackage back = serialize.DeserializeXmlString<TBFW_UpdatePackage>(serialize.SerializeToXmlString(package));

            Assert.Equal(package.Version, back.Version);
            Assert.Equal(package.Size, back.Size);
            Assert.Equal(package.UpdateDate, back.UpdateDate);
        }

        [Fact]
        public void BlockComesBackThroughJson()
        {
            Serialize serialize = new Serialize();
            // The MD5 is built from the base64 text, the same way the stub builds it for a real
            // block.
            Block block = new Block { base64 = "AAEC/w==", MD5 = Crypt.MD5("AAEC/w=="), Offset = 4096, Count = 4 };

            Block back = serialize.Json2Obj<Block>(serialize.Obj2Json(block));

            Assert.Equal(block.base64, back.base64);
            Assert.Equal(block.MD5, back.MD5);
            Assert.Equal(block.Offset, back.Offset);
            Assert.Equal(block.Count, back.Count);
        }
    }
}
