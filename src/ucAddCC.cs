using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Dialog behind a widget's "Add" entry: the chosen widget type gets a new item under the
    /// widget's item and joins it through AddCC.
    /// </summary>
    public class ucAddCC : ucItem
    {
        /// <summary>
        /// The widget whose "Add" entry opened the dialog. The new item becomes its child.
        /// </summary>
        private ccItem myParent;
        private ComboBox cmbType;

        public ucAddCC(VelnonorUC fi)
            : base(fi)
        {
            cmbType = new ComboBox();
            cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbType.Items.AddRange(new string[] { "ccLabel", "ccLabelVar", "ccSingleVar", "ccSingleVarButtons", "ccStringVar",
                "ccArtificialHorizon", "ccPanel", "ccPicturePanel", "ccLayoutPanel", "ccSplitPanel", "ccListView",
                "ccGraph", "ccTimePlot", "ccRaceMap", "ccStartMap" });
            // Index 1 preselects "ccLabelVar".
            cmbType.SelectedIndex = 1;
            cmbType.SetBounds(6, 6, 200, 22);
            Button btOK = new Button();
            btOK.Text = "OK";
            btOK.SetBounds(50, 36, 75, 26);
            btOK.Click += new EventHandler(btOK_Click);
            Button btCancel = new Button();
            btCancel.Text = "Cancel";
            btCancel.SetBounds(131, 36, 75, 26);
            btCancel.Click += new EventHandler(btCancel_Click);
            Controls.AddRange(new Control[] { cmbType, btOK, btCancel });
            Size = new Size(212, 68);
        }

        public override void InitUC(ucItem item)
        {
            myParent = (ccItem)item;
        }

        /// <summary>
        /// The new item is named after its type with the first number free in its window's
        /// configuration, e.g. "ccLabelVar2".
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            string strType = cmbType.Text;
            // The search starts at the top item, so the number is unique in the whole window, not
            // only among siblings. With ccLabel1 and ccLabel2 taken anywhere, the next is
            // ccLabel3.
            VelnonorItem fiTop = myParent.UCProperties;
            while (fiTop.ItemParent != null) fiTop = fiTop.ItemParent;
            int n = 1;
            while (fiTop.FindSubChild(strType + n) != null) n++;
            VelnonorItem fi = new VelnonorItem(strType, strType + n, myParent.UCProperties);
            myParent.UCProperties.AddChild(fi);
            VelnonorUC ui = new VelnonorUC(strType, myParent.UCParent, fi);
            // Every type in the list must make a ccItem, or this cast throws.
            ccItem cc = (ccItem)ui.UC;
            // The size the new widget's type gives it is stored, so the saved item keeps it.
            fi.SetAttribute("Width", cc.Width.ToString());
            fi.SetAttribute("Height", cc.Height.ToString());
            myParent.AddCC(cc);
            // OnLoad runs only after AddCC has joined the widget to its parent.
            cc.OnLoad();
            cc.SaveProperties();
            CloseControl(DialogResult.OK);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            CloseControl(DialogResult.Cancel);
        }
    }
}
