/*
 * Blank item panel: both constructors only build the designer layout, one also passing fi to
 * ucItem.
 */
using System.Windows.Forms;

namespace LorroZa
{
    public partial class ucAnalog : ucItem
    {
        public ucAnalog(VelnonorUC fi)
            : base(fi)
        {
            InitializeComponent();
        }

        public ucAnalog()
        {
            InitializeComponent();
        }

    }
}
