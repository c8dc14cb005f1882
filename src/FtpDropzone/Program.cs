/*
 * Starts the Windows Forms app: it points the shared profile store at FtpProfiles.xml beside the
 * executable, then runs the main form.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace FtpDropzone
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            FtpProfileHandler.Instance.ConfigFilename = Path.Combine(Application.StartupPath, "FtpProfiles.xml");
            Application.Run(new MainForm());
        }
    }
}
