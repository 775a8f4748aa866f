using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Settings of a stream device that has a window of its own: "Edit Net" closes the editor and
    /// opens that window.
    /// </summary>
    public class ucAttrStreamDevUC : ucAttributes
    {
        private string MyWinType;
        private Button btnEdit;

        public ucAttrStreamDevUC(string strType, VelnonorUC fi)
            : base(fi)
        {
            btnEdit = new Button();
            btnEdit.Location = new Point(6, 129);
            btnEdit.Size = new Size(66, 30);
            btnEdit.Text = "Edit Net";
            btnEdit.UseVisualStyleBackColor = true;
            btnEdit.Click += new EventHandler(btnEdit_Click);
            Controls.Add(btnEdit);
            MyWinType = strType;
        }

        public override void InitAttr(VelnonorItem newItem)
        {
            base.InitAttr(newItem);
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
