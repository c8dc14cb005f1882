/*
 * Drives one Logging instance in a fresh temp folder: a write gives a timestamped line, one past
 * MaxFileSize leaves the log in Log_1.txt, and a disabled log writes nothing.
 */
using System;
using System.IO;
using Tools;
using Xunit;

namespace FtpDropzone.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void WritesTimedLinesRollsOverAndStopsWhenDisabled()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            Logging log = new Logging(Path.Combine(folder, "Log.txt"));
            log.MaxFileSize = 100;

            log.WriteToLog("Upload", "short");
            Assert.Matches(@"^\d\d:\d\d:\d\d\.\d{3} Upload short\r?\n$", File.ReadAllText(log.LogFile));

            // At a limit of 100, the 100-character message alone is over it; EndsWith skips its
            // timestamp prefix.
            log.WriteToLog("Upload", new string('x', 100));
            Assert.False(File.Exists(log.LogFile));
            Assert.EndsWith(new string('x', 100) + Environment.NewLine, File.ReadAllText(Path.Combine(folder, "Log_1.txt")));

            log.Enabled = false;
            log.WriteToLog("Upload", "not written");
            Assert.False(File.Exists(log.LogFile));
            Directory.Delete(folder, true);
        }
    }
}
