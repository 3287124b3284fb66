/*
 * Builds a short letter code from a file's attribute flags, such as "AHR" for an archived, hidden,
 * read-only file. GetAttributesString runs six checks in turn, and each check reads the attributes
 * again with File.GetAttributes and tests one flag.
 */
#region

using System;
using System.IO;

#endregion

namespace MultipleSearchReplace
{
    /// <summary>
    /// Is a tool that is useful to get file attributes as readable textstrings.
    /// </summary>
    internal class FileAttributesHelper
    {
        ///<summary>
        /// Holt den String von allen Attributen von der angegebenen Datei
        ///</summary>
        public static string GetAttributesString(string file)
        {
            // Starting empty means a file with none of the six flags yields an empty string.
            string txt = "";

            // Letters are appended in the fixed order A, C, E, H, R, S.
            if (IsArchive(file))   { txt += "A"; }
            if (IsCompressed(file)) { txt += "C"; }
            if (IsEncrypted(file)) { txt += "E"; }
            if (IsHidden(file))    { txt += "H"; }
            if (IsReadOnly(file))  { txt += "R"; }
            if (IsSystem(file))    { txt += "S"; }

            return txt;
        }

        public static bool IsArchive(string file)
        {
            // The mask keeps only the Archive bit, so Archive|Hidden gives Archive and returns
            // true.
            return (File.GetAttributes(file) & FileAttributes.Archive) == FileAttributes.Archive;
        }

        public static bool IsCompressed(string file)
        {
            return (File.GetAttributes(file) & FileAttributes.Compressed) == FileAttributes.Compressed;
        }

        public static bool IsEncrypted(string file)
        {
            return (File.GetAttributes(file) & FileAttributes.Encrypted) == FileAttributes.Encrypted;
        }

        public static bool IsHidden(string file)
        {
            return (File.GetAttributes(file) & FileAttributes.Hidden) == FileAttributes.Hidden;
        }

        public static bool IsReadOnly(string file)
        {
            return (File.GetAttributes(file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        }

        public static bool IsSystem(string file)
        {
            return (File.GetAttributes(file) & FileAttributes.System) == FileAttributes.System;
        }
    }
}
