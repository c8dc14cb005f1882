/*
 * Uploads real files through FtpUploader to a pyftpdlib server that FtpServerFixture starts once
 * for the test class and stops afterwards. Each test instance has its own temp folder for source
 * files and the log. A success is checked by the 226 reply, the file contents under the server's
 * Root and the logged line; a wrong password by a failed line and no file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Tools;
using Xunit;

namespace FtpDropzone.Tests
{
    /// <summary>
    /// A real FTP server (Debian's python3-pyftpdlib) on a free port of 127.0.0.1, writing into a
    /// temp folder, for as long as the tests of one class run.
    /// </summary>
    public class FtpServerFixture : IDisposable
    {
        public string Root { get; private set; }
        public int Port { get; private set; }
        private Process server;

        public FtpServerFixture()
        {
            Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // Port 0 lets the system choose a free port; the listener is stopped at once to hand
            // that port to the server.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // -w allows writes, -d serves Root, and -u/-P set the one login that MakeProfile uses.
            ProcessStartInfo start = new ProcessStartInfo("/usr/bin/python3",
                String.Format("-m pyftpdlib -i 127.0.0.1 -p {0} -w -d {1} -u user -P secret", Port, Root));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            server = Process.Start(start);
            // Reading both redirected streams keeps their pipes from filling and stalling the
            // server.
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();

            // Waits up to ten seconds for the server to answer.
            for (int tries = 1; ; tries++)
            {
                // The when filter lets the 100th SocketException escape, so a server that never
                // listens fails the fixture; 100 tries of 100 ms make the ten seconds.
                try
                {
                    new TcpClient("127.0.0.1", Port).Close();
                    return;
                }
                catch (SocketException) when (tries < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            // The process must be gone before its Root is deleted.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(Root, true);
        }
    }

    public class UploadTests : IClassFixture<FtpServerFixture>, IDisposable
    {
        private FtpServerFixture server;
        private string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private Logging log;

        public UploadTests(FtpServerFixture server)
        {
            this.server = server;
            log = new Logging(Path.Combine(folder, "Log.txt"));
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// RemoteDirectory stays empty, so for a.txt Upload builds "/a.txt", trims it to "a.txt",
        /// and the file lands directly in Root.
        /// </summary>
        private FtpProfile MakeProfile(string password)
        {
            FtpProfile profile = new FtpProfile();
            profile.ProfileName = "local";
            profile.Host = "127.0.0.1";
            profile.Port = server.Port;
            profile.Username = "user";
            profile.Password = password;
            return profile;
        }

        private string MakeFile(string name, string text)
        {
            string filename = Path.Combine(folder, name);
            File.WriteAllText(filename, text);
            return filename;
        }

        [Fact]
        public void UploadsEachFileAndLogsItsLine()
        {
            FtpUploader uploader = new FtpUploader(log);
            FtpProfile profile = MakeProfile("secret");

            string first = uploader.Upload(new FtpJob(profile, MakeFile("a.txt", "first file")));
            string second = uploader.Upload(new FtpJob(profile, MakeFile("b.txt", "second file")));

            // 226 is the FTP reply for a completed transfer; the server's text after it is not
            // checked.
            Assert.StartsWith("a.txt -> local: 226", first);
            Assert.StartsWith("b.txt -> local: 226", second);
            Assert.Equal("first file", File.ReadAllText(Path.Combine(server.Root, "a.txt")));
            Assert.Equal("second file", File.ReadAllText(Path.Combine(server.Root, "b.txt")));
            string logged = File.ReadAllText(log.LogFile);
            // Upload logs its line under the category Upload, so the log holds this text after the
            // timestamp.
            Assert.Contains("Upload " + first, logged);
            Assert.Contains("Upload " + second, logged);
        }

        [Fact]
        public void WrongPasswordGivesAFailedLine()
        {
            // The refused login throws inside Upload, which turns it into the failed line.
            string line = new FtpUploader(log).Upload(new FtpJob(MakeProfile("wrong"), MakeFile("c.txt", "never sent")));

            Assert.StartsWith("c.txt -> local: failed: ", line);
            Assert.False(File.Exists(Path.Combine(server.Root, "c.txt")));
            Assert.Contains("Upload " + line, File.ReadAllText(log.LogFile));
        }
    }
}
