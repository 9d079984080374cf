using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;

namespace Radian.License
{
    /// <summary>
    /// The licence state: a trial of 30 days from the first use, or a serial that the licence
    /// server accepted. Both are kept in one file beside Radian.cfg: the day of first use on the
    /// first line, the accepted serial on the second.
    /// </summary>
    public class Verifier
    {
        #region Variables
        private const int c_TrialDays = 30;
        private const string c_DateFormat = "yyyy-MM-dd";

        private static Verifier s_Instance;

        private readonly string m_File;
        private readonly string m_Server;
        private bool? m_Verified;
        private bool? m_SerialAccepted;
        #endregion

        #region Properties
        /// <summary>
        /// The program's verifier: its file in CommonApplicationData\Radian, its server from the
        /// "LicenseServer" setting.
        /// </summary>
        public static Verifier Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new Verifier(
                        Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Radian"), "Radian.lic"),
                        ConfigurationManager.AppSettings["LicenseServer"]);
                }
                return s_Instance;
            }
        }
        #endregion

        #region Constructor
        public Verifier(string file, string server)
        {
            m_File = file;
            m_Server = server;
        }
        #endregion

        #region Methods
        /// <summary>
        /// An accepted serial or trial days left, worked out once and kept.
        /// </summary>
        public bool CachedVerify()
        {
            if (m_Verified == null)
            {
                m_Verified = IsSerialSet() || GetNumDaysLeft() > 0;
            }
            return m_Verified.Value;
        }

        /// <summary>
        /// Whether the licence server accepts the stored serial, asked once and kept.
        /// </summary>
        public bool IsSerialSet()
        {
            if (m_SerialAccepted == null)
            {
                string serial = ReadLine(1);
                m_SerialAccepted = !string.IsNullOrEmpty(serial) && Ask(serial);
            }
            return m_SerialAccepted.Value;
        }

        /// <summary>
        /// The trial days left, counted from the recorded first use; the whole trial before it.
        /// </summary>
        public int GetNumDaysLeft()
        {
            string firstUse = ReadLine(0);
            if (string.IsNullOrEmpty(firstUse))
            {
                return c_TrialDays;
            }

            DateTime day = DateTime.ParseExact(firstUse, c_DateFormat, CultureInfo.InvariantCulture);
            return Math.Max(0, c_TrialDays - (DateTime.Today - day).Days);
        }

        /// <summary>
        /// Records today as the day of first use, once.
        /// </summary>
        public void SetUsed()
        {
            if (string.IsNullOrEmpty(ReadLine(0)))
            {
                Write(DateTime.Today.ToString(c_DateFormat, CultureInfo.InvariantCulture), ReadLine(1));
            }
        }

        /// <summary>
        /// Asks the licence server about the serial and stores it only when accepted. An empty
        /// serial is refused without asking.
        /// </summary>
        public bool SetSerial(string serial)
        {
            if (string.IsNullOrEmpty(serial) || !Ask(serial))
            {
                return false;
            }

            Write(ReadLine(0), serial);
            m_SerialAccepted = true;
            m_Verified = null;
            return true;
        }

        /// <summary>
        /// GET address?serial=...; only the answer "valid" accepts, anything else or no answer
        /// refuses.
        /// </summary>
        private bool Ask(string serial)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    string answer = client.DownloadString(m_Server + "?serial=" + Uri.EscapeDataString(serial));
                    return answer.Trim() == "valid";
                }
            }
            catch (WebException)
            {
                return false;
            }
        }

        private string ReadLine(int index)
        {
            if (!File.Exists(m_File))
            {
                return null;
            }

            string[] lines = File.ReadAllLines(m_File);
            return index < lines.Length ? lines[index] : null;
        }

        private void Write(string firstUse, string serial)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_File));
            File.WriteAllLines(m_File, new[] { firstUse ?? string.Empty, serial ?? string.Empty });
        }
        #endregion
    }
}
