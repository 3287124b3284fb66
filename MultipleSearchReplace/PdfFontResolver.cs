using System.IO;
using PdfSharp.Fonts;

namespace MultipleSearchReplace
{
    /// <summary>
    /// PDFsharp 6 finds no system fonts on Linux, so every font the PDF export asks for is served
    /// as DejaVu Sans from Debian's fonts-dejavu-core.
    /// </summary>
    class PdfFontResolver : IFontResolver
    {
        private const string FONT_FILE = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
        private const string FACE_NAME = "DejaVuSans";

        private static readonly PdfFontResolver instance = new PdfFontResolver();

        /// <summary>
        /// Sets the resolver once, before the first font is made; later calls do nothing.
        /// </summary>
        public static void Register()
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = instance;
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            return new FontResolverInfo(FACE_NAME);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(FONT_FILE);
        }
    }
}
