/*
 * Windows Forms control that extends the network attribute editor with an optional input-stream
 * picker, listing output channels of selected device types and keeping the choice in the item's
 * "InStream" attribute. InitAttr loads the attribute into the picker, UpdateItem writes it back
 * before the base update, and picker edits call OnChange.
 */
using System;
using System.Windows.Forms;

namespace LorroZa
{
    public partial class ucAttrNetStream : ucAttrNetwork
    {
        /// <summary>
        /// bOut shows or hides all three picker controls; bHost and bTime go to the base in that
        /// order.
        /// </summary>
        public ucAttrNetStream(VelnonorUC fi, bool bOut, bool bTime, bool bHost) : base(fi, bHost, bTime)
        {
            InitializeComponent();

            lbInputStream.Visible = bOut;
            cmbInputStream.Visible = bOut;
            pbInputStream.Visible = bOut;

            cmbInputStream.Items.Clear();
            // The blank first entry lets no stream be chosen.
            cmbInputStream.Items.Add("");

            ToolTip tt = new ToolTip();
            tt.SetToolTip(lbInputStream, "Link with device stream channel to receive the data that we want to send to the network");
            tt.SetToolTip(pbInputStream, "Link with device stream channel to receive the data that we want to send to the network");

            VelnonorItem fiItems = FMng.StreamChannels;
            for (int i = 0; i < fiItems.Count; i++)
            {
                switch (fiItems[i].ItemType)
                {
                    // Only channels under these device types are offered.
                    case "ActisenseDev":
                    case "YachtN2KDev":
                    case "SpVectorNav200BinDev":
                    case "Sp3DMDev_MIP":
                    case "SpHubDev":
                    case "SpFiSensDev":
                        for (int j = 0; j < fiItems[i].Count; j++)
                        {
                            // Compares the child's name past the parent's name length, e.g. parent
                            // "Dev1" and child "Dev1_OutStream" give "_OutStream".
                            if (fiItems[i][j].ItemName.Substring(fiItems[i].ItemName.Length) == "_OutStream")
                                cmbInputStream.Items.Add(fiItems[i][j].ItemName);
                        }
                        break;
                }
            }
        }
        public ucAttrNetStream()
        {
            InitializeComponent();
        }

        public override void InitAttr(VelnonorItem newItem)
        {
            base.InitAttr(newItem);
            if (cmbInputStream.Visible)
                cmbInputStream.Text = newItem.GetAttribute("InStream");
        }
        public override void UpdateItem(VelnonorItem newItem)
        {
            // Writes the picker text even when the picker is hidden.
            newItem.SetAttribute("InStream", cmbInputStream.Text);
            base.UpdateItem(newItem);
        }
        public override bool IsCorrect()
        {
            return base.IsCorrect();
        }
        private void cmbInputStream_TextChanged(object sender, EventArgs e)
        {
            OnChange();
        }
    }
}
