/*
 * Runs one update pass against the service in UpConfig.Instance.MainUrl. If the service does not
 * answer, it reports this and stops. Otherwise it lists the packages after CurrentVersion and
 * fetches the full record of each one. Each package is then downloaded in BlockSize pieces into
 * memory, checked block by block and then as a whole against MD5 sums, and written to
 * package.Path. Each outcome goes both to the console and to Log2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using TBFWToolUpdate.Bizlogic;

namespace TBFWToolUpdate.Example
{
    /// <summary>
    /// 一次更新：检查服务，列出当前版本之后的包，逐块下载并保存到当前文件夹
    /// </summary>
    public class Program
    {
        private const int BlockSize = 65536;

        public static void Main()
        {
            Http http = new Http();
            if (!http.CheckNetWork())
            {
                string message = "Update service not reachable at " + UpConfig.Instance.MainUrl;
                Console.WriteLine(message);
                Log2.InsertLog(message);
                return;
            }
            List<TBFW_UpdatePackage> packages = http.GetUpdateLst();
            Log2.InsertLog(string.Format("{0} packages after {1}", packages.Count, UpConfig.Instance.CurrentVersion));
            foreach (TBFW_UpdatePackage listed in packages)
            {
                // The listed entry supplies only the RowGuid and the values printed. The download
                // uses the fetched record, and a null record skips that package.
                TBFW_UpdatePackage package = http.GetUpdate(listed.RowGuid);
                Log2.InsertLog("Got record of " + listed.Version);
                string result = package == null ? "not saved: no record" : Download(http, package);
                Console.WriteLine("{0}  {1} bytes  {2}", listed.Version, listed.Size, result);
                Log2.InsertLog(listed.Version + " " + result);
            }
        }

        private static string Download(Http http, TBFW_UpdatePackage package)
        {
            MemoryStream file = new MemoryStream();
            // The bytes held so far are the next offset, so a short block makes the next request
            // start where it ended. With Size 10 and BlockSize 65536, one request at offset 0 is
            // enough. If Size is null the comparison is false and no block is requested.
            while (file.Length < package.Size)
            {
                Block block = http.DownLoadPackage(package.Path, file.Length.ToString(), BlockSize.ToString());
                // Stopping on an empty block keeps the loop from requesting the same offset
                // forever.
                if (block == null || block.Count == 0)
                {
                    return "not saved: no block at " + file.Length;
                }
                // The block MD5 is taken over the base64 text, not the decoded bytes.
                if (Crypt.MD5(block.base64) != block.MD5)
                {
                    return "not saved: block MD5 wrong at " + file.Length;
                }
                byte[] bytes = Convert.FromBase64String(block.base64);
                file.Write(bytes, 0, bytes.Length);
                Log2.InsertLog(string.Format("{0}: {1} of {2} bytes", package.Path, file.Length, package.Size));
            }
            // Lowercase hex with the dashes removed, because the comparison with package.MD5 is
            // case-sensitive.
            string md5 = BitConverter.ToString(MD5.Create().ComputeHash(file.ToArray())).Replace("-", "").ToLowerInvariant();
            if (md5 != package.MD5)
            {
                return "not saved: MD5 wrong";
            }
            // Nothing is written unless every block and the whole file check out. A relative Path
            // lands in the current working directory.
            File.WriteAllBytes(package.Path, file.ToArray());
            return "saved as " + package.Path;
        }
    }
}
