using System.Drawing;

namespace MultipleSearchReplace.Properties
{
    /// <summary>
    /// The images of the windows' buttons are blank 16 x 16 placeholders made in code. No
    /// resources are embedded under this class's name, so ResourceManager finds none.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new System.Resources.ResourceManager("MultipleSearchReplace.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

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
