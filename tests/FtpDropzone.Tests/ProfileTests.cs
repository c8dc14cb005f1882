/*
 * Tests FtpProfileHandler.Instance through its XML file and through MainForm's drop-down. The
 * constructor gives each test an emptied handler and a fresh temp file name, and Dispose empties
 * the handler again and deletes the file, so no test sees another test's profiles. Profiles are
 * compared by their joined fields, since a read builds new objects.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// FtpProfileHandler.Instance is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FtpDropzone.Tests
{
    public class ProfileTests : IDisposable
    {
        private FtpProfileHandler handler = FtpProfileHandler.Instance;
        /// <summary>
        /// A new GUID for each test, as xUnit builds this class once per test.
        /// </summary>
        private string configFilename = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public ProfileTests()
        {
            handler.Clear();
            handler.ConfigFilename = configFilename;
        }

        public void Dispose()
        {
            handler.Clear();
            File.Delete(configFilename);
        }

        private static FtpProfile MakeProfile(string name, int port)
        {
            FtpProfile profile = new FtpProfile();
            profile.ProfileName = name;
            profile.Host = name + ".example";
            profile.Port = port;
            profile.Username = name + "-user";
            profile.Password = name + "-password";
            profile.RemoteDirectory = name + "/in";
            return profile;
        }

        private static string Fields(FtpProfile profile)
        {
            return String.Join("|", profile.ProfileName, profile.Host, profile.Port, profile.Username, profile.Password, profile.RemoteDirectory);
        }

        [Fact]
        public void WriteThenReadGivesBackEveryField()
        {
            FtpProfile[] profiles = { MakeProfile("one", 2121), MakeProfile("two", 21) };
            handler.Add(profiles[0]);
            handler.Add(profiles[1]);
            Assert.True(handler.WriteXML());
            handler.Clear();

            Assert.True(handler.ReadXML());

            Assert.Equal(profiles.Select(Fields), handler.Select(Fields));
        }

        [Fact]
        public void ReadOfMissingFileKeepsTheList()
        {
            handler.Add(MakeProfile("kept", 21));

            Assert.False(handler.ReadXML());

            Assert.Equal("kept", handler.Single().ProfileName);
        }

        [Fact]
        public void ReadOfBrokenFileLeavesItFreeToSave()
        {
            // An unclosed root element, so ReadXML is expected to return false.
            File.WriteAllText(configFilename, "<ArrayOfFtpProfile>");
            // A Windows Forms timer ticks from the message loop that a modal message box runs, so
            // it can close each box and ReadXML returns instead of waiting for a click.
            using (Timer closer = new Timer())
            {
                // Closes the message boxes that report the errors.
                closer.Tick += delegate { Application.OpenForms[0].Close(); };
                closer.Start();

                Assert.False(handler.ReadXML());
                // The save after the failed read must succeed, so the failed read must leave the
                // file writable.
                Assert.True(handler.WriteXML());
            }
        }

        [Fact]
        public void GetProfileMatchesExactlyAndAddDropsNull()
        {
            FtpProfile alpha = MakeProfile("Alpha", 21);
            handler.Add(alpha);
            // The null is expected to be dropped, leaving one profile.
            handler.Add(null);

            Assert.Same(alpha, handler.Single());
            Assert.Same(alpha, handler.GetProfile("Alpha"));
            // Lookup is exact: a difference in case or a prefix finds nothing.
            Assert.Null(handler.GetProfile("alpha"));
            Assert.Null(handler.GetProfile("Alph"));
        }

        [Fact]
        public void MainFormListsTheSavedProfiles()
        {
            handler.Add(MakeProfile("one", 21));
            handler.Add(MakeProfile("two", 21));
            handler.WriteXML();
            handler.Clear();

            // MainForm's constructor reads the file written above into the cleared handler and
            // fills the drop-down from it.
            using (MainForm form = new MainForm())
            {
                // Found by the Name that MainForm sets; the search descends into the toolbar that
                // holds the box.
                ComboBox profileBox = (ComboBox)form.Controls.Find("profileBox", true).Single();
                Assert.Equal(new[] { "one", "two" }, profileBox.Items.Cast<string>());
            }
        }
    }
}
