/*
 * Reads the UpConfig.xml beside the tests. HttpTests changes these values but restores them in
 * Dispose, and tests run one at a time.
 */
using TBFWToolUpdate.Bizlogic;
using Xunit;

namespace TBFWToolUpdate.Bizlogic.Tests
{
    public class UpConfigTests
    {
        [Fact]
        public void InstanceHoldsTheSettingsFile()
        {
            Assert.Equal("http://127.0.0.1:8099/UpdateService", UpConfig.Instance.MainUrl);
            Assert.Equal("1.0.0.0", UpConfig.Instance.CurrentVersion);
        }
    }
}
