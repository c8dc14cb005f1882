using System;
using System.IO;
using System.Net;
using Tools;

namespace FtpDropzone
{
    /// <summary>
    /// Uploads FtpJobs to their profiles' FTP servers and logs each result.
    /// </summary>
    public class FtpUploader
    {
        private Logging log;

        public FtpUploader(Logging log)
        {
            this.log = log;
        }

        /// <summary>
        /// Uploads the job's file into the profile's RemoteDirectory and returns its status line,
        /// "file -> profile: reply" or "file -> profile: failed: error"; it throws nothing.
        /// </summary>
        public string Upload(FtpJob job)
        {
            FtpProfile profile = job.Profile;
            string filename = Path.GetFileName(job.SourceFilename);
            string result;
            try
            {
                byte[] data = File.ReadAllBytes(job.SourceFilename);
                string path = String.Format("{0}/{1}", profile.RemoteDirectory, filename).TrimStart('/');
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(String.Format("ftp://{0}:{1}/{2}", profile.Host, profile.Port, path));
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.Credentials = new NetworkCredential(profile.Username, profile.Password);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    result = response.StatusDescription.Trim();
                }
            }
            catch (Exception e)
            {
                result = "failed: " + e.Message;
            }

            string line = String.Format("{0} -> {1}: {2}", filename, profile.ProfileName, result);
            log.WriteToLog("Upload", line);
            return line;
        }
    }
}
