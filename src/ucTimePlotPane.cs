/*
 * InitGRPane copies a pane's item into the controls and must run before OK is clicked, since OK
 * writes back into myPane's item. OK first checks the decimals and both limits, and it writes
 * nothing and keeps the dialog open while any of them is bad. Otherwise it stores every channel's
 * alias, colour and local flag, the names of channels 2 to 4, and the pane values, then closes.
 * Channel 1's name is shown from the item's ItemName; its combo is disabled and the name is never
 * written back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Settings of one time plot pane: up to four channels (variable, alias, colour, local flag;
    /// channel 1 is the pane's own variable), the decimals of the read-outs, the Y limits ("" or
    /// "Auto" for automatic) and the average, absolute and angle flags. OK writes them into the
    /// pane's item, the attributes grTimePlotPane.InitAttributes reads.
    /// </summary>
    public class ucTimePlotPane : ucItem
    {
        private grTimePlotPane myPane;
        /// <summary>
        /// Each array has one slot per channel: index i is channel i + 1.
        /// </summary>
        private ComboBox[] cmbName = new ComboBox[4];
        private TextBox[] txtAlias = new TextBox[4];
        private TextBox[] txtColor = new TextBox[4];
        private CheckBox[] chkLocal = new CheckBox[4];
        private TextBox txtDec;
        private TextBox txtMax;
        private TextBox txtMin;
        private CheckBox chkAvg;
        private CheckBox chkAbs;
        private CheckBox chkAng;
        private Button btOK;
        private Button btCancel;

        public ucTimePlotPane(VelnonorUC fi)
            : base(fi)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Channel N's attributes carry the suffix N, channel 1's none (its colour and local flag
        /// are the pane's own "Color" and "Local").
        /// </summary>
        private static string Suffix(int i)
        {
            // For example, i = 0 gives "" and so "Color", while i = 1 gives "2" and so "Color2".
            return i == 0 ? "" : (i + 1).ToString();
        }

        public void InitGRPane(grTimePlotPane pane)
        {
            myPane = pane;
            VelnonorItem fi = pane.GRProperties;
            for (int i = 0; i < 4; i++)
            {
                cmbName[i].Items.Clear();
                for (int j = 0; j < FMng.VelnonorVars.Count; j++) cmbName[i].Items.Add(FMng.VelnonorVars[j].ItemName);
                // The text is set after the list is filled, so a name missing from the list is
                // still shown in the editable combo.
                cmbName[i].Text = i == 0 ? fi.ItemName : fi.GetAttribute("Name" + Suffix(i));
                txtAlias[i].Text = fi.GetAttribute("PaneAlias" + Suffix(i));
                txtColor[i].Text = fi.GetAttribute("Color" + Suffix(i));
                // Only the exact value "1" checks a box.
                chkLocal[i].Checked = fi.GetAttribute("Local" + Suffix(i)) == "1";
            }
            txtDec.Text = fi.GetAttribute("PaneDec");
            txtMax.Text = fi.GetAttribute("PaneMax");
            txtMin.Text = fi.GetAttribute("PaneMin");
            chkAvg.Checked = fi.GetAttribute("PaneAvg") == "1";
            chkAbs.Checked = fi.GetAttribute("PaneAbs") == "1";
            chkAng.Checked = fi.GetAttribute("PaneAng") == "1";
            // FindForm is null until the control is hosted, and then the title is left as it was.
            if (FindForm() != null) FindForm().Text = "Editing " + fi.ItemName;
        }

        /// <summary>
        /// A limit or decimals the pane could not read keeps the dialog open.
        /// </summary>
        private bool IsNumber(TextBox txt, bool bAuto)
        {
            double d;
            // With bAuto, an empty box or "Auto" passes; otherwise the text must parse under
            // FMng.Format. A failing box turns pink.
            bool bOK = (bAuto && (txt.Text == "" || txt.Text == "Auto")) ||
                double.TryParse(txt.Text, System.Globalization.NumberStyles.Float, FMng.Format, out d);
            txt.BackColor = bOK ? SystemColors.Window : Color.Pink;
            return bOK;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            int iDec;
            // Decimals may be empty or an integer; int.TryParse here uses the current culture, not
            // FMng.Format.
            bool bDec = txtDec.Text == "" || int.TryParse(txtDec.Text, out iDec);
            txtDec.BackColor = bDec ? SystemColors.Window : Color.Pink;
            // The non-short-circuit & runs all three checks, so every bad box turns pink at once
            // instead of stopping at the first.
            if (!(IsNumber(txtMax, true) & IsNumber(txtMin, true) & bDec)) return;

            VelnonorItem fi = myPane.GRProperties;
            for (int i = 0; i < 4; i++)
            {
                // Channel 1's name is skipped because it is the item's own ItemName.
                if (i > 0) fi.SetAttribute("Name" + Suffix(i), cmbName[i].Text.Trim());
                // Aliases and colours are stored untrimmed, unlike the channel names.
                fi.SetAttribute("PaneAlias" + Suffix(i), txtAlias[i].Text);
                fi.SetAttribute("Color" + Suffix(i), txtColor[i].Text);
                fi.SetAttribute("Local" + Suffix(i), chkLocal[i].Checked ? "1" : "0");
            }
            fi.SetAttribute("PaneDec", txtDec.Text);
            fi.SetAttribute("PaneMax", txtMax.Text);
            fi.SetAttribute("PaneMin", txtMin.Text);
            fi.SetAttribute("PaneAvg", chkAvg.Checked ? "1" : "0");
            fi.SetAttribute("PaneAbs", chkAbs.Checked ? "1" : "0");
            fi.SetAttribute("PaneAng", chkAng.Checked ? "1" : "0");
            CloseControl(DialogResult.OK);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            CloseControl(DialogResult.Cancel);
        }

        #region Layout
        private Label NewLabel(string strText, int x, int y)
        {
            Label lb = new Label();
            lb.Text = strText;
            lb.AutoSize = true;
            lb.Location = new Point(x, y + 3);
            Controls.Add(lb);
            return lb;
        }

        private TextBox NewText(int x, int y, int w)
        {
            TextBox txt = new TextBox();
            txt.Location = new Point(x, y);
            txt.Width = w;
            Controls.Add(txt);
            return txt;
        }

        private CheckBox NewCheck(string strText, int x, int y)
        {
            CheckBox chk = new CheckBox();
            chk.Text = strText;
            chk.Location = new Point(x, y);
            chk.AutoSize = true;
            Controls.Add(chk);
            return chk;
        }

        /// <summary>
        /// Channel rows start at y 28 and are 28 pixels apart, so channel 4 sits at y 112 and the
        /// decimals row at y 146.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            NewLabel("Variable", 70, 4);
            NewLabel("Alias", 216, 4);
            NewLabel("Colour", 322, 4);
            for (int i = 0; i < 4; i++)
            {
                int y = 28 + i * 28;
                NewLabel("Channel " + (i + 1), 4, y);
                cmbName[i] = new ComboBox();
                cmbName[i].Location = new Point(70, y);
                cmbName[i].Width = 140;
                Controls.Add(cmbName[i]);
                txtAlias[i] = NewText(216, y, 100);
                txtColor[i] = NewText(322, y, 90);
                chkLocal[i] = NewCheck("Local", 418, y);
            }
            cmbName[0].Enabled = false;
            NewLabel("Decimals", 4, 146);
            txtDec = NewText(70, 146, 40);
            NewLabel("Max", 130, 146);
            txtMax = NewText(166, 146, 70);
            NewLabel("Min", 250, 146);
            txtMin = NewText(286, 146, 70);
            chkAvg = NewCheck("Average", 4, 178);
            chkAbs = NewCheck("Absolute", 130, 178);
            chkAng = NewCheck("Angle", 250, 178);
            btOK = new Button();
            btOK.Text = "OK";
            btOK.Location = new Point(322, 212);
            btOK.Click += new EventHandler(btOK_Click);
            btCancel = new Button();
            btCancel.Text = "Cancel";
            btCancel.Location = new Point(404, 212);
            btCancel.Click += new EventHandler(btCancel_Click);
            Controls.Add(btOK);
            Controls.Add(btCancel);
            Name = "ucTimePlotPane";
            Size = new Size(486, 244);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
