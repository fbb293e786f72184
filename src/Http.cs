/*
 * Sends plain GET requests to the update server at UpConfig.Instance.MainUrl and turns the JSON
 * replies into bool, TBFW_UpdatePackage or Block objects through Serialize. Each query value
 * passes through Crypt.Encrypt. A ValidateCode carries the encrypted MD5 of the same values,
 * concatenated in parameter order, so the server can check them. Every request goes through Get,
 * which turns any failure into an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;

namespace TBFWToolUpdate.Bizlogic
{
    public class Http
    {
        /// <summary>
        /// 获取 Get 方式请求后返回的内容
        /// </summary>
        /// <param name="url">要请求的Url</param>
        /// <param name="Exception">错误原因</param>
        /// <returns></returns>
        public string Get(string url,out string Exception)
        {
            Exception = "";
            // Any exception, including a bad URL or an HTTP error status, is caught, so callers
            // see an empty string and the message instead of an exception.
            try
            {
                WebRequest request = WebRequest.Create(url);
                WebResponse response = request.GetResponse();
                Stream stream = response.GetResponseStream();
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
            }
            catch
            {
                Exception = "服务器访问失败";
                return "";
            }
        }



        public bool CheckNetWork()
        {
            try
            {
                    string url = UpConfig.Instance.MainUrl + "/CheckNetWork";
                    // The error text is discarded, so a failed request passes an empty string to
                    // the JSON parser. Anything that throws is logged through Log2 and reported as
                    // false.
                    return new Serialize().Json2Obj<bool>(Get(url, out _));
            }
            catch (Exception ex)
            {
                Log2.InsertLog(ex.ToString());
                return false;
            }
        }



        /// <summary>
        /// 获取更新包列表
        /// </summary>
        /// <returns></returns>
        public List<TBFW_UpdatePackage> GetUpdateLst()
        {

            //获取当前版本之后的补丁包
            string ValidateCode = Crypt.Encrypt(Crypt.MD5(UpConfig.Instance.CurrentVersion));
            string Version = Crypt.Encrypt(UpConfig.Instance.CurrentVersion);
            string url = UpConfig.Instance.MainUrl + "/GetPackageList?Version={0}&ValidateCode={1}";
            
            // Crypt.Encrypt already URL-encodes its output, so both values can be inserted into
            // the query as they are.
            url = string.Format(url, Version, ValidateCode);
            return new Serialize().Json2Obj<List<TBFW_UpdatePackage>>(Get(url, out _));

        }
        /// <summary>
        /// 获取单条更新包
        /// </summary>
        /// <param name="RowGuid"></param>
        /// <returns></returns>
        public TBFW_UpdatePackage GetUpdate(string RowGuid)
        {
            string ValidateCode = Crypt.Encrypt(Crypt.MD5(RowGuid));
            string url = UpConfig.Instance.MainUrl + "/GetPackage?RowGuid={0}&ValidateCode={1}";
            url = string.Format(url, Crypt.Encrypt(RowGuid), ValidateCode);

            return new Serialize().Json2Obj<TBFW_UpdatePackage>(Get(url, out _));

        }


        /// <summary>
        /// 获取下载列表
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="Offset"></param>
        /// <param name="Count"></param>
        /// <returns></returns>
        public Block DownLoadPackage(string Path, string Offset, string Count)
        {
            // The hash input is the plain concatenation: Path "a", Offset "0" and Count "1024"
            // hash as "a01024". Each part is then encrypted separately for the URL.
            string ValidateCode = Crypt.Encrypt(Crypt.MD5(Path + Offset + Count));
            string url = UpConfig.Instance.MainUrl + "/DownLoadPackage?Path={0}&Offset={1}&Count={2}&ValidateCode={3}";
            url = string.Format(url, Crypt.Encrypt(Path), Crypt.Encrypt(Offset), Crypt.Encrypt(Count), ValidateCode);
            string str= Get(url, out _);
            // Get returns an empty string on failure, and that case becomes null here instead of a
            // parse attempt.
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }
            return new Serialize().Json2Obj<Block>(str);

        }
    }
}
