/*
 * Prepares the program's start-up arguments and passes them on to the main form. When the first
 * argument contains -tempfile:, the real arguments are read from the named UTF-16 file and split
 * on spaces and quotes, and the file is then deleted. Module.args holds whichever list is current.
 * A non-empty list then makes the main form add the named files and folders, and
 * IsFromWindowsExplorer reports whether this start looks like one from the shell.
 */
using Microsoft.VisualBasic;
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;

namespace MultipleSearchReplace
{
    class ArgsHelper
    {
        /// <summary>
        /// Returns false only when reading or handing on the arguments throws, after showing the
        /// error. An empty argument list returns true at once and leaves Module.args as it was.
        /// </summary>
        public static bool ExamineArgs(string[] args)
        {
            if (args.Length == 0) return true;

            Module.args = args;

            try
            {
                if (args[0].ToLower().Trim().Contains("-tempfile:"))
                {
                    string argumentfile = GetParameter(args[0]);
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(argumentfile, Encoding.Unicode))
                    {
                        args = SplitArguments(sr.ReadToEnd());
                        Module.args = args;
                    }
                    try
                    {
                        // Deleting the temporary file is best effort; a failure is swallowed so
                        // that the arguments already read are still used.
                        System.IO.File.Delete(argumentfile);
                    }
                    catch { }
                }
                if (args.Length != 0)
                {
                    AddFilesFoldersFromWindowsExplorer();
                }
            }
            catch (Exception ex)
            {
                Module.ShowError("Error could not parse Arguments !", ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the text after the first colon, minus one pair of matching outer quotes:
        /// -tempfile:"C:\a b.txt" gives C:\a b.txt. A trailing colon gives an empty string, and
        /// with no colon the whole argument comes back.
        /// </summary>
        private static string GetParameter(string arg)
        {
            int colonIndex = arg.IndexOf(":");
            if (colonIndex == arg.Length - 1)
                return "";

            string parameter = arg.Substring(colonIndex + 1);
            if ((parameter.StartsWith("\"") && parameter.EndsWith("\"")) || ( parameter.StartsWith("'") && parameter.EndsWith("'")))
            {
                if (parameter.Length > 2)
                {
                    parameter = parameter.Substring(1, parameter.Length - 2);
                }
                else
                {
                    parameter = "";
                }
            }
            return parameter;
        }

        /// <summary>
        /// Quotes of either kind toggle a quoted state and become separators, spaces outside quotes
        /// become separators, and empty pieces are dropped. So a "b c" 'd e' gives a, b c and d e.
        /// A quote of the other kind inside quotes is kept, as in "it's", and there are no escape
        /// sequences.
        /// </summary>
        public static string[] SplitArguments(string commandLine)
        {
            char[] parmChars = commandLine.ToCharArray();
            bool inSingleQuote = false;
            bool inDoubleQuote = false;
            for (int index = 0; index < parmChars.Length; index++)
            {
                if (parmChars[index] == '"' && !inSingleQuote)
                {
                    inDoubleQuote = !inDoubleQuote;
                    parmChars[index] = '\n';
                }
                if (parmChars[index] == '\'' && !inDoubleQuote)
                {
                    inSingleQuote = !inSingleQuote;
                    parmChars[index] = '\n';
                }
                if (!inSingleQuote && !inDoubleQuote && parmChars[index] == ' ')
                    parmChars[index] = '\n';
            }
            return (new string(parmChars)).Split(new char[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
        }

        public static bool IsFromWindowsExplorer
        {
            get
            {
                if (Module.IsFromWindowsExplorer) return true;

                // A first argument that is a -tempfile switch or an existing file or folder path
                // counts as a shell start. The result is cached in Module.IsFromWindowsExplorer so
                // that later reads skip the file system checks.
                if (Module.args != null && Module.args.Length != 0 && (Module.args[0].ToLower().Trim().Contains("-tempfile:") || System.IO.File.Exists(Module.args[0]) || System.IO.Directory.Exists(Module.args[0])))
                {
                    Module.IsFromWindowsExplorer = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public static void AddFilesFoldersFromWindowsExplorer()
        {
            frmMain.Instance.AddFilesFoldesFromWindowsExplorer();
        }
    }
}
