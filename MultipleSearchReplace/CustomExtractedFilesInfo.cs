namespace MultipleSearchReplace
{
    /// <summary>
    /// The result of unpacking one archive: full paths of the unpacked files under
    /// CustomArchive.TempDirectoryPath, sorted by path.
    /// </summary>
    public class CustomExtractedFilesInfo
    {
        public StringArrayList UncompressedFiles = new StringArrayList();
    }
}
