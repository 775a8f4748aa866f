using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// The window of a VelnonorBox; status holds the box's last value.
    /// </summary>
    public class ucBox : Form
    {
        public long status;

        public ucBox(VelnonorBox box)
        {
            Text = box.ItemName;
        }
    }
}
