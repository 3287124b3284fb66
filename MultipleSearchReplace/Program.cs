/*
 * Picks one startup mode from the first argument. "-initapp" runs ContextMenuHelper.InitApp and
 * exits. A "/uninstall" prefix may delete the settings file and open a feedback page. Any other
 * argument that is not "-TempFile:" and not an existing file or folder runs a console search
 * through CommandLineHelper. Everything else prepares the GUI and hands off to
 * ContextMenuHelper.DisplayContextMenu.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.Win32;

namespace MultipleSearchReplace
{
    internal static class Program
    {
        #region External

        public const int WM_MULTIPLE_SEARCH_REPLACE = 0x1200;

        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, uint Msg, long wParam, [MarshalAs(UnmanagedType.LPStr)] string lParam);

        [DllImport("kernel32.dll")]
        public static extern bool AllocConsole();

        [DllImport("kernel32.dll")]
        public static extern bool FreeConsole();

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool AttachConsole(int dwProcessId);
        /// <summary>
        /// Passing -1 to AttachConsole asks Windows for the console of the parent process rather
        /// than of a given process id.
        /// </summary>
        private const int ATTACH_PARENT_PROCESS = -1;

        private const int ERROR_INVALID_HANDLE = 6;
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            if ((args != null) && (args.Length > 0) && (args[0] == "-initapp"))
            {
                ContextMenuHelper.InitApp();
                // Exiting here keeps the init run from falling into the uninstall, console or GUI
                // branches below.
                Environment.Exit(0);
            }

            if ((args.Length > 0) && (args[0].StartsWith("/uninstall")))
            {
                // Feedback is suppressed only when the stored "Last Line" value is "1". A missing
                // key or value throws into the empty catch, so feedback stays enabled.
                bool DisableUninstallFeedback = false;
                try
                {
                    RegistryKey rk = Registry.CurrentUser;
                    rk = rk.OpenSubKey("Software\\brimevio Software\\Multiple Search and Replace");
                    if (rk.GetValue("Last Line").ToString() == "1")
                        DisableUninstallFeedback = true;
                }
                catch (Exception)
                { }

                if (!DisableUninstallFeedback)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // The settings file is removed before the browser opens, so it is gone even if
                    // the page never loads.
                    Module.DeleteApplicationSettingsFile();
                    System.Diagnostics.Process.Start("https://brimevio.com/support/bugfeature.php?uninstall=true&app=" + System.Web.HttpUtility.UrlEncode(Module.ShortApplicationTitle));
                }
            }
            else
            {
                // Example: an existing path such as a dropped folder, or "-TempFile:x", goes to
                // the GUI; an option string that matches no file or folder goes to the console
                // search.
                if ((args.Length > 0) && (!args[0].StartsWith("-TempFile:")) && (!File.Exists(args[0])) && (!Directory.Exists(args[0])))
                {
                    // No GUI if executed with parameters found with CommandLineHelper
                    if (!AttachConsole(ATTACH_PARENT_PROCESS))
                    {
                        // A parent without a console (invalid handle) leads to a new console; other
                        // attach failures leave the run without one.
                        if (Marshal.GetLastWin32Error() == ERROR_INVALID_HANDLE)
                            AllocConsole();
                    }
                    CommandLineHelper cl = new CommandLineHelper();
                    cl.ExecuteSearch(args);
                }
                else
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);

                    // Exception and exit handlers are registered before any form is created, so
                    // failures during language setup or the menu are also caught.
                    ExceptionsHelper.AddUnhandledExceptionHandlers();

                    AppDomain.CurrentDomain.ProcessExit += new EventHandler(MiscHelper.CurrentDomain_ProcessExit);

                    // Language data is loaded and applied before DisplayContextMenu shows any
                    // text.
                    MultipleSearchReplace.frmLanguage.SetLanguages();
                    MultipleSearchReplace.frmLanguage.SetLanguage();

                    Module.args = args;                    
                    ContextMenuHelper.DisplayContextMenu();
                }
            }
        }
    }
}
