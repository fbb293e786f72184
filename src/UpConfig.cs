/*
 * Holds the update service URL and the installed version, read from UpConfig.xml in the
 * application base directory when Instance is first used. The fields stay writable at run time.
 */
using System;
using System.IO;

namespace TBFWToolUpdate.Bizlogic
{
    /// <summary>
    /// 更新配置，读自程序旁的 UpConfig.xml
    /// </summary>
    public class UpConfig
    {
        /// <summary>
        /// 更新服务的地址，末尾不带斜杠
        /// </summary>
        public string MainUrl;

        /// <summary>
        /// 当前安装的版本
        /// </summary>
        public string CurrentVersion;

        public static UpConfig Instance { get; } = new Serialize().DeserializeXmlString<UpConfig>(
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpConfig.xml")));
    }
}
