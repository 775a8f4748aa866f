using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Network settings of a device that has a window of its own: "Edit Net" closes the editor and
    /// opens that window.
    /// </summary>
    public class ucAttrNetWithUC : ucAttrNetwork
    {
        private string MyWinType;
        private Button btnEdit;

        public ucAttrNetWithUC(VelnonorUC fi, bool bHost, bool bTime)
            : base(fi, bHost, bTime)
        {
            btnEdit = new Button();
            btnEdit.Location = new Point(6, 129);
            btnEdit.Size = new Size(66, 30);
            btnEdit.Text = "Edit Net";
            btnEdit.UseVisualStyleBackColor = true;
            btnEdit.Click += new EventHandler(btnEdit_Click);
            Controls.Add(btnEdit);
        }

        public override void InitAttr(VelnonorItem newItem)
        {
            base.InitAttr(newItem);
            MyWinType = newItem.ItemType;
            // An object not yet on the server has no window to open.
            btnEdit.Enabled = newItem.HasXmlNode;
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            UCParent.UC.CloseControl(DialogResult.OK);
            FMng.NewWindow(MyWinType, UCParent.ItemName, false);
        }
    }
}
