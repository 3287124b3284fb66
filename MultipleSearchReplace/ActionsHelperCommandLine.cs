/*
 * Carries out bulk actions on the files in a SearchCriteria's SearchResultFiles in command-line
 * mode, and reports outcomes on the console rather than in dialogs. Copy, move and delete write
 * one path per line to a temporary list file. They then run MultipleSearchAndReplaceAction.exe
 * from the startup folder with that list and an action switch, and wait for it to exit. The other
 * actions do their work in-process, producing a path list, a zip archive, a PDF, a clipboard drop
 * list or a printout. Archive results are represented by UnCompressedFilepath and other results by
 * FilePath, except in SaveToList. Printing keeps its position in two static fields shared by
 * PrintList and the page handler.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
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
    class ActionsHelperCommandLine
    {
        
        /// <summary>
        /// Hands copying to the helper process: it creates the destination folder, writes the list,
        /// builds the switches and blocks until the helper exits. Every exception, including the
        /// rethrown directory error, ends in the outer catch and is only printed, so the caller
        /// gets no sign of failure.
        /// </summary>
        public static void CopyToFolder(string path, bool overwrite, SearchCriteria sc)
        {
            try
            {
                // Read once here: the same encoding writes the list file and is handed to the
                // helper as its code page, together with the auto-detect flag.
                Encoding sFileEncoding = SettingsHelper.GetSearchDefaultEncoding();
                bool sFileEncodingAutoDetect = SettingsHelper.GetSearchDefaultEncodingAutoDetect();

                try
                {
                    // CreateDirectory does nothing when the folder already exists, so only a real
                    // failure such as an invalid path or denied access reaches the catch. The
                    // catch replaces the original exception with a generic message.
                    System.IO.Directory.CreateDirectory(path);
                }
                catch (Exception)
                {
                    throw new Exception("Error. Could not create Directory !");
                }

                // GetTempFileName creates an empty file with a unique name, and the writer below
                // overwrites it because append is false. The list holds one path per line, in
                // result order.
                string TempFile = System.IO.Path.GetTempFileName();
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(TempFile, false, sFileEncoding))
                {
                    for (int i = 0; i < sc.SearchResultFiles.Count; i++)
                    {
                        SearchResultFile srf = (SearchResultFile)sc.SearchResultFiles[i];
                        if (srf.IsArchive == true)
                        {
                            sw.WriteLine(srf.UnCompressedFilepath);
                        }
                        else
                        {
                            sw.WriteLine(srf.FilePath);
                        }
                    }
                }

                // A trailing backslash would sit right before the closing quote of /destination,
                // and under the usual Windows argument rules \" reads as an escaped quote, which
                // would merge the following switches into the path; D:\Out\ is sent as D:\Out.
                if (path.EndsWith("\\") == true)
                {
                    path = path.Substring(0, path.Length - 1);
                }
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                // FileName is taken whole, so a startup folder with spaces needs no quotes.
                proc.StartInfo.FileName = Path.Combine(Application.StartupPath, "MultipleSearchAndReplaceAction.exe");

                // Resulting example: /12888:"<list file>" /action:CopyToFolder
                // /destination:"D:\Out" /e:65001 /ae:False /o:True, where bool.ToString yields
                // True or False.
                string cmdLineArgs = "/12888:\"" + TempFile + "\" " + 
                                    "/action:CopyToFolder " +
                                    "/destination:\"" + path + "\" " +
                                    "/e:" + sFileEncoding.CodePage + " " +
                                    "/ae:" + sFileEncodingAutoDetect.ToString() + " " +
                                    "/o:" + overwrite.ToString();

                proc.StartInfo.Arguments = cmdLineArgs;
                proc.StartInfo.CreateNoWindow = true;
                proc.Start();
                // WaitForExit blocks until the helper finishes so that ExitCode can be read; any
                // nonzero code is reported only as a general error message.
                proc.WaitForExit();

                if (proc.ExitCode != 0)
                {
                    Console.WriteLine("Operation completed with Errors");
                }
                else
                {
                    Console.WriteLine("Operation completed successfully !");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Same sequence as CopyToFolder, differing only in the /action:MoveToFolder switch. A
        /// change to the argument format has to be made here, in CopyToFolder and in DeleteFiles.
        /// </summary>
        public static void MoveToFolder(string path, bool overwrite, SearchCriteria sc)
        {
            try
            {
                Encoding sFileEncoding = SettingsHelper.GetSearchDefaultEncoding();
                bool sFileEncodingAutoDetect = SettingsHelper.GetSearchDefaultEncodingAutoDetect();

                try
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                catch (Exception)
                {
                    throw new Exception("Error. Could not create Directory !");
                }

                string TempFile = System.IO.Path.GetTempFileName();
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(TempFile, false, sFileEncoding))
                {
                    for (int i = 0; i < sc.SearchResultFiles.Count; i++)
                    {
                        SearchResultFile srf = (SearchResultFile)sc.SearchResultFiles[i];
                        if (srf.IsArchive == true)
                        {
                            sw.WriteLine(srf.UnCompressedFilepath);
                        }
                        else
                        {
                            sw.WriteLine(srf.FilePath);
                        }
                    }
                }

                // Trimmed for the same quoting reason as in CopyToFolder.
                if (path.EndsWith("\\") == true)
                {
                    path = path.Substring(0, path.Length - 1);
                }
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                proc.StartInfo.FileName = Path.Combine(Application.StartupPath, "MultipleSearchAndReplaceAction.exe");

                string cmdLineArgs = "/12888:\"" + TempFile + "\" " + 
                                    "/action:MoveToFolder " +
                                    "/destination:\"" + path + "\" " +
                                    "/e:" + sFileEncoding.CodePage + " " +
                                    "/ae:" + sFileEncodingAutoDetect.ToString() + " " +
                                    "/o:" + overwrite.ToString();
                proc.StartInfo.Arguments = cmdLineArgs;
                proc.StartInfo.CreateNoWindow = true;
                proc.Start();
                proc.WaitForExit();
                if (proc.ExitCode != 0)
                {
                    Console.WriteLine("Operation completed with Errors");
                }
                else
                {
                    Console.WriteLine("Operation completed successfully !");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Uses the same list-file and helper-process path as copy and move, but sends no
        /// destination or overwrite switch, so there is no folder to create and no backslash to
        /// trim.
        /// </summary>
        public static void DeleteFiles(SearchCriteria sc)
        {
            try
            {
                Encoding sFileEncoding = SettingsHelper.GetSearchDefaultEncoding();
                bool sFileEncodingAutoDetect = SettingsHelper.GetSearchDefaultEncodingAutoDetect();

                string TempFile = System.IO.Path.GetTempFileName();
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(TempFile, false, sFileEncoding))
                {
                    for (int i = 0; i < sc.SearchResultFiles.Count; i++)
                    {
                        SearchResultFile srf = (SearchResultFile)sc.SearchResultFiles[i];
                        if (srf.IsArchive == true)
                        {
                            sw.WriteLine(srf.UnCompressedFilepath);
                        }
                        else
                        {
                            sw.WriteLine(srf.FilePath);
                        }
                    }
                }

                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                proc.StartInfo.FileName = Path.Combine(Application.StartupPath, "MultipleSearchAndReplaceAction.exe");

                string cmdLineArgs = "/12888:\"" + TempFile + "\" " +
                                    "/action:DeleteFiles " +
                                    "/e:" + sFileEncoding.CodePage + " " +
                                    "/ae:" + sFileEncodingAutoDetect.ToString();
                proc.StartInfo.Arguments = cmdLineArgs;
                proc.StartInfo.CreateNoWindow = true;
                proc.Start();
                proc.WaitForExit();
                if (proc.ExitCode != 0)
                {
                    Console.WriteLine("Operation completed with Errors");
                }
                else
                {
                    Console.WriteLine("Operation completed successfully !");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Writes the result list straight to path in the default search encoding, creating or
        /// overwriting the file. Each line is FilePath, including for archive results, where the
        /// other actions use UnCompressedFilepath.
        /// </summary>
        public static void SaveToList(string path, SearchCriteria sc)
        {
            try
            {
                Encoding sFileEncoding = SettingsHelper.GetSearchDefaultEncoding();
                bool sFileEncodingAutoDetect = SettingsHelper.GetSearchDefaultEncodingAutoDetect();
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(path, false, sFileEncoding))
                {
                    for (int i = 0; i < sc.SearchResultFiles.Count; i++)
                    {
                        SearchResultFile srf = (SearchResultFile)sc.SearchResultFiles[i];
                        sw.WriteLine(srf.FilePath);
                    }
                }
                Console.WriteLine("Operation completed successfully !");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Puts the result paths on the clipboard as a file drop list, so they can be pasted as
        /// files in the shell. With no results the clipboard is left untouched; there is no
        /// try/catch here, so a clipboard error reaches the caller.
        /// </summary>
        public static void CopyToClipboard(SearchCriteria sc)
        {
            
            StringCollection files = new StringCollection();
            for (int i = 0; i < sc.SearchResultFiles.Count; i++)
            {
                SearchResultFile srf = (SearchResultFile)sc.SearchResultFiles[i];
                if (srf.IsArchive == true)
                {
                    files.Add(srf.UnCompressedFilepath);
                }
                else
                {
                    files.Add(srf.FilePath);
                }
            }
            if (files.Count > 0)
            {
                Clipboard.SetFileDropList(files);
            }
        }

        /// <summary>
        /// Packs every result file into a new zip at path, and File.Create overwrites any existing
        /// file. Each entry is stored under its bare file name, so folder structure is flattened;
        /// FilesAdded records names already used so that same-named files from different folders do
        /// not collide.
        /// </summary>
        public static void CompressToFile(string path, SearchCriteria sc)
        {
            try
            {
                StringArrayList FilesAdded = new StringArrayList();
                using (ZipOutputStream OutputStream = new ZipOutputStream(File.Create(path)))
                {
                    OutputStream.SetLevel(9); // 0 - store only to 9 - means best compression

                    byte[] buffer = new byte[4096];

                    for (int i = 0; i < sc.SearchResultFiles.Count; i++)
                    {
                        SearchResultFile srf = (SearchResultFile)sc.SearchResultFiles[i];
                        string fPath = srf.FilePath;
                        if (srf.IsArchive == true)
                        {
                            fPath = srf.UnCompressedFilepath;
                        }
                        string entryName = Path.GetFileName(fPath);
                        int k = 0;
                        // Renames until the name is unused: with a.txt already stored, a second
                        // a.txt tries a.0.txt. If that is also taken, k moves on and a.1.txt is
                        // tried, and so on.
                        while (FilesAdded.IndexOf(entryName) >= 0)
                        {
                            entryName = Path.GetFileNameWithoutExtension(fPath) + "." + k.ToString() + Path.GetExtension(fPath);
                            k++;
                        }
                        FilesAdded.Add(entryName);
                        ZipEntry entry = new ZipEntry(entryName);
                        // The entry is stamped with the time of archiving, not the source file's
                        // modification time.
                        entry.DateTime = DateTime.Now;
                        OutputStream.PutNextEntry(entry);

                        using (FileStream fs = File.OpenRead(fPath))
                        {
                            int sourceBytes;
                            // Copies in 4096-byte chunks. The last Read returns 0, and the
                            // zero-length Write that follows adds nothing before the loop ends.
                            do
                            {
                                sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                OutputStream.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }
                    }
                    // Finish writes the zip's central directory, so it must come after the last
                    // entry has been written.
                    OutputStream.Finish();
                    OutputStream.Close();
                }
                Console.WriteLine("Operation completed successfully !");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Lays out one path per line in a PDF saved at path. It starts a fresh page whenever the
        /// next line would leave less than 50 points at the bottom.
        /// </summary>
        public static void ExportListToPDF(string path, SearchCriteria sc)
        {
            try
            {
                PdfDocument document = new PdfDocument();
                XPdfFontOptions options = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.Default);
                PdfFontResolver.Register();
                XFont font = new XFont("Times New Roman", 10, XFontStyleEx.Regular, options);

                PdfPage page = document.AddPage();
                XGraphics graphics = XGraphics.FromPdfPage(page);
                XTextFormatter tf = new XTextFormatter(graphics);
                tf.Alignment = XParagraphAlignment.Left;

                // y is the top of the next line in points, starting 30 points below the page top;
                // each line advances it by its measured height.
                double y = 30;
                for (int i = 0; i < sc.SearchResultFiles.Count; i++)
                {
                    SearchResultFile srf = (SearchResultFile)sc.SearchResultFiles[i];
                    string fullfilename = srf.FilePath;
                    if (srf.IsArchive == true)
                    {
                        fullfilename = srf.UnCompressedFilepath;
                    }
                    string filename = System.IO.Path.GetFileName(fullfilename);

                    XSize size = graphics.MeasureString(fullfilename, font, XStringFormats.TopLeft);

                    if (y + size.Height + 50 > page.Height.Point)
                    {
                        page = document.AddPage();
                        graphics = XGraphics.FromPdfPage(page);
                        tf = new XTextFormatter(graphics);
                        tf.Alignment = XParagraphAlignment.Left;
                        y = 30;
                    }

                    // The box starts 100 points from the left and is 200 points narrower than the
                    // page, leaving 100-point margins on both sides; its height is the single
                    // measured line.
                    tf.DrawString(fullfilename, font, XBrushes.Black, new XRect(100, y, (double)page.Width - 200, size.Height), XStringFormats.TopLeft);
                    y = y + size.Height;
                }
                document.Save(path);
                System.Console.WriteLine("Operation completed successfully !");
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Error\n" + ex.ToString());
            }
        }

        /// <summary>
        /// printk is the index of the next result to print and PrintSc is the list being printed.
        /// Both are static because the PrintPage handler is called once per page and must resume
        /// where the previous page stopped.
        /// </summary>
        static int printk = 0;
        static SearchCriteria PrintSc = null;
        /// <summary>
        /// Resets the shared position so that each printout starts from the first result, then
        /// sends the document to the default printer.
        /// </summary>
        public static void PrintList(SearchCriteria sc)
        {
            printk = 0;
            PrintSc = sc;
            System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
            pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(doc_PrintPage);
            pd.Print();
        }

        /// <summary>
        /// Draws result paths downward from the top margin, one font height apart, until the list
        /// ends or the next line would start below the bottom margin.
        /// </summary>
        private static void doc_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            int x = e.MarginBounds.Left;
            int y = e.MarginBounds.Top;
            System.Drawing.Font font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10);
            System.Drawing.Font header_font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Bold);

            int yOffset = 0;

            // Reset on every page, so the document ends unless the overflow branch below asks for
            // another page.
            e.HasMorePages = false;

            while (printk < PrintSc.SearchResultFiles.Count)
            {
                SearchResultFile srf = (SearchResultFile)PrintSc.SearchResultFiles[printk];
                string fullfilename = srf.FilePath;
                if (srf.IsArchive == true)
                {
                    fullfilename = srf.UnCompressedFilepath;
                }

                // Checked before printk is advanced, so the path that did not fit is the first one
                // drawn on the next page. Setting HasMorePages makes the print system call this
                // handler again.
                if (y + yOffset > e.MarginBounds.Bottom)
                {
                    e.HasMorePages = true;
                    yOffset = 0;
                    font.Dispose();
                    header_font.Dispose();
                    return;
                }
                printk++;
                e.Graphics.DrawString(fullfilename, font, System.Drawing.Brushes.Black, x, y + yOffset);
                yOffset += font.Height;
            }
            font.Dispose();
            header_font.Dispose();
        }
    }
}
