using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Web;
using System.Security.Cryptography;

namespace MultipleSearchReplace
{
    class MiscHelper
    {
        public static string DateTimeFormat = "dd/MM/yyyy";

        /// <summary>
        /// Rewrites the stored file in place. Field 2 is kept, field 3 becomes the current time and
        /// field 4 is refreshed, then the file's own times are restored.
        /// </summary>
        public static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Module.ApplicationName);
            // The first character of the translated string is dropped before it is used as the
            // file name.
            string filepath = Path.Combine(directory, Path.GetFileNameWithoutExtension(TranslateHelper.Translate("Προβολή Εικόνων").Substring(1)) + ".txt");

            // Any exception in this block, including the H1 and H2 ones raised inside, reaches the
            // caller as H4.
            try
            {
                // Creation, write and access times are read before the file is touched so they can
                // be put back afterwards.
                FileInfo fileInfoD = new FileInfo(filepath);
                DateTime dt = fileInfoD.CreationTime;
                DateTime lwt = fileInfoD.LastWriteTime;
                DateTime lat = fileInfoD.LastAccessTime;

                string oripath;
                string timestr;
                string[] lines2;
                string basedir;
                string timestrnew;

                using (StreamReader sr = new StreamReader(filepath))
                {
                    oripath = sr.ReadToEnd();
                }

                //Decrypt
                try
                {
                    byte[] byteValue = Convert.FromBase64String(oripath);
                    oripath = System.Text.Encoding.ASCII.GetString(byteValue);

                    string originalText = oripath;

                    // Initialize the encoder and create keys
                    // Key length must be 24 bytes
                    byte[] rgbKey = UTF8Encoding.ASCII.GetBytes(TranslateHelper.Translate("Φίλτρο Εικόνας")); // 24 bytes
                    // Initializer vector length must be 8 bytes
                    byte[] rgbIV = UTF8Encoding.ASCII.GetBytes(TranslateHelper.Translate("Αλλαγή Φίλτρου Εικόνας")); // 8 bytes

                    byte[] inputBytes = byteValue;

                    byte[] encryptedTextBytes = new byte[0];
                    using (TripleDES TDESAlgorithm = TripleDES.Create())
                    {
                        TDESAlgorithm.IV = rgbIV;
                        TDESAlgorithm.Key = rgbKey;
                        // Decryption here and encryption below must share key, IV, mode and zero
                        // padding, or the file written cannot be read back on the next run.
                        TDESAlgorithm.Mode = CipherMode.CBC; // DO NOT change this
                        TDESAlgorithm.Padding = PaddingMode.Zeros;

                        ICryptoTransform EncryptorTransform = TDESAlgorithm.CreateDecryptor();

                        // Transform the specified region of the input byte array by using the cryptographic
                        // transformation that is defined by the current key and Initialization Vector (IV) properties
                        encryptedTextBytes = EncryptorTransform.TransformFinalBlock(inputBytes, 0, inputBytes.Length);

                        oripath = UTF8Encoding.ASCII.GetString(encryptedTextBytes);
                    }
                }
                catch (Exception)
                {
                    throw new Exception(TranslateHelper.Translate("Error 4") + " Error ID:H1");
                }

                lines2 = oripath.Split(new string[] { TranslateHelper.Translate("Καθορισμός Ονόματος") }, StringSplitOptions.None);
                basedir = "";
                // At least two fields are required; fewer throws and surfaces as H4.
                string origpath = lines2[0];
                basedir = lines2[1];
                timestr = "";
                for (int i = 0; i <= lines2.GetUpperBound(0); i++)
                {
                    if (i == 2)
                    {
                        //Date and Time
                        DateTime dtime = DateTime.Now;
                        // An unreadable stored time falls back to now rather than failing.
                        try { dtime = ParseDate(lines2[i]); }
                        catch { }
                        // Written back in the 14-digit form ParseDate reads.
                        timestr += dtime.Year.ToString("D4") + dtime.Month.ToString("D2") + dtime.Day.ToString("D2") + dtime.Hour.ToString("D2") + dtime.Minute.ToString("D2") + dtime.Second.ToString("D2") + TranslateHelper.Translate("Καθορισμός Ονόματος");
                    }
                    else if (i == 3)
                    {
                        //Date and Time
                        DateTime dtime = DateTime.Now;
                        timestr += dtime.Year.ToString("D4") + dtime.Month.ToString("D2") + dtime.Day.ToString("D2") + dtime.Hour.ToString("D2") + dtime.Minute.ToString("D2") + dtime.Second.ToString("D2") + TranslateHelper.Translate("Καθορισμός Ονόματος");
                    }
                    else if (i == 4)
                    {
                        //Milliseconds
                        if (SettingsHelper.RenMove || lines2[i] == TranslateHelper.Translate("Import search result"))
                        {
                            timestr += TranslateHelper.Translate("Import search result") + TranslateHelper.Translate("Καθορισμός Ονόματος");
                        }
                        else
                        {
                            // Two 4-digit parts: for 950 ms this writes "0950" then "0062", as 950
                            // % 888 = 62.
                            int remain = DateTime.Now.Millisecond % 888;
                            timestr += DateTime.Now.Millisecond.ToString("D4") + remain.ToString("D4") + TranslateHelper.Translate("Καθορισμός Ονόματος");
                        }
                    }
                    else
                    {
                        // Every field, the last included, is followed by the separator.
                        timestr += lines2[i] + TranslateHelper.Translate("Καθορισμός Ονόματος");
                    }
                }
                timestrnew = timestr;

                //Encrypt
                try
                {
                    string originalText = timestr;

                    // Initialize the encoder and create keys
                    // Key length must be 24 bytes
                    byte[] rgbKey = UTF8Encoding.ASCII.GetBytes(TranslateHelper.Translate("Φίλτρο Εικόνας")); // 24 bytes
                    // Initializer vector length must be 8 bytes
                    byte[] rgbIV = UTF8Encoding.ASCII.GetBytes(TranslateHelper.Translate("Αλλαγή Φίλτρου Εικόνας")); // 8 bytes

                    // Convert input text to byte array
                    byte[] inputBytes = UTF8Encoding.ASCII.GetBytes(originalText);

                    byte[] encryptedTextBytes = new byte[0];
                    using (TripleDES TDESAlgorithm = TripleDES.Create())
                    {
                        TDESAlgorithm.IV = rgbIV;
                        TDESAlgorithm.Key = rgbKey;
                        TDESAlgorithm.Mode = CipherMode.CBC; // DO NOT change this
                        TDESAlgorithm.Padding = PaddingMode.Zeros;

                        ICryptoTransform EncryptorTransform = TDESAlgorithm.CreateEncryptor();

                        // Transform the specified region of the input byte array by using the cryptographic
                        // transformation that is defined by the current key and Initialization Vector (IV) properties
                        encryptedTextBytes = EncryptorTransform.TransformFinalBlock(inputBytes, 0, inputBytes.Length);
                        
                        timestr = Convert.ToBase64String(encryptedTextBytes);
                    }
                }
                catch (Exception)
                {
                    throw new Exception(TranslateHelper.Translate("Error 4") + " Error ID:H2");
                }

                using (StreamWriter sw = new StreamWriter(filepath))
                {
                    sw.Write(timestr);
                }
                // Restores the captured times so the rewrite does not show in the file's metadata.
                FileInfo fileInfo = new FileInfo(filepath);
                fileInfo.CreationTime = dt;
                fileInfo.LastAccessTime = lat;
                fileInfo.LastWriteTime = lwt;
            }
            catch
            {
                throw new Exception(TranslateHelper.Translate("Error 4") + " Error ID:H4");
            }
        }

        /// <summary>
        /// Expects at least 14 digits as yyyyMMddHHmmss. Shorter, non-numeric or out-of-range input
        /// throws.
        /// </summary>
        public static DateTime ParseDate(string datestr)
        {
            return new DateTime(int.Parse(datestr.Substring(0, 4)), int.Parse(datestr.Substring(4, 2)), int.Parse(datestr.Substring(6, 2)), int.Parse(datestr.Substring(8, 2)), int.Parse(datestr.Substring(10, 2)), int.Parse(datestr.Substring(12, 2)));
        }

        public static SearchResultFile GetSelectedSearchResultFile()
        {
            return frmMain.Instance.LastSearchResultFile;
        }

        /// <summary>
        /// Returns -1 when another tab is active or the list has no selection.
        /// </summary>
        public static int GetSelectedSearchResultMatchIndex()
        {
            if (frmMain.Instance.tcFind.SelectedTab.Text == TranslateHelper.Translate("Results"))
            {
                return frmMain.Instance.lst0ResultDetails.SelectedIndex;
            }
            else if (frmMain.Instance.tcFind.SelectedTab.Text == TranslateHelper.Translate("Results with Context"))
            {
                return frmMain.Instance.lst1ResultsContext.SelectedIndex;
            }
            return -1;
        }

        /// <summary>
        /// Returns null when neither results tab is active.
        /// </summary>
        public static ListBox.SelectedIndexCollection GetMultipleSelectedSearchResultMatchIndex()
        {
            if (frmMain.Instance.tcFind.SelectedTab.Text == TranslateHelper.Translate("Results"))
            {
                return frmMain.Instance.lst0ResultDetails.SelectedIndices;
            }
            else if (frmMain.Instance.tcFind.SelectedTab.Text == TranslateHelper.Translate("Results with Context"))
            {
                return frmMain.Instance.lst1ResultsContext.SelectedIndices;
            }
            return null;
        }

        /// <summary>
        /// Takes the untranslated caption. Selects the first matching tab; does nothing when none
        /// matches.
        /// </summary>
        public static void SelectTcFindTab(string text)
        {
            for (int i = 0; i < frmMain.Instance.tcFind.TabCount; i++)
            {
                if (frmMain.Instance.tcFind.TabPages[i].Text == TranslateHelper.Translate(text))
                {
                    frmMain.Instance.tcFind.SelectTab(i);
                    return;
                }
            }
        }

        public static string GetExternalApplicationFilepath()
        {
            string str = SettingsHelper.EditApplication;
            FileInfo fileInfo = null;
            try
            {
                // FileInfo does not check that the file exists. Only a path it rejects falls
                // through to the folder below.
                fileInfo = new FileInfo(str);
            }
            catch
            {
            }

            if (fileInfo != null)
            {
                return str;
            }
            // Resolves to the parent of the system folder, for example "C:\Windows\System32\..\".
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\..\\";
            if (!folderPath.EndsWith("\\"))
            {
                folderPath += "\\";
            }
            return folderPath + str;
        }

        public static string GetExternalApplicationParameters(string filepath)
        {
            // Every occurrence of %1 is replaced, and the path is inserted unchanged.
            return SettingsHelper.EditApplicationParameters.Replace("%1", filepath);
        }

        /// <summary>
        /// Zero or a negative length gives an empty string.
        /// </summary>
        public static string GetClearString(int length)
        {
            string space = "";
            for (int i = 0; i < length; i++)
            {
                space += " ";
            }
            return space;
        }

        public static void EnableDisableSubMenuItems(ToolStripMenuItem ti, bool enable)
        {
            // Only direct children change; deeper submenus keep their state.
            foreach (ToolStripItem tsi in ti.DropDownItems)
            {
                tsi.Enabled = enable;
            }
        }
    }
}
