using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Tools
{
    public class Logging
    {
        private static string DEFAULT_LOG_FILENAME = "Log.txt";
        private static string DEFAULT_TIME_FORMAT = "HH:mm:ss.fff";
        /// <summary>
        /// Gets or sets the logfile's path and filename
        /// </summary>
        public string LogFile { get; set; }
        /// <summary>
        /// Gets or sets the maximum file size of the logfile in bytes
        /// </summary>
        public long MaxFileSize { get; set; }
        /// <summary>
        /// Gets or sets the timeformat used for entries in the logfile
        /// </summary>
        public string TimeFormat { get; set; }
        /// <summary>
        /// Defines whether file logging is enabled or not. When disabled, no file operations will be done.
        /// </summary>
        public bool Enabled { get; set; }

        public Logging()
        {
            LogFile = DEFAULT_LOG_FILENAME;
            MaxFileSize = 1048576; // 1 MB
            TimeFormat = DEFAULT_TIME_FORMAT;
            Enabled = true;
        }
        public Logging(string logfile)
        {
            LogFile = logfile;
            MaxFileSize = 1048576; // 1 MB
            TimeFormat = DEFAULT_TIME_FORMAT;
            Enabled = true;
        }

        public void WriteToLog(string message)
        {
            WriteToLog("-",message);
        }
        
        /// <summary>
        /// Each line is "time component message"; a write failure is swallowed so logging never
        /// breaks the caller.
        /// </summary>
        public void WriteToLog(string component, string message)
        {
            if (!Enabled)
                return;

            // The lock is static, so all Logging instances serialize writes, even to different
            // files.
            lock (locker)
            {
                try
                {
                    long position;
                    using (FileStream fs = new FileStream(LogFile, FileMode.Append))
                    {
                        byte[] buffer = Encoding.UTF8.GetBytes(String.Format("{0} {1} {2}{3}", DateTime.Now.ToString(TimeFormat), component, message, Environment.NewLine));
                        fs.Write(buffer, 0, buffer.Length);
                        // The position after appending equals the file size, so no separate size
                        // lookup is needed.
                        position = fs.Position;
                    }

                    // Zero means no size limit.
                    if (MaxFileSize != 0)
                    {
                        if (position >= MaxFileSize)
                        {
                            FileInfo fi = new FileInfo(LogFile);
                            // Only one old generation is kept: "Log.txt" rolls to "Log_1.txt",
                            // replacing any earlier one.
                            string oldfile = Path.GetFileNameWithoutExtension(LogFile) + "_1" + fi.Extension;
                            string oldfilewithpath = Path.Combine(fi.DirectoryName, oldfile);

                            // Each step fails independently; if the move fails the log just keeps
                            // growing and retries on the next write.
                            try { File.Delete(oldfilewithpath); }
                            catch (Exception) { }
                            try { File.Move(LogFile, oldfilewithpath); }
                            catch (Exception) { }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private static readonly object locker = new object();

    }
}
