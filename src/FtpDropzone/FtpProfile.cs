namespace FtpDropzone
{
    /// <summary>
    /// One FTP server that dropped files are uploaded to, kept in FtpProfiles.xml by
    /// FtpProfileHandler. An empty RemoteDirectory means the login folder.
    /// </summary>
    public class FtpProfile
    {
        public string ProfileName { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string RemoteDirectory { get; set; }

        public FtpProfile()
        {
            Port = 21;
            RemoteDirectory = "";
        }
    }
}
