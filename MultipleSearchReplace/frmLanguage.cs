using System.Collections;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    /// <summary>
    /// The program's display language: English, the texts built into the program, and every
    /// language whose translated texts lie beside it; the saved choice is applied at start.
    /// </summary>
    public class frmLanguage : CustomForm
    {
        public static ArrayList Languages = new ArrayList();

        /// <summary>
        /// Finds the languages the program can be shown in.
        /// </summary>
        public static void SetLanguages()
        {
            Languages.Clear();
            Languages.Add("en-US");
            foreach (string dir in Directory.GetDirectories(Application.StartupPath))
            {
                if (File.Exists(Path.Combine(dir, "MultipleSearchReplace.resources.dll")))
                    Languages.Add(Path.GetFileName(dir));
            }
        }

        /// <summary>
        /// Shows the program in the saved language, when it is one of them.
        /// </summary>
        public static void SetLanguage()
        {
            string language = Properties.Settings.Default.Language;
            if (Languages.Contains(language))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
            }
        }
    }
}
