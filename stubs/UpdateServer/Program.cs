// Stand-in for the update web service, which can't be had here: it serves the files of one folder,
// each file one update package, to the calls that Http makes. Written from those calls alone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using TBFWToolUpdate.Bizlogic;

namespace TBFWToolUpdate.UpdateServer
{
    public class Program
    {
        /// <summary>
        /// UpdateServer.exe 包文件夹 前缀，如 packages http://127.0.0.1:8099/UpdateService/
        /// </summary>
        public static void Main(string[] args)
        {
            Start(args[0], args[1]);
            Console.WriteLine("Serving {0} at {1}", args[0], args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// 在前缀上开始服务文件夹里的包，直到 listener 停止
        /// </summary>
        public static HttpListener Start(string folder, string prefix)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Answer(context, folder);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context, string folder)
        {
            string body;
            try
            {
                object result = Handle(context.Request, folder);
                context.Response.StatusCode = result == null ? 404 : 200;
                body = result == null ? "no such package" : new Serialize().Obj2Json(result);
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = 400;
                body = ex.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static object Handle(HttpListenerRequest request, string folder)
        {
            string action = request.Url.Segments.Last();
            if (action == "CheckNetWork")
            {
                return true;
            }
            List<TBFW_UpdatePackage> packages = Packages(folder);
            if (action == "GetPackageList")
            {
                Version current = new Version(Checked(request, "Version")[0]);
                return packages.Where(p => new Version(p.Version) > current).OrderBy(p => new Version(p.Version)).ToList();
            }
            if (action == "GetPackage")
            {
                string rowGuid = Checked(request, "RowGuid")[0];
                return packages.FirstOrDefault(p => p.RowGuid == rowGuid);
            }
            if (action == "DownLoadPackage")
            {
                string[] values = Checked(request, "Path", "Offset", "Count");
                TBFW_UpdatePackage package = packages.FirstOrDefault(p => p.Path == values[0]);
                if (package == null)
                {
                    return null;
                }
                using (FileStream file = File.OpenRead(Path.Combine(folder, package.Path)))
                {
                    file.Position = long.Parse(values[1]);
                    byte[] buffer = new byte[int.Parse(values[2])];
                    int read = file.Read(buffer, 0, buffer.Length);
                    string base64 = Convert.ToBase64String(buffer, 0, read);
                    return new Block { base64 = base64, MD5 = Crypt.MD5(base64), Offset = file.Position - read, Count = read };
                }
            }
            throw new ArgumentException("unknown call " + action);
        }

        /// <summary>
        /// 解密请求的值，并以 ValidateCode 校验它们连起来的 MD5
        /// </summary>
        private static string[] Checked(HttpListenerRequest request, params string[] names)
        {
            string[] values = names.Select(name => Crypt.Decrypt(request.QueryString[name])).ToArray();
            if (!Crypt.CheckMd5(string.Concat(values), request.QueryString["ValidateCode"]))
            {
                throw new ArgumentException("ValidateCode does not check out");
            }
            return values;
        }

        private static List<TBFW_UpdatePackage> Packages(string folder)
        {
            List<TBFW_UpdatePackage> packages = new List<TBFW_UpdatePackage>();
            foreach (string file in Directory.GetFiles(folder))
            {
                string name = Path.GetFileName(file);
                byte[] bytes = File.ReadAllBytes(file);
                packages.Add(new TBFW_UpdatePackage
                {
                    Version = Path.GetFileNameWithoutExtension(name),
                    Path = name,
                    Size = bytes.Length,
                    MD5 = BitConverter.ToString(MD5.Create().ComputeHash(bytes)).Replace("-", "").ToLowerInvariant(),
                    RowGuid = new Guid(Crypt.MD5(name)).ToString()
                });
            }
            return packages;
        }
    }
}
