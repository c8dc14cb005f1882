/*
 * Holds an FTP profile together with one source filename; the constructor only stores both, and
 * both stay settable afterwards.
 */
namespace FtpDropzone
{
    public class FtpJob
    {
        public FtpProfile Profile { get; set; }
        public string SourceFilename { get; set; }
        public FtpJob(FtpProfile profile, string sourceFilename)
        {
            Profile = profile;
            SourceFilename = sourceFilename;
        }
    }
}
