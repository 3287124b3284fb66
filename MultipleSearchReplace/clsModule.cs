/*
 * Keeps one shared automation object each for Word, Excel and PowerPoint in static fields, created
 * late-bound through COM by ProgID and driven by reflection. Each Create method reuses its field's
 * instance while that instance still answers a property call, and otherwise makes a new one. Each
 * Quit method first checks the main form's find/replace options and may leave the application
 * running; if not, it calls Quit, clears the field and forces a garbage collection.
 * QuitOfficeApplications goes further: it kills the Office processes by name and then runs an
 * external helper. The class also wraps the user32 SetFocus call and offers a text encoding
 * conversion helper.
 */
using System;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace MultipleSearchReplace
{
    class clsModule
    {
        /// <summary>
        /// These are typed as object and driven only through InvokeMember, so no Office interop
        /// assembly is needed; null means no instance is held.
        /// </summary>
        public static object WordApp = null;
        public static object ExcelApp = null;
        public static object PPApp = null;

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report why a call failed; the return value
        /// is the handle that had focus before, or IntPtr.Zero.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetFocus", SetLastError = true)]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// Reuses the running Word instance if setting Visible on it still works; if that call
        /// throws, the instance is taken as dead and a new one is created.
        /// </summary>
        public static void CreateWordApplication()
        {
            if (WordApp != null)
            {
                try
                {
                    // Setting Visible to false doubles as a liveness probe, because a disconnected
                    // COM server throws here and control drops into the catch.
                    WordApp.GetType().InvokeMember("Visible", BindingFlags.Static | BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.IgnoreReturn, null, WordApp, new object[] { false });
                }
                catch
                {
                    WordApp = Microsoft.VisualBasic.Interaction.CreateObject("Word.Application");
                }
            }
            else
            {
                WordApp = Microsoft.VisualBasic.Interaction.CreateObject("Word.Application");
            }
        }

        /// <summary>
        /// Returns early, leaving Word running, while text or pairs replacement is on without its
        /// Word option. Otherwise it quits Word and forces a collection so that the released COM
        /// references let Word exit.
        /// </summary>
        public static void QuitWordApplication()
        {
            // The two modes are joined by OR. For example, with text find/replace checked and its
            // Word box unchecked, this returns even when pairs mode has Word checked.
            if (frmMain.Instance != null && ((frmMain.Instance.chkUseTextFindReplace.Checked && !frmMain.Instance.chkMicrosoftWord.Checked) || (frmMain.Instance.chkUsePairsFindReplace.Checked && !frmMain.Instance.chkMicrosoftWord2.Checked)))
                return;

            if (WordApp != null)
            {
                try
                {
                    // A failed Quit is swallowed so that the field is still cleared and the
                    // collection below still runs.
                    WordApp.GetType().InvokeMember("Quit", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.IgnoreReturn, null, WordApp, null);
                }
                catch
                {

                }
                WordApp = null;
                // Collect queues the finalizers of the released COM wrappers, and
                // WaitForPendingFinalizers runs them; without both steps the references could stay
                // alive and keep Word open.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Same reuse rule as CreateWordApplication, for Excel.
        /// </summary>
        public static void CreateExcelApplication()
        {
            if (ExcelApp != null)
            {
                try
                {
                    // This overload passes the invariant culture for argument coercion; otherwise
                    // the call matches the Word version.
                    ExcelApp.GetType().InvokeMember("Visible", BindingFlags.Static | BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.IgnoreReturn, null, ExcelApp, new object[] { false }, CultureInfo.InvariantCulture);
                }
                catch
                {
                    ExcelApp = Microsoft.VisualBasic.Interaction.CreateObject("Excel.Application");
                }
            }
            else
            {
                ExcelApp = Microsoft.VisualBasic.Interaction.CreateObject("Excel.Application");
            }
        }

        /// <summary>
        /// Uses the same early-return rule as QuitWordApplication, which checks the Word options,
        /// not Excel ones.
        /// </summary>
        public static void QuitExcelApplication()
        {
            if (frmMain.Instance != null && ((frmMain.Instance.chkUseTextFindReplace.Checked && !frmMain.Instance.chkMicrosoftWord.Checked) || (frmMain.Instance.chkUsePairsFindReplace.Checked && !frmMain.Instance.chkMicrosoftWord2.Checked)))
                return;

            if (ExcelApp != null)
            {
                try
                {
                    // As with Word, a failed Quit is ignored and cleanup continues.
                    ExcelApp.GetType().InvokeMember("Quit", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.IgnoreReturn, null, ExcelApp, null, CultureInfo.InvariantCulture);
                }
                catch
                {

                }
                ExcelApp = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Same reuse rule as CreateWordApplication, for PowerPoint.
        /// </summary>
        public static void CreatePowerPointApplication()
        {
            if (PPApp != null)
            {
                try
                {
                    PPApp.GetType().InvokeMember("Visible", BindingFlags.Static | BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.IgnoreReturn, null, PPApp, new object[] { false });
                }
                catch
                {
                    PPApp = Microsoft.VisualBasic.Interaction.CreateObject("PowerPoint.Application");
                }
            }
            else
            {
                PPApp = Microsoft.VisualBasic.Interaction.CreateObject("PowerPoint.Application");
            }
        }

        /// <summary>
        /// Uses the same early-return check and the same Quit, clear and collect sequence as
        /// QuitWordApplication, for PowerPoint.
        /// </summary>
        public static void QuitPowerPointApplication()
        {
            if (frmMain.Instance != null && ((frmMain.Instance.chkUseTextFindReplace.Checked && !frmMain.Instance.chkMicrosoftWord.Checked) || (frmMain.Instance.chkUsePairsFindReplace.Checked && !frmMain.Instance.chkMicrosoftWord2.Checked)))
                return;

            if (PPApp != null)
            {
                try
                {
                    PPApp.GetType().InvokeMember("Quit", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.IgnoreReturn, null, PPApp, null);
                }
                catch
                {

                }
                PPApp = null;
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Kills every running winword, excel and powerpnt process, including ones the user opened.
        /// Each kill failure is ignored, and then QuitOfficeApplications.exe runs from the startup
        /// folder and is waited for.
        /// </summary>
        public static void QuitOfficeApplications()
        {
            // The same option check as the Quit methods guards the kills, so no process is touched
            // while a mode runs without its Word option.
            if (frmMain.Instance != null && ((frmMain.Instance.chkUseTextFindReplace.Checked && !frmMain.Instance.chkMicrosoftWord.Checked) || (frmMain.Instance.chkUsePairsFindReplace.Checked && !frmMain.Instance.chkMicrosoftWord2.Checked)))
                return;

            try
            {
                // GetProcessesByName matches the process name without the .exe extension.
                System.Diagnostics.Process[] _processes = System.Diagnostics.Process.GetProcessesByName("winword");
                for (int k = 0; k <= _processes.Length - 1; k++)
                {
                    // The try wraps the whole loop, so if one Kill throws, for instance on a
                    // process that has already exited, the rest of that list is neither killed nor
                    // disposed.
                    _processes[k].Kill();
                    _processes[k].Dispose();
                }
            }
            catch
            {
            }

            try
            {
                System.Diagnostics.Process[] _processes = System.Diagnostics.Process.GetProcessesByName("excel");
                for (int k = 0; k <= _processes.Length - 1; k++)
                {
                    _processes[k].Kill();
                    _processes[k].Dispose();
                }
            }
            catch
            {
            }

            try
            {
                System.Diagnostics.Process[] _processes = System.Diagnostics.Process.GetProcessesByName("powerpnt");
                for (int k = 0; k <= _processes.Length - 1; k++)
                {
                    _processes[k].Kill();
                    _processes[k].Dispose();
                }
            }
            catch
            {
            }

            // The helper starts whether or not the kills above succeeded, and this method blocks
            // until it exits.
            System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.WorkingDirectory = System.Windows.Forms.Application.StartupPath;
            proc.StartInfo.FileName = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "QuitOfficeApplications.exe");
            proc.StartInfo.CreateNoWindow = true;
            proc.Start();
            proc.WaitForExit();
            proc.Dispose();
        }

        /// <summary>
        /// Gets the bytes in the system default ANSI encoding, whatever sourceEncoding says, then
        /// converts them from sourceEncoding to targetEncoding.
        /// </summary>
        public static string ConvertTextEncoding(string str, System.Text.Encoding sourceEncoding, System.Text.Encoding targetEncoding)
        {
            // For example, if sourceEncoding is the same as Encoding.Default, Convert just
            // re-encodes the text into targetEncoding. Characters that a code page cannot hold
            // come out as the encoding's replacement character.
            Byte[] sourceBytes = System.Text.Encoding.Default.GetBytes(str);
            Byte[] targetBytes = System.Text.Encoding.Convert(sourceEncoding, targetEncoding, sourceBytes);
            return targetEncoding.GetString(targetBytes);
        }
    }
}
