/*
 * Writes two unique lines through Log2.InsertLog. Both are expected in that day's file under
 * updatelog beside the startup path, named by the short date with slashes turned into dashes. Each
 * line must end in CRLF, with the second line last.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TBFWToolUpdate.Bizlogic;
using Xunit;

namespace TBFWToolUpdate.Bizlogic.Tests
{
    public class Log2Tests
    {
        [Fact]
        public void LinesAreAddedToTheEndOfTheDaysFile()
        {
            string first = "测试 " + Guid.NewGuid();
            string line = "测试 " + Guid.NewGuid();

            Log2.InsertLog(first);
            Log2.InsertLog(line);

            string file = Path.Combine(Application.StartupPath, "updatelog", DateTime.Now.ToShortDateString().Replace('/', '-') + ".txt");
            string text = File.ReadAllText(file);
            Assert.Contains(first + "\r\n", text);
            Assert.EndsWith(line + "\r\n", text);
        }
    }
}
