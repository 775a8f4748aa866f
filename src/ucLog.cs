using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace LorroZa
{
    /// <summary>
    /// Host of the attribute editor of one server object, in a window named after the object: it
    /// asks the server for the object's XML, builds the item and its editor (FMng.NewAttr) and,
    /// on OK, writes a change back to the item and sends it to the server. ucNetwork, ucSerial
    /// and ucStreamDev are the same host for the other families.
    /// </summary>
    public class ucLog : ucItem
    {
        private VelnonorItem myItem;
        private ucAttributes myAttr;
        private bool myChanged;
        private Panel pnButtons;
        private Button btOK;
        private Button btCancel;

        public ucLog(VelnonorUC fi)
            : base(fi)
        {
            InitializeComponent();
        }

        public override void OnLoad()
        {
            base.OnLoad();
            // Replies tagged with the object's name come to this window and go on to the editor.
            FMng.AddToComm(UCParent);
            if (myItem == null) SendCommand(UCName, "ls", "ls");
        }

        public override void DecodeResponse(string strId, string strResponse)
        {
            if (strId == "ls" && myItem == null) InitItem(strResponse);
            if (myAttr != null) myAttr.DecodeResponse(strId, strResponse);
        }

        private void InitItem(string strXml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strXml);
            myItem = FMng.NewItem(doc.DocumentElement, UCParent);
            myAttr = FMng.NewAttr(myItem.ItemType, UCParent);
            if (myAttr == null)
            {
                FMng.StatusMsg(UCName, "No editor for " + myItem.ItemType);
                return;
            }
            // The window takes the editor's size (scaled to the screen's font).
            Form frm = FindForm();
            if (frm != null) frm.ClientSize = new Size(Math.Max(Width, myAttr.Width), myAttr.Height + pnButtons.Height);
            myAttr.Dock = DockStyle.Fill;
            Controls.Add(myAttr);
            myAttr.BringToFront();
            myAttr.InitAttr(myItem);
            myAttr.Changed += new EventHandler(myAttr_Changed);
            btOK.Enabled = true;
        }

        private void myAttr_Changed(object sender, EventArgs e)
        {
            myChanged = true;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            if (!myAttr.IsCorrect())
            {
                MessageBox.Show("Some values are not correct", UCName);
                return;
            }
            if (myChanged)
            {
                myAttr.UpdateItem(myItem);
                myItem.SendChanges();
                myItem.SendSave();
            }
            CloseControl(DialogResult.OK);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            CloseControl(DialogResult.Cancel);
        }

        private void InitializeComponent()
        {
            pnButtons = new Panel();
            btOK = new Button();
            btCancel = new Button();
            SuspendLayout();
            btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btOK.Enabled = false;
            btOK.Location = new Point(158, 4);
            btOK.Size = new Size(75, 30);
            btOK.Text = "OK";
            btOK.Click += new EventHandler(btOK_Click);
            btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btCancel.Location = new Point(239, 4);
            btCancel.Size = new Size(75, 30);
            btCancel.Text = "Cancel";
            btCancel.Click += new EventHandler(btCancel_Click);
            pnButtons.Dock = DockStyle.Bottom;
            pnButtons.Size = new Size(320, 38);
            pnButtons.Controls.Add(btOK);
            pnButtons.Controls.Add(btCancel);
            Controls.Add(pnButtons);
            Size = new Size(320, 283);
            ResumeLayout(false);
        }
    }
}
