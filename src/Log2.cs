/*
 * Appends a timestamped line to a per-day text file in an updatelog folder beside the executable,
 * and creates the folder and the file when they are missing.
 */
using System;
using System.Linq;
using System.Text;

using System.IO;
using System.Windows.Forms;

namespace TBFWToolUpdate.Bizlogic
{
    public class Log2
    {
        public static void InsertLog(string info)
        {
            string message = string.Format("{0}：{1}\r\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), info);
            string fileName = DateTime.Now.ToShortDateString() + ".txt";
            string fileDir = Application.StartupPath;
            fileDir += "\\updatelog";
            if (!Directory.Exists(fileDir))//文件夹不存在
            {
                Directory.CreateDirectory(fileDir);
            }

            // The short date can contain '/', which is a path separator, so each one becomes '-'
            // before it is used as a file name.
            fileDir = fileDir + "\\" + fileName.Replace('/', '-');
            if (!File.Exists(fileDir))
            {
                File.Create(fileDir).Close();
            }
            // The message is encoded with the system default code page, not UTF-8.
            FileStream fileStream = new FileStream(fileDir, FileMode.Append, FileAccess.Write);
            //获取写入数据字符
            byte[] buffer = Encoding.Default.GetBytes(message);
            //写入
            fileStream.Write(buffer, 0, buffer.Length);
            fileStream.Close();
        }
    }
}
