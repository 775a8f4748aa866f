using System.Drawing;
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

        internal static Bitmap CPU
        {
            get { return (Bitmap)ResourceManager.GetObject("CPU"); }
        }
        internal static Bitmap Circle16
        {
            get { return (Bitmap)ResourceManager.GetObject("Circle16"); }
        }
        internal static Bitmap CircleGreen16
        {
            get { return (Bitmap)ResourceManager.GetObject("CircleGreen16"); }
        }
        internal static Bitmap CircleRed16
        {
            get { return (Bitmap)ResourceManager.GetObject("CircleRed16"); }
        }
        internal static Bitmap CircleYellow16
        {
            get { return (Bitmap)ResourceManager.GetObject("CircleYellow16"); }
        }
        internal static Bitmap Clock
        {
            get { return (Bitmap)ResourceManager.GetObject("Clock"); }
        }
        internal static Bitmap DISK
        {
            get { return (Bitmap)ResourceManager.GetObject("DISK"); }
        }
        internal static Bitmap DiagDisable
        {
            get { return (Bitmap)ResourceManager.GetObject("DiagDisable"); }
        }
        internal static Bitmap Edit
        {
            get { return (Bitmap)ResourceManager.GetObject("Edit"); }
        }
        internal static Bitmap MapAngCourse
        {
            get { return (Bitmap)ResourceManager.GetObject("MapAngCourse"); }
        }
        internal static Bitmap MapAngFixed
        {
            get { return (Bitmap)ResourceManager.GetObject("MapAngFixed"); }
        }
        internal static Bitmap MapAngNorth
        {
            get { return (Bitmap)ResourceManager.GetObject("MapAngNorth"); }
        }
        internal static Bitmap Search
        {
            get { return (Bitmap)ResourceManager.GetObject("Search"); }
        }
        internal static Bitmap TooltipInfo
        {
            get { return (Bitmap)ResourceManager.GetObject("TooltipInfo"); }
        }
        internal static Bitmap bezel
        {
            get { return (Bitmap)ResourceManager.GetObject("bezel"); }
        }
        internal static Bitmap heading
        {
            get { return (Bitmap)ResourceManager.GetObject("heading"); }
        }
        internal static Bitmap horizon
        {
            get { return (Bitmap)ResourceManager.GetObject("horizon"); }
        }
        internal static Bitmap wings
        {
            get { return (Bitmap)ResourceManager.GetObject("wings"); }
        }
    }
}
