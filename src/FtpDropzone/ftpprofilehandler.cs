/*
 * Keeps the program's FTP profiles in one shared in-memory list and loads or saves that list as
 * XML. A single lazily created instance, reached through Instance, wraps a List<FtpProfile> and
 * forwards the IList members to it, so callers can add, index, enumerate and remove profiles
 * directly. ConfigFilename has to be set before ReadXML or WriteXML is called, since both open
 * that path. Both catch exceptions, show them in a message box and return false instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;

namespace FtpDropzone
{
    public class FtpProfileHandler : IList<FtpProfile>
    {
        // Singleton
        private static FtpProfileHandler instance = null;

        public string ConfigFilename { get; set; }
        /// <summary>
        /// Created on first access; the lock stops two threads from each building an instance, and
        /// every later call returns the same object.
        /// </summary>
        public static FtpProfileHandler Instance
        {
            get
            {
                lock (singletonlock)
                {
                    if (instance == null)
                    {
                        instance = new FtpProfileHandler();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// ReadXML swaps this for a freshly deserialized list, so an enumerator taken before a
        /// successful read still walks the old one.
        /// </summary>
        private List<FtpProfile> _profileList = new List<FtpProfile>();

        // make constructor private due to singleton pattern
        FtpProfileHandler()
        {
        }

        /// <summary>
        /// Linear scan that returns the first profile whose ProfileName equals the argument by
        /// case-sensitive ordinal comparison, or null if none matches; with duplicate names the
        /// earlier one wins.
        /// </summary>
        public FtpProfile GetProfile(string profileName)
        {
            foreach (FtpProfile profile in _profileList)
            {
                if (profile.ProfileName.Equals(profileName))
                {
                    return profile;
                }
            }

            return null;
        }

        public bool ReadXML()
        {
            try
            {
                // A missing file, which includes an unset ConfigFilename, is not treated as an
                // error: the list stays as it is and false comes back without a message box.
                if (!File.Exists(ConfigFilename))
                    return false;

                XmlSerializer xs = new XmlSerializer(typeof(List<FtpProfile>));
                using (StreamReader xr = new StreamReader(ConfigFilename))
                {
                    // The list is only replaced once deserializing succeeds; on a parse error the
                    // previous list survives, and using closes the reader on that path too.
                    _profileList = (List<FtpProfile>)xs.Deserialize(xr);
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure, such as malformed XML or a file that cannot be opened, is shown to
                // the user and turned into a false return.
                MessageBox.Show(e.Message);
            }
            return false;
        }

        public bool WriteXML()
        {
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<FtpProfile>));
                // StreamWriter creates the file or overwrites its whole content, so the saved XML
                // replaces whatever was there.
                using (StreamWriter xw = new StreamWriter(ConfigFilename))
                {
                    xs.Serialize(xw, _profileList);
                }
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            
            return false;
        }

        /// <summary>
        /// Static so that all callers of Instance share one lock object; static initialization sets
        /// it before Instance first runs.
        /// </summary>
        private static readonly object singletonlock = new object();

        #region IList<FtpProfile> Members

        public void Insert(int index, FtpProfile item)
        {
            _profileList.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _profileList.RemoveAt(index);
        }

        public FtpProfile this[int index]
        {
            get
            {
                return _profileList[index];
            }
            set
            {
                _profileList[index] = value;
            }
        }

        #endregion

        #region ICollection<FtpProfile> Members

        /// <summary>
        /// Null items are silently dropped while duplicates are kept; Insert and the indexer setter
        /// do no such check.
        /// </summary>
        public void Add(FtpProfile item)
        {
            if (item != null)
            {
                _profileList.Add(item);
            }
        }

        public void Clear()
        {
            _profileList.Clear();
        }

        public bool Contains(FtpProfile item)
        {
            return _profileList.Contains(item);
        }

        public int Count
        {
            get { return _profileList.Count; }
        }

        public bool IsReadOnly
        {
            // Always false, so callers may change the list through any of these members.
            get { return false; }
        }

        public bool Remove(FtpProfile item)
        {
            return _profileList.Remove(item);
        }

        #endregion

        #region IEnumerable<FtpProfile> Members

        /// <summary>
        /// Hands out the inner list's enumerator, so adding or removing profiles while enumerating
        /// makes the next MoveNext throw.
        /// </summary>
        public IEnumerator<FtpProfile> GetEnumerator()
        {
            return _profileList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _profileList.GetEnumerator();
        }
        #endregion

        public int IndexOf(FtpProfile item)
        {
            return _profileList.IndexOf(item);
        }

        public void CopyTo(FtpProfile[] array, int arrayIndex)
        {
            _profileList.CopyTo(array, arrayIndex);
        }
    }
}
