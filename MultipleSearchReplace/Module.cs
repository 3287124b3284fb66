using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    class Module
    {
        /// <summary>
        /// The product's name, spelt as in its registry key. It also names the folder that holds
        /// the settings file.
        /// </summary>
        public const string ApplicationName = "Multiple Search and Replace";
        public const string ApplicationTitle = "Multiple Search and Replace";
        public const string ShortApplicationTitle = "Multiple Search and Replace";

        /// <summary>
        /// Errors gathered over one run. Callers append to it and show it once at the end.
        /// </summary>
        public static string ErrorMsg = "";

        public static string[] args = new string[0];
        public static bool IsFromWindowsExplorer = false;

        /// <summary>
        /// Paths of the files a replace has touched in this session, each listed once.
        /// </summary>
        public static StringArrayList ChangedFiles = new StringArrayList();

        public static bool DO_NOT_GET_LINE_NUMBERS = false;

        public static void ShowMessage(string msg)
        {
            MessageBox.Show(TranslateHelper.Translate(msg), ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowError(string msg)
        {
            MessageBox.Show(TranslateHelper.Translate(msg), ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The translated text is followed by the exception's message on its own paragraph.
        /// </summary>
        public static void ShowError(string msg, Exception ex)
        {
            ShowError(msg, ex.Message);
        }

        public static void ShowError(string msg, string details)
        {
            MessageBox.Show(TranslateHelper.Translate(msg) + "\n\n" + details, ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Turns literal text into a pattern that matches it, e.g. "a.b*" becomes "a\.b\*".
        /// </summary>
        public static string RegexEscape(string str)
        {
            return Regex.Escape(str);
        }

        /// <summary>
        /// Removes the settings file of SettingsHelper and Properties.Settings. Values already
        /// loaded stay in memory; a missing file is not an error.
        /// </summary>
        public static void DeleteApplicationSettingsFile()
        {
            if (File.Exists(SettingsHelper.SettingsFilePath))
            {
                File.Delete(SettingsHelper.SettingsFilePath);
            }
        }
    }
}
