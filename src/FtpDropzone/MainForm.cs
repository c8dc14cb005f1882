using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Tools;

namespace FtpDropzone
{
    /// <summary>
    /// The main window: a drop-down of the profiles with New, Delete and Save, the selected
    /// profile's fields in a PropertyGrid, and the drop zone with its list of status lines.
    /// </summary>
    public class MainForm : Form
    {
        private ComboBox profileBox = new ComboBox();
        private PropertyGrid profileGrid = new PropertyGrid();
        private Label dropLabel = new Label();
        private ListBox statusList = new ListBox();
        private FtpUploader uploader = new FtpUploader(new Logging(Path.Combine(Application.StartupPath, "Log.txt")));

        public MainForm()
        {
            Text = "FtpDropzone";
            ClientSize = new Size(640, 400);

            profileBox.Name = "profileBox";
            profileBox.DropDownStyle = ComboBoxStyle.DropDownList;
            profileBox.Width = 200;
            profileBox.SelectedIndexChanged += delegate { profileGrid.SelectedObject = SelectedProfile; };
            FlowLayoutPanel toolbar = new FlowLayoutPanel();
            toolbar.Dock = DockStyle.Top;
            toolbar.Height = 32;
            toolbar.Controls.Add(profileBox);
            toolbar.Controls.Add(MakeButton("New", delegate
            {
                FtpProfile profile = new FtpProfile();
                profile.ProfileName = "New profile";
                FtpProfileHandler.Instance.Add(profile);
                FillProfiles(FtpProfileHandler.Instance.Count - 1);
            }));
            toolbar.Controls.Add(MakeButton("Delete", delegate
            {
                FtpProfileHandler.Instance.Remove(SelectedProfile);
                FillProfiles(profileBox.SelectedIndex);
            }));
            toolbar.Controls.Add(MakeButton("Save", delegate { FtpProfileHandler.Instance.WriteXML(); }));

            profileGrid.Dock = DockStyle.Left;
            profileGrid.Width = 280;
            // A rename shows in the drop-down.
            profileGrid.PropertyValueChanged += delegate { FillProfiles(profileBox.SelectedIndex); };

            dropLabel.Text = "Drop files here";
            dropLabel.TextAlign = ContentAlignment.MiddleCenter;
            dropLabel.BorderStyle = BorderStyle.FixedSingle;
            dropLabel.Dock = DockStyle.Top;
            dropLabel.Height = 120;
            statusList.Dock = DockStyle.Fill;
            foreach (Control dropZone in new Control[] { dropLabel, statusList })
            {
                dropZone.AllowDrop = true;
                dropZone.DragEnter += OnDragEnter;
                dropZone.DragDrop += OnDragDrop;
            }

            // Docking lays out the last added first, so the filling list comes first.
            Controls.AddRange(new Control[] { statusList, dropLabel, profileGrid, toolbar });

            FtpProfileHandler.Instance.ReadXML();
            FillProfiles(0);
        }

        /// <summary>
        /// The profile whose name is selected in the drop-down, or null.
        /// </summary>
        private FtpProfile SelectedProfile
        {
            get { return FtpProfileHandler.Instance.GetProfile(profileBox.SelectedItem as string); }
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Uploads each dropped file under the selected profile off the UI thread, adding its status
        /// line to the list when done.
        /// </summary>
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            FtpProfile profile = SelectedProfile;
            if (profile == null)
            {
                MessageBox.Show("Please select or create a profile first.");
                return;
            }
            foreach (string filename in (string[])e.Data.GetData(DataFormats.FileDrop))
            {
                FtpJob job = new FtpJob(profile, filename);
                ThreadPool.QueueUserWorkItem(delegate
                {
                    string line = uploader.Upload(job);
                    BeginInvoke(new Action(delegate { statusList.Items.Add(line); }));
                });
            }
        }

        private static Button MakeButton(string text, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Refills the drop-down with the profiles' names and selects the one at index, or the last.
        /// </summary>
        private void FillProfiles(int index)
        {
            profileBox.Items.Clear();
            foreach (FtpProfile profile in FtpProfileHandler.Instance)
            {
                profileBox.Items.Add(profile.ProfileName);
            }
            profileBox.SelectedIndex = Math.Min(index, profileBox.Items.Count - 1);
            profileGrid.SelectedObject = SelectedProfile;
        }
    }
}
