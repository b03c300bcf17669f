/*
 * Checks a serial number against a key file of doubles. Equals reads the file, Decode turns the
 * doubles into text fields, and Equals then compares the serial, parses dates and tracks runs
 * under the HKLM Software\BackUps registry key. Most stages run only while m_Status is still 0, so
 * the earliest failure usually sets the code, though the registry checks at the end can still
 * overwrite it. Build must be called before Equals for the check-date tests to run. Afterwards
 * Finish, Update, Release, Undo and Length expose the start date, end date, release text, message
 * and status.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

namespace SinCE
{
    public class MyString
    {
        private readonly string m_Key;

        private string m_CheckDate = "", m_StartDate = "", m_EndDate = "", m_Release = "", m_Message = "";

        /// <summary>
        /// 0 means the check passed; each negative value marks the stage that failed, e.g. -1 for a
        /// missing file and -2 for a read error.
        /// </summary>
        private int m_Status;

        public MyString(string s)
        {
            m_Key = s;
            m_CheckDate = "";
            m_Release = "";
            m_Status = 0;
        }

        /// <summary>
        /// The check date takes part only if it has exactly 10 characters; it is then parsed with
        /// the en-US culture, and any other length skips both check-date tests in Equals.
        /// </summary>
        public void Build(string s)
        {
            m_CheckDate = s;
        }

        public string Finish()
        {
            return m_StartDate;
        }

        public string Update()
        {
            return m_EndDate;
        }

        public string Release()
        {
            return m_Release;
        }

        public string Undo()
        {
            return m_Message;
        }

        public int Length
        {
            get { return m_Status; }
        }

        /// <summary>
        /// Returns true when m_Status ends at 0 or above. The outputs are reset first, so nothing
        /// from an earlier call leaks into this result.
        /// </summary>
        public bool Equals(string serial, string fName)
        {
            RegistryKey registryKey = null;
            m_EndDate = "";
            m_Release = "";
            m_StartDate = "";
            m_Status = 0;
            IFormatProvider culture = new CultureInfo("en-US", true);
            DateTime now = DateTime.Now;
            FileStream fileStream = null;
            BinaryReader binaryReader = null;
            ArrayList arrayList = new ArrayList();
            if (!File.Exists(fName))
            {
                m_Status = -1;
            }
            else
            {
                try
                {
                    fileStream = File.OpenRead(fName);
                    binaryReader = new BinaryReader(fileStream);
                    // The file is read as consecutive 8-byte doubles up to its end; a length that
                    // is not a multiple of 8 makes ReadDouble throw, which gives -2.
                    while (fileStream.Position < fileStream.Length)
                    {
                        arrayList.Add(binaryReader.ReadDouble());
                    }

                    binaryReader.Close();
                    fileStream.Close();
                }
                catch
                {
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }

                    if (binaryReader != null)
                    {
                        binaryReader.Close();
                    }

                    m_Status = -2;
                }
            }

            var array = new string[2];
            if (m_Status == 0)
            {
                try
                {
                    var values = new double[arrayList.Count];
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = (double) arrayList[i];
                    }

                    array = MyString.Decode(values);
                }
                catch
                {
                    m_Status = -3;
                }
            }

            // Field 2 is read below, so fewer than three decoded fields fail with -5.
            if (m_Status == 0 && array.Length < 3)
            {
                m_Status = -5;
            }

            string s = "";
            DateTime t = DateTime.Now;
            if (m_Status == 0)
            {
                // The serial is rebuilt from fields 0 and 2; if it is exactly one character longer
                // than the given serial, its last character is dropped before comparing.
                s = array[0] + array[2];
                if (s.Length - serial.Length == 1)
                {
                    s = s.Substring(0, s.Length - 1);
                }

                try
                {
                    // Dots are inserted after the second and fourth characters, e.g. "aabbcccc"
                    // becomes "aa.bb.cccc", before parsing; a short or unparsable field gives -6.
                    string id = array[1];
                    string first = id.Substring(0, 2);
                    string second = id.Substring(2, 2);
                    string rest = id.Substring(4);
                    m_StartDate = first + "." + second + "." + rest;
                    t = DateTime.Parse(m_StartDate, culture);
                }
                catch
                {
                    m_Status = -6;
                }
            }

            // A fourth field, when present, becomes the end date, reformatted with the same dot
            // insertion.
            if (m_Status == 0 && array.Length > 3)
            {
                m_EndDate = array[3];
                string first = m_EndDate.Substring(0, 2);
                string second = m_EndDate.Substring(2, 2);
                string rest = m_EndDate.Substring(4);
                m_EndDate = first + "." + second + "." + rest;
            }

            if (m_Status == 0)
            {
                try
                {
                    registryKey = Registry.LocalMachine.OpenSubKey("Software\\BackUps", true);
                }
                catch
                {
                }

                // If the key cannot be opened it is created and seeded with a zero profile entry
                // and a LastExec just before the current time.
                if (registryKey == null && m_Status == 0)
                {
                    try
                    {
                        registryKey = Registry.LocalMachine.CreateSubKey("Software\\BackUps");
                        registryKey?.SetValue("Profile" + array[0], 0, RegistryValueKind.QWord);
                        registryKey?.SetValue("LastExec", now.Ticks - 1000L, RegistryValueKind.QWord);
                    }
                    catch
                    {
                    }
                }

                // For a matching serial t becomes the start date plus one day; once the current
                // time is past t, the profile entry stores t and the status becomes -12. A serial
                // that does not match gives -13.
                if (s == serial)
                {
                    try
                    {
                        t = t.AddDays(1.0);
                    }
                    catch (Exception)
                    {
                    }

                    if (now > t)
                    {
                        registryKey = Registry.LocalMachine.OpenSubKey("Software\\BackUps", true);
                        registryKey?.SetValue("Profile" + array[0], t.Ticks, RegistryValueKind.QWord);

                        m_Status = -12;
                    }
                }
                else
                {
                    m_Status = -13;
                }
            }

            // With both dates present, a check date later than the end date plus one day fails
            // with -8.
            if (m_Status == 0 && m_CheckDate.Length == 10 && m_EndDate.Length == 10)
            {
                var checkDate = DateTime.Parse(m_CheckDate, culture);
                var endDate = DateTime.Parse(m_EndDate, culture);
                try
                {
                    endDate = endDate.AddDays(1.0);
                }
                catch (Exception)
                {
                }

                if (checkDate > endDate)
                {
                    m_Status = -8;
                }
            }

            if (m_Status == 0 && array.Length > 4)
            {
                string releaseText = array[4];
                if (releaseText.Length >= 10)
                {
                    m_Release = releaseText.Substring(0, 9).Replace("\u0012", "");
                }
            }

            // A check date more than one day ahead of the current time gives -15.
            if (m_Status == 0 && m_CheckDate.Length == 10)
            {
                var checkDate = DateTime.Parse(m_CheckDate, culture);
                try
                {
                    checkDate = checkDate.AddDays(-1.0);
                }
                catch (Exception)
                {
                }

                if (checkDate > now)
                {
                    m_Status = -15;
                }
            }

            // These checks run whenever the key is open, even after an earlier failure. A nonzero
            // profile entry earlier than t is cleared, otherwise the status becomes -12. A stored
            // LastExec later than the current time gives -10, and LastExec is then updated to the
            // current time.
            if (registryKey != null)
            {
                long profileTicks = Convert.ToInt64(registryKey.GetValue("Profile" + array[0]));
                if (profileTicks != 0L)
                {
                    if (new DateTime(profileTicks) < t)
                    {
                        registryKey.SetValue("Profile" + array[0], 0, RegistryValueKind.QWord);
                    }
                    else
                    {
                        m_Status = -12;
                    }
                }

                long lastExecTicks = Convert.ToInt64(registryKey.GetValue("LastExec"));
                if (lastExecTicks != 0L && new DateTime(lastExecTicks) > now)
                {
                    m_Status = -10;
                }

                registryKey.SetValue("LastExec", now.Ticks, RegistryValueKind.QWord);
                registryKey.Close();
            }

            // The message depends on the final status: -9, -10 and -15 share one text, -12 has its
            // own, and any other negative code gets a general text.
            m_Message = "";
            if (m_Status == -9 || m_Status == -10 || m_Status == -15)
            {
                m_Message = "Тестовый период истек";
            }
            else if (m_Status == -12)
            {
                m_Message = "Тестовый период истек или не задан как тестовый";
            }
            else if (m_Status < 0)
            {
                m_Message = "Серийный номер устарел или он задан неверно";
            }

            return m_Status >= 0;
        }

        /// <summary>
        /// Each loop step consumes two consecutive values, sending the first into the front half of
        /// the result and the second into the back half through Acos, scaling and rounding. With an
        /// odd count the last value is unused.
        /// </summary>
        private static string[] Decode(double[] values)
        {
            var array = new double[values.Length];
            int index = 0;
            for (int i = 0; i < values.Length / 2; i++)
            {
                array[i] = Math.Round(Math.Acos(values[index++] / 10.0 / Math.PI) * 219.0 / Math.PI - 1.0, 0);
                array[i + values.Length / 2] = Math.Round(
                    Math.Acos(values[index++] / 10.0 / Math.PI) * 134.0 / Math.PI - 1.0, 0);
            }

            string text = "";
            int pos;
            for (pos = 0; pos < array.Length - 2; pos++)
            {
                text += ((char) (byte) array[pos + 1]).ToString();
            }

            return text.Split('\u0017');
        }
    }
}
