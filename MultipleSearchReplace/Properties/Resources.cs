using System.Drawing;

namespace MultipleSearchReplace.Properties
{
    /// <summary>
    /// The images of the windows' buttons are blank 16 x 16 placeholders made in code.
    /// </summary>
    internal class Resources
    {

        internal static Bitmap check
        {
            get { return new Bitmap(16, 16); }
        }

        internal static Bitmap exit
        {
            get { return new Bitmap(16, 16); }
        }
    }
}
