/*
 * Runs Http against the stub server, which Program.Start brings up on a free loopback port over a
 * temporary folder holding three packages. The constructor points the shared UpConfig.Instance at
 * that server, and Dispose closes the server, restores the settings and deletes the folder. xUnit
 * builds a new instance for each test, so every test gets its own folder and server. Tests in the
 * assembly run one at a time because they all change the same static settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using TBFWToolUpdate.Bizlogic;
using TBFWToolUpdate.UpdateServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TBFWToolUpdate.Bizlogic.Tests
{
    /// <summary>
    /// Http against the stand-in update service, started on a loopback port over a folder that the test writes.
    /// </summary>
    public class HttpTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        /// <summary>
        /// Saved so Dispose can put back what UpConfig.xml held for other tests.
        /// </summary>
        private readonly string mainUrl = UpConfig.Instance.MainUrl;
        private readonly string currentVersion = UpConfig.Instance.CurrentVersion;
        private readonly HttpListener server;
        private readonly Http http = new Http();

        public HttpTests()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "1.0.0.9.zip"), new byte[] { 9 });
            File.WriteAllBytes(Path.Combine(folder, "1.0.10.0.zip"), Enumerable.Range(0, 10).Select(i => (byte)i).ToArray());
            File.WriteAllBytes(Path.Combine(folder, "1.0.2.0.zip"), new byte[] { 2, 2 });
            // MainUrl has no trailing slash, while the HttpListener prefix must end with one.
            string url = "http://127.0.0.1:" + FreePort() + "/UpdateService";
            server = Program.Start(folder, url + "/");
            UpConfig.Instance.MainUrl = url;
            UpConfig.Instance.CurrentVersion = "1.0.1.0";
        }

        public void Dispose()
        {
            server.Close();
            UpConfig.Instance.MainUrl = mainUrl;
            UpConfig.Instance.CurrentVersion = currentVersion;
            Directory.Delete(folder, true);
        }

        private static int FreePort()
        {
            // Port 0 makes the system pick an unused port. The listener is stopped, so nothing
            // answers there until the server binds it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void CheckNetWorkTellsWhetherTheServiceAnswers()
        {
            Assert.True(http.CheckNetWork());

            // A freshly chosen port has nothing listening on it.
            UpConfig.Instance.MainUrl = "http://127.0.0.1:" + FreePort() + "/UpdateService";
            Assert.False(http.CheckNetWork());
        }

        [Fact]
        public void GetUpdateLstGivesTheLaterPackagesOldestFirst()
        {
            List<TBFW_UpdatePackage> packages = http.GetUpdateLst();

            Assert.Equal(new[] { "1.0.2.0", "1.0.10.0" }, packages.Select(p => p.Version));
            Assert.Equal(new int?[] { 2, 10 }, packages.Select(p => p.Size));
        }

        [Fact]
        public void GetUpdateGivesThatPackageAndNullForAnother()
        {
            TBFW_UpdatePackage listed = http.GetUpdateLst()[1];

            TBFW_UpdatePackage package = http.GetUpdate(listed.RowGuid);

            Assert.Equal("1.0.10.0.zip", package.Path);
            Assert.Equal(listed.MD5, package.MD5);
            Assert.Null(http.GetUpdate(Guid.NewGuid().ToString()));
        }

        [Fact]
        public void DownLoadPackageGivesTheBytesAtOffset()
        {
            // Offset 3 and count 4 give bytes 3 to 6. At offset 8, the 10-byte file has only bytes
            // 8 and 9 left, so Count is 2.
            Block block = http.DownLoadPackage("1.0.10.0.zip", "3", "4");
            Block rest = http.DownLoadPackage("1.0.10.0.zip", "8", "4");

            Assert.Equal(new byte[] { 3, 4, 5, 6 }, Convert.FromBase64String(block.base64));
            Assert.Equal(Crypt.MD5(block.base64), block.MD5);
            Assert.Equal(3, block.Offset);
            Assert.Equal(new byte[] { 8, 9 }, Convert.FromBase64String(rest.base64));
            Assert.Equal(2, rest.Count);
            // The stub answers an unknown path with 404, which Http is expected to turn into null.
            Assert.Null(http.DownLoadPackage("9.9.9.9.zip", "0", "4"));
        }

        [Fact]
        public void GetWhereNothingListensGivesEmptyAndItsMessage()
        {
            string exception;

            // Nothing listens on the port, so Get gives an empty string and a non-empty exception
            // message.
            Assert.Equal("", http.Get("http://127.0.0.1:" + FreePort() + "/UpdateService/CheckNetWork", out exception));
            Assert.NotEqual("", exception);
        }
    }
}
