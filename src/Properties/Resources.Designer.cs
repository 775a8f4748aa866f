using System.Drawing;
using System.Globalization;
using System.Resources;

namespace LorroZa.Properties
{
    /// <summary>
    /// The images of Resources.resx. They are blank placeholders, apart from the connection
    /// state circles.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null) resourceMan = new ResourceManager("LorroZa.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static Bitmap CPU
        {
            get { return (Bitmap)ResourceManager.GetObject("CPU", Culture); }
        }
        internal static Bitmap Circle16
        {
            get { return (Bitmap)ResourceManager.GetObject("Circle16", Culture); }
        }
        internal static Bitmap CircleGreen16
        {
            get { return (Bitmap)ResourceManager.GetObject("CircleGreen16", Culture); }
        }
        internal static Bitmap CircleRed16
        {
            get { return (Bitmap)ResourceManager.GetObject("CircleRed16", Culture); }
        }
        internal static Bitmap CircleYellow16
        {
            get { return (Bitmap)ResourceManager.GetObject("CircleYellow16", Culture); }
        }
        internal static Bitmap Clock
        {
            get { return (Bitmap)ResourceManager.GetObject("Clock", Culture); }
        }
        internal static Bitmap DISK
        {
            get { return (Bitmap)ResourceManager.GetObject("DISK", Culture); }
        }
        internal static Bitmap DiagDisable
        {
            get { return (Bitmap)ResourceManager.GetObject("DiagDisable", Culture); }
        }
        internal static Bitmap Edit
        {
            get { return (Bitmap)ResourceManager.GetObject("Edit", Culture); }
        }
        internal static Bitmap MapAngCourse
        {
            get { return (Bitmap)ResourceManager.GetObject("MapAngCourse", Culture); }
        }
        internal static Bitmap MapAngFixed
        {
            get { return (Bitmap)ResourceManager.GetObject("MapAngFixed", Culture); }
        }
        internal static Bitmap MapAngNorth
        {
            get { return (Bitmap)ResourceManager.GetObject("MapAngNorth", Culture); }
        }
        internal static Bitmap Search
        {
            get { return (Bitmap)ResourceManager.GetObject("Search", Culture); }
        }
        internal static Bitmap TooltipInfo
        {
            get { return (Bitmap)ResourceManager.GetObject("TooltipInfo", Culture); }
        }
        internal static Bitmap bezel
        {
            get { return (Bitmap)ResourceManager.GetObject("bezel", Culture); }
        }
        internal static Bitmap heading
        {
            get { return (Bitmap)ResourceManager.GetObject("heading", Culture); }
        }
        internal static Bitmap horizon
        {
            get { return (Bitmap)ResourceManager.GetObject("horizon", Culture); }
        }
        internal static Bitmap wings
        {
            get { return (Bitmap)ResourceManager.GetObject("wings", Culture); }
        }
    }
}
