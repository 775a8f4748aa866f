/*
 * Adds read and write timeouts and a linked input stream to the inherited serial port settings
 * panel. The constructor's In and Out flags decide which of these controls are shown. InitAttr
 * loads attributes into the visible controls, UpdateItem writes them back, and IsCorrect checks
 * them on top of the base checks. Edits reach the base through OnChange, and clicks on a timeout
 * box fill it from FMng's keypad.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;

namespace LorroZa
{
    public partial class ucAttrSerialStream : ucAttrSerialSettings
    {
        /// <summary>
        /// In shows the read timeout row; Out shows the write timeout row and the input stream
        /// picker with its info icon; bOut is only passed to the base.
        /// </summary>
        public ucAttrSerialStream(VelnonorUC fi, bool bOut, bool In, bool Out) : base(fi, bOut)
        {
            InitializeComponent();

            lbReadTimeout.Visible = In;
            txtReadTimeout.Visible = In;
            lbWriteTimeout.Visible = Out;
            txtWriteTimeout.Visible = Out;
            lbInputStream.Visible = Out;
            cmbInputStream.Visible = Out;
            pbInputStream.Visible = Out;

            // The blank first entry lets the user leave the link empty, since the DropDownList
            // style allows only listed names.
            cmbInputStream.Items.Clear();
            cmbInputStream.Items.Add("");

            // tooltips
            ToolTip tt = new ToolTip();
            tt.SetToolTip(lbInputStream, "Link with device stream channel to receive the data that we want to send to the serial port");
            tt.SetToolTip(pbInputStream, "Link with device stream channel to receive the data that we want to send to the serial port");

            VelnonorItem fiStreamChannel = this.FMng.StreamChannels;
            // Only channels of the six listed item types add entries; any other type is skipped.
            for (int i = 0; i < fiStreamChannel.Count; i++)
            {
                switch (fiStreamChannel[i].ItemType)
                {
                    case "ActisenseDev":
                    case "YachtN2KDev":
                    case "SpVectorNav200BinDev":
                    case "Sp3DMDev_MIP":
                    case "SpHubDev":
                    case "SpFiSensDev":
                        for (int j = 0; j < fiStreamChannel[i].Count; j++)
                        {
                            // Keeps a child whose name, read from the parent name's length onward,
                            // is exactly "_OutStream": under parent "Hub1", "Hub1_OutStream" is
                            // added and "Hub1_InStream" is not.
                            if (fiStreamChannel[i][j].ItemName.Substring(fiStreamChannel[i].ItemName.Length) == "_OutStream")
                                cmbInputStream.Items.Add(fiStreamChannel[i][j].ItemName);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the controls only, so no stream names are listed.
        /// </summary>
        public ucAttrSerialStream()
        {
            InitializeComponent();
        }

        public override void InitAttr(VelnonorItem newSerial)
        {
            base.InitAttr(newSerial);
            // Visibility fixed in the constructor decides which attributes are read.
            if (txtReadTimeout.Visible) txtReadTimeout.Text = newSerial.GetAttribute("_ReadTimeOut");
            if (txtWriteTimeout.Visible) txtWriteTimeout.Text = newSerial.GetAttribute("_WriteTimeOut");
            if (cmbInputStream.Visible) cmbInputStream.Text = newSerial.GetAttribute("InStream");

        }
        public override void UpdateItem(VelnonorItem newSerial)
        {
            base.UpdateItem(newSerial);
            // Only the attributes InitAttr loaded are written; a hidden control keeps what is stored.
            if (txtReadTimeout.Visible) newSerial.SetAttribute("_ReadTimeOut", txtReadTimeout.Text);
            if (txtWriteTimeout.Visible) newSerial.SetAttribute("_WriteTimeOut", txtWriteTimeout.Text);
            if (cmbInputStream.Visible) newSerial.SetAttribute("InStream", cmbInputStream.Text);
        }

        public override bool IsCorrect()
        {
            bool bIsCorrect = base.IsCorrect();
            // Only emptiness is checked here; a hidden timeout never fails the check.
            if (txtReadTimeout.Visible) bIsCorrect &= (txtReadTimeout.Text.Length > 0);
            if (txtWriteTimeout.Visible) bIsCorrect &= (txtWriteTimeout.Text.Length > 0);
            return bIsCorrect;
        }

        private void cmbInputStream_TextChanged(object sender, EventArgs e)
        {
            OnChange();
        }

        private void txtReadTimeout_TextChanged(object sender, EventArgs e)
        {
            OnChange();
        }

        private void txtWriteTimeout_TextChanged(object sender, EventArgs e)
        {
            OnChange();
        }

        private void txtReadTimeout_Click(object sender, EventArgs e)
        {
            // Setting Text raises TextChanged, so a keypad entry also reaches OnChange.
            txtReadTimeout.Text = this.FMng.GetKeypadValue("Read Timeout", txtReadTimeout.Text, TextBoxNum.TextNumType.UnsignedInteger);
        }

        private void txtWriteTimeout_Click(object sender, EventArgs e)
        {
            txtWriteTimeout.Text = this.FMng.GetKeypadValue("Write Timeout", txtWriteTimeout.Text, TextBoxNum.TextNumType.UnsignedInteger);
        }
    }
}
