using System.Windows.Forms;

using Microsoft.Win32;

namespace MultipleSearchReplace
{
    internal class ContextMenuHelper
    {
        /// <summary>
        /// Starts the main window as a single instance: a later start hands its paths to the
        /// running window.
        /// </summary>
        public static void DisplayContextMenu()
        {
            SingleInstanceApp app = new SingleInstanceApp();
            app.Run(Module.args);
        }

        /// <summary>
        /// Adds the program to the file browser's context menu of files and folders for the
        /// current user; the entry starts it with the chosen path.
        /// </summary>
        public static void InitApp()
        {
            string command = "\"" + Application.ExecutablePath + "\" \"%1\"";
            foreach (string type in new string[] { "*", "Directory" })
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Classes\\" + type + "\\shell\\" + Module.ApplicationName))
                {
                    key.SetValue("", TranslateHelper.Translate("Search and Replace with ") + Module.ApplicationTitle);
                    using (RegistryKey cmd = key.CreateSubKey("command"))
                    {
                        cmd.SetValue("", command);
                    }
                }
            }
        }
    }
}
