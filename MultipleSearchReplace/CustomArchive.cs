using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.Zip;
using SharpCompress.Archives;
using SharpCompress.Archives.Rar;
using SharpCompress.Common;
using SharpCompress.Readers;

namespace MultipleSearchReplace
{
    /// <summary>
    /// Unpacks the archive at Filepath for searching. The type is told by the file extension
    /// (so Office documents, which are zip files inside, are not taken for archives). Each
    /// archive goes into a new folder of its own under TempDirectoryPath; nested archives are
    /// unpacked by the caller in turn. Errors, e.g. a damaged or encrypted archive, are thrown
    /// to the caller.
    /// </summary>
    public class CustomArchive
    {
        /// <summary>
        /// Root folder of all unpacked archives, ending with a directory separator.
        /// </summary>
        public static string TempDirectoryPath = Path.Combine(Path.GetTempPath(), "MultipleSearchReplace-" + Environment.UserName) + Path.DirectorySeparatorChar;

        public string Filepath = "";

        public static bool IsArchive(string filepath)
        {
            return IsZip(filepath) || IsRar(filepath) || IsGZip(filepath) || IsBzip2(filepath) || IsTar(filepath);
        }

        public static bool IsZip(string filepath)
        {
            return HasExtension(filepath, ".zip");
        }

        public static bool IsRar(string filepath)
        {
            return HasExtension(filepath, ".rar");
        }

        public static bool IsGZip(string filepath)
        {
            return HasExtension(filepath, ".gz") || HasExtension(filepath, ".tgz");
        }

        public static bool IsBzip2(string filepath)
        {
            return HasExtension(filepath, ".bz2") || HasExtension(filepath, ".tbz2") || HasExtension(filepath, ".tbz");
        }

        public static bool IsTar(string filepath)
        {
            return HasExtension(filepath, ".tar");
        }

        public CustomExtractedFilesInfo DecompressArchiveZip()
        {
            string folder = CreateExtractFolder();
            new FastZip().ExtractZip(Filepath, folder, null);
            return GetExtractedFilesInfo(folder);
        }

        public CustomExtractedFilesInfo DecompressArchiveRar()
        {
            string folder = CreateExtractFolder();
            using (RarArchive archive = RarArchive.Open(Filepath, new ReaderOptions()))
            {
                ExtractionOptions options = new ExtractionOptions();
                options.ExtractFullPath = true;
                options.Overwrite = true;
                archive.WriteToDirectory(folder, options, null);
            }
            return GetExtractedFilesInfo(folder);
        }

        /// <summary>
        /// A gzip file holds one file, named as the archive without ".gz" (".tgz" gives ".tar").
        /// </summary>
        public CustomExtractedFilesInfo DecompressArchiveGZip()
        {
            string folder = CreateExtractFolder();
            using (Stream input = new GZipInputStream(File.OpenRead(Filepath)))
            {
                WriteSingleFile(input, Path.Combine(folder, GetSingleFileName(".tgz")));
            }
            return GetExtractedFilesInfo(folder);
        }

        /// <summary>
        /// Like gzip: ".bz2" is dropped, ".tbz2" and ".tbz" give ".tar".
        /// </summary>
        public CustomExtractedFilesInfo DecompressArchiveBzip2()
        {
            string folder = CreateExtractFolder();
            using (Stream input = new BZip2InputStream(File.OpenRead(Filepath)))
            {
                WriteSingleFile(input, Path.Combine(folder, GetSingleFileName(".tbz2", ".tbz")));
            }
            return GetExtractedFilesInfo(folder);
        }

        public CustomExtractedFilesInfo DecompressArchiveTar()
        {
            string folder = CreateExtractFolder();
            using (Stream input = File.OpenRead(Filepath))
            using (TarArchive archive = TarArchive.CreateInputTarArchive(input, Encoding.UTF8))
            {
                archive.ExtractContents(folder);
            }
            return GetExtractedFilesInfo(folder);
        }

        /// <summary>
        /// The name of an unpacked file as shown inside its archive: the archive's file name,
        /// then the file's path within it, e.g. "a.zip/docs/x.txt" for an entry docs/x.txt of
        /// /data/a.zip. Callers put the archive's folder in front.
        /// </summary>
        public static string GetUnCompressedFileName(string uncompressedFilepath, string compressedFilepath)
        {
            string inner = Path.GetFileName(uncompressedFilepath);
            if (uncompressedFilepath.StartsWith(TempDirectoryPath))
            {
                // Drops the temp root and the archive's own extraction folder.
                string relative = uncompressedFilepath.Substring(TempDirectoryPath.Length);
                int slash = relative.IndexOf(Path.DirectorySeparatorChar);
                if (slash >= 0)
                {
                    inner = relative.Substring(slash + 1);
                }
            }
            return Path.GetFileName(compressedFilepath) + Path.DirectorySeparatorChar + inner;
        }

        private static bool HasExtension(string filepath, string extension)
        {
            return filepath.EndsWith(extension, StringComparison.OrdinalIgnoreCase);
        }

        private static string CreateExtractFolder()
        {
            string folder = Path.Combine(TempDirectoryPath, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        private string GetSingleFileName(params string[] tarExtensions)
        {
            string name = Path.GetFileName(Filepath);
            foreach (string extension in tarExtensions)
            {
                if (HasExtension(name, extension))
                {
                    return name.Substring(0, name.Length - extension.Length) + ".tar";
                }
            }
            name = Path.GetFileNameWithoutExtension(name);
            return name == "" ? "unpacked" : name;
        }

        private static void WriteSingleFile(Stream input, string path)
        {
            using (FileStream output = File.Create(path))
            {
                input.CopyTo(output);
            }
        }

        private static CustomExtractedFilesInfo GetExtractedFilesInfo(string folder)
        {
            CustomExtractedFilesInfo info = new CustomExtractedFilesInfo();
            string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            info.UncompressedFiles.AddRange(files);
            return info;
        }
    }
}
