/*
 * Judges a file binary when two zero bytes appear in a row among its first 2000 bytes; BinaryFiles
 * is a static list shared with callers.
 */
using Microsoft.VisualBasic;
using System;
using System.IO;
using System.Web;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    class BinaryFilesHelper
    {
        public static StringArrayList BinaryFiles = new StringArrayList();

        public static bool FileIsBinary(string filepath)
        {
            using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(System.IO.File.OpenRead(filepath)))
            {
                long length = binaryReader.BaseStream.Length;

                byte zeroByte = 0;
                bool foundFirst = false;
                for (long n = 0; n < 2000; n++)
                {
                    if (!(n < length))
                        break;

                    // foundFirst records that the previous byte was zero. A single zero is allowed
                    // because UTF-16 text of ASCII characters has one zero per character, so 41 00
                    // 42 00 counts as text while 41 00 00 counts as binary. Empty or shorter files
                    // are read to the end and return false.
                    if (binaryReader.ReadByte().Equals(zeroByte))
                    {
                        if (!foundFirst)
                        {
                            foundFirst = true;
                            continue;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        foundFirst = false;
                    }
                }
            }
            return false;
        }
    }
}
