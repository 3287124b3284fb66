using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace MultipleSearchReplace
{
    /// <summary>
    /// Application settings. Each assignment is written to the settings file at once, so values
    /// set by the options window persist across runs. The same file holds Properties.Settings,
    /// which that class writes only on Save().
    /// </summary>
    class SettingsHelper
    {
        private const int MAX_RECENT_PROJECTS = 10;

        private static Dictionary<string, string> values = new Dictionary<string, string>();

        static SettingsHelper()
        {
            Initialize();
        }

        /// <summary>
        /// The settings file: "settings.xml" in a folder named after the application under the
        /// user's application data folder (under Mono, $XDG_CONFIG_HOME or ~/.config).
        /// </summary>
        public static string SettingsFilePath
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Module.ApplicationName);
                return Path.Combine(folder, "settings.xml");
            }
        }

        /// <summary>
        /// Reads the settings file again. A missing or unreadable file leaves every setting at
        /// its default.
        /// </summary>
        public static void Initialize()
        {
            Dictionary<string, string> loaded = new Dictionary<string, string>();
            try
            {
                if (File.Exists(SettingsFilePath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.PreserveWhitespace = true;
                    doc.Load(SettingsFilePath);
                    foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                    {
                        if (node is XmlElement)
                        {
                            loaded[node.Name] = node.InnerText;
                        }
                    }
                }
            }
            catch (Exception)
            {
                loaded = new Dictionary<string, string>();
            }
            values = loaded;
        }

        public static string BackupFilesExtension
        {
            get { return GetString("BackupFilesExtension", ".bak"); }
            set { SetValue("BackupFilesExtension", value); }
        }

        public static bool KeepBackupFiles
        {
            get { return GetBool("KeepBackupFiles", true); }
            set { SetValue("KeepBackupFiles", value.ToString()); }
        }

        public static bool DoNotSearchBackupFiles
        {
            get { return GetBool("DoNotSearchBackupFiles", true); }
            set { SetValue("DoNotSearchBackupFiles", value.ToString()); }
        }

        /// <summary>
        /// "System's Default" (the marker frmOptions and SearchProject use) or a code page number
        /// such as "65001".
        /// </summary>
        public static string DefaultEncodingCodePage
        {
            get { return GetString("DefaultEncodingCodePage", "System's Default"); }
            set { SetValue("DefaultEncodingCodePage", value); }
        }

        public static bool DefaultEncodingAutoDetect
        {
            get { return GetBool("DefaultEncodingAutoDetect", true); }
            set { SetValue("DefaultEncodingAutoDetect", value.ToString()); }
        }

        /// <summary>
        /// The program that edits a file outside, and its parameters, where "%1" stands for the
        /// file path.
        /// </summary>
        public static string EditApplication
        {
            get { return GetString("EditApplication", Path.DirectorySeparatorChar == '\\' ? "notepad.exe" : "xdg-open"); }
            set { SetValue("EditApplication", value); }
        }

        public static string EditApplicationParameters
        {
            get { return GetString("EditApplicationParameters", "\"%1\""); }
            set { SetValue("EditApplicationParameters", value); }
        }

        /// <summary>
        /// 0 Windows (CRLF), 1 Unix (LF), 2 Mac (CR), as the options window's radio buttons. The
        /// default follows the system the program runs on.
        /// </summary>
        public static int NewLineCharacterInt
        {
            get { return GetInt("NewLineCharacterInt", Environment.NewLine == "\n" ? 1 : 0); }
            set { SetValue("NewLineCharacterInt", value.ToString()); }
        }

        public static string NewLineCharacter
        {
            get
            {
                if (NewLineCharacterInt == 1) return "\n";
                if (NewLineCharacterInt == 2) return "\r";
                return "\r\n";
            }
        }

        public static bool ReplaceEscapeSequences
        {
            get { return GetBool("ReplaceEscapeSequences", false); }
            set { SetValue("ReplaceEscapeSequences", value.ToString()); }
        }

        public static int NumberOfContextLines
        {
            get { return GetInt("NumberOfContextLines", 2); }
            set { SetValue("NumberOfContextLines", value.ToString()); }
        }

        public static bool RenMove
        {
            get { return GetBool("RenMove", false); }
            set { SetValue("RenMove", value.ToString()); }
        }

        /// <summary>
        /// Puts the project first in the recent projects list (one path a line, newest first, at
        /// most MAX_RECENT_PROJECTS) and saves it.
        /// </summary>
        public static void SaveRecentProject(string filepath)
        {
            List<string> projects = new List<string>(GetString("RecentProjects", "").Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            projects.Remove(filepath);
            projects.Insert(0, filepath);
            if (projects.Count > MAX_RECENT_PROJECTS)
            {
                projects.RemoveRange(MAX_RECENT_PROJECTS, projects.Count - MAX_RECENT_PROJECTS);
            }
            SetValue("RecentProjects", string.Join("\n", projects.ToArray()));
        }

        /// <summary>
        /// The encoding to read files with: the project's own when it does not use the
        /// application settings, otherwise the application's.
        /// </summary>
        public static Encoding GetSearchDefaultEncoding()
        {
            if (SearchProject.Instance != null && !SearchProject.Instance.UseApplicationDefaultEncoding)
            {
                return SearchProject.Instance.DefaultEncoding;
            }
            if (DefaultEncodingCodePage == "System's Default")
            {
                // Mono's default is UTF-8 with a byte order mark, which a replace would add to
                // files that had none.
                return Encoding.Default is UTF8Encoding ? new UTF8Encoding(false) : Encoding.Default;
            }
            return Encoding.GetEncoding(int.Parse(DefaultEncodingCodePage));
        }

        public static bool GetSearchDefaultEncodingAutoDetect()
        {
            if (SearchProject.Instance != null && !SearchProject.Instance.UseApplicationDefaultEncoding)
            {
                return SearchProject.Instance.DefaultEncodingAutoDetect;
            }
            return DefaultEncodingAutoDetect;
        }

        internal static string GetString(string name, string defaultValue)
        {
            string value;
            if (values.TryGetValue(name, out value)) return value;
            return defaultValue;
        }

        internal static bool GetBool(string name, bool defaultValue)
        {
            bool value;
            if (bool.TryParse(GetString(name, ""), out value)) return value;
            return defaultValue;
        }

        internal static int GetInt(string name, int defaultValue)
        {
            int value;
            if (int.TryParse(GetString(name, ""), out value)) return value;
            return defaultValue;
        }

        private static void SetValue(string name, string value)
        {
            Dictionary<string, string> changed = new Dictionary<string, string>();
            changed[name] = value;
            SaveValues(changed);
        }

        /// <summary>
        /// Stores the given values with all others already known and rewrites the file, one
        /// element a setting: &lt;Settings&gt;&lt;Name&gt;value&lt;/Name&gt;...&lt;/Settings&gt;.
        /// If the file cannot be written, the values are kept for this run only.
        /// </summary>
        internal static void SaveValues(Dictionary<string, string> changed)
        {
            foreach (KeyValuePair<string, string> kv in changed)
            {
                values[kv.Key] = kv.Value;
            }

            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(SettingsFilePath));

                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("Settings");
                doc.AppendChild(root);
                foreach (KeyValuePair<string, string> kv in values)
                {
                    XmlElement element = doc.CreateElement(kv.Key);
                    element.InnerText = kv.Value;
                    root.AppendChild(element);
                }

                XmlWriterSettings xws = new XmlWriterSettings();
                xws.Indent = true;
                xws.Encoding = new UTF8Encoding(false);
                using (XmlWriter xw = XmlWriter.Create(SettingsFilePath, xws))
                {
                    doc.Save(xw);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
