using System;
using System.Threading;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    internal class ExceptionsHelper
    {
        /// <summary>
        /// An error that no code caught is shown in a message instead of ending the program
        /// without a word.
        /// </summary>
        public static void AddUnhandledExceptionHandlers()
        {
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Module.ShowError("An error occured", e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Module.ShowError("An error occured", e.ExceptionObject.ToString());
        }
    }
}
