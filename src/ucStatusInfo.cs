/*
 * Builds one labelled text box per status-bar attribute, fills the boxes from a status item and
 * writes them back. InitItem must run before OK is clicked, because btOK_Click writes into the
 * item that InitItem stored. OK sets each trimmed text, saves the item and the configuration, has
 * the main window re-read its status info and indexes, and closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Edits the names of the variables the status bar shows (StatusInfo's attributes) and
    /// applies them at once.
    /// </summary>
    public class ucStatusInfo : ucItem
    {
        /// <summary>
        /// The two arrays pair by index and must keep the same length: the constructor reads
        /// LABELS[i] for every i below ATTRIBUTES.Length, and myBoxes is sized from ATTRIBUTES.
        /// </summary>
        static readonly string[] ATTRIBUTES = { "_CPUVar", "_DiskVar", "_TimeVar", "_DeclMagnVar", "_TimeInPlots" };
        static readonly string[] LABELS = { "CPU variable", "Disk variable", "Time variable", "Declination variable", "PC time in plots (1)" };

        private TextBox[] myBoxes = new TextBox[ATTRIBUTES.Length];
        private VelnonorItem myStatusInfo;

        public ucStatusInfo(VelnonorUC fi)
            : base(fi)
        {
            for (int i = 0; i < ATTRIBUTES.Length; i++)
            {
                Label lb = new Label();
                lb.Text = LABELS[i];
                // Rows are 30 pixels apart, and each box sits 2 pixels above its label; the fifth
                // row (i = 4) puts the label at y 130 and the box at 128, and the OK button lands
                // at y 160.
                lb.SetBounds(8, 10 + i * 30, 140, 22);
                myBoxes[i] = new TextBox();
                myBoxes[i].SetBounds(150, 8 + i * 30, 140, 22);
                Controls.Add(lb);
                Controls.Add(myBoxes[i]);
            }
            Button btOK = new Button();
            btOK.Text = "OK";
            btOK.SetBounds(150, 10 + ATTRIBUTES.Length * 30, 80, 26);
            btOK.Click += new EventHandler(btOK_Click);
            Controls.Add(btOK);
            Size = new Size(310, 50 + ATTRIBUTES.Length * 30);
        }

        public void InitItem(VelnonorItem statusInfo)
        {
            myStatusInfo = statusInfo;
            for (int i = 0; i < ATTRIBUTES.Length; i++)
                myBoxes[i].Text = statusInfo.GetAttribute(ATTRIBUTES[i]);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < ATTRIBUTES.Length; i++)
                myStatusInfo.SetAttribute(ATTRIBUTES[i], myBoxes[i].Text.Trim());
            // The main window is refreshed only after both the item and the configuration have
            // been saved.
            myStatusInfo.SaveXml(true);
            FMng.SaveConfig();
            FMng.WinMain.InitStatusInfo();
            FMng.WinMain.ReloadIndexes();
            CloseControl(DialogResult.OK);
        }
    }
}
