/*
 * Checks LogFile end to end in a temporary folder. KillLog removes dated logs past the given age,
 * and WriteLog keeps only messages within the level and formats them. Files are named by prefix,
 * key, date and a two-digit number.
 */
using System;
using System.IO;
using TelroNia;
using Xunit;

namespace Tests
{
    public class LogFileTests
    {
        [Fact]
        public void WritesLinesUpToTheLevelIntoDatedFilesAndKillsOldOnes()
        {
            string dir = Path.Combine(Path.GetTempPath(), "logfile" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Only the first name carries a date, one more than 30 days old; the second has
                // none and must survive KillLog.
                string old = Path.Combine(dir, "F75Key2000010101.log"), other = Path.Combine(dir, "F75KeyNotADate1.log");
                File.WriteAllText(old, "old");
                File.WriteAllText(other, "other");
                LogFile log = new LogFile();
                log.Initilize("F75", "Key", dir);
                log.KillLog(30);
                Assert.False(File.Exists(old));
                Assert.True(File.Exists(other));

                log.WriteLog(LogFile.enLogLevel.Warning, "kept {0}", 1);
                // With the level Initilize leaves in force, Warning is written and Information is
                // not.
                log.WriteLog(LogFile.enLogLevel.Information, "dropped");
                string text = File.ReadAllText(Path.Combine(dir, "F75Key" + DateTime.Now.ToString("yyyyMMdd") + "01.log"));
                Assert.Contains("(Key) [", text);
                Assert.Contains("kept 1", text);
                Assert.DoesNotContain("dropped", text);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
