using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Links the slots of an exchanger to variables: the left list shows the slots (the entries
    /// of the Expedition list, slot i = entry i) with the variable each one holds, the right list
    /// the variables. OK writes the links back as the exchanger's comments, one variable name per
    /// slot and "-_" for a slot with none.
    /// </summary>
    public class ucChooseExped : ucItem
    {
        private VelnonorListView lvSlots;
        private VelnonorListView lvVars;
        private Timer myTimer;
        private VelnonorItem mySlots;
        private VelnonorVarList myVars;
        private VelnonorLog myExchanger;
        private bool myShowValues;

        public ucChooseExped(VelnonorUC fi)
            : base(fi)
        {
            // The size comes first, as the anchors keep the distances to the edges it gives.
            Size = new Size(680, 450);
            lvSlots = new VelnonorListView();
            lvSlots.SetBounds(8, 8, 320, 400);
            lvSlots.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            lvVars = new VelnonorListView();
            lvVars.SetBounds(336, 8, 336, 400);
            lvVars.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.Add(lvSlots);
            Controls.Add(lvVars);
            string[] saButtons = { "Link", "Unlink", "OK", "Cancel" };
            EventHandler[] ehButtons = { btLink_Click, btUnlink_Click, btOK_Click, btCancel_Click };
            for (int i = 0; i < saButtons.Length; i++)
            {
                Button bt = new Button();
                bt.Text = saButtons[i];
                bt.SetBounds(8 + i * 88, 416, 80, 26);
                bt.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                bt.Click += ehButtons[i];
                Controls.Add(bt);
            }
            // The values of the variables are refreshed while the dialog is open.
            myTimer = new Timer();
            myTimer.Interval = 500;
            myTimer.Tick += new EventHandler(OnTimer);
        }

        /// <summary>
        /// bMulti lets several slots be chosen at once, to link or unlink them together.
        /// </summary>
        public void InitChooseExped(VelnonorVarList vars, VelnonorItem list, VelnonorLog exchanger, string[] cols, int[] widths, bool bMulti)
        {
            myVars = vars;
            myExchanger = exchanger;
            mySlots = new VelnonorItem("VelnonorItem", "Slots", UCParent);
            for (int i = 0; i < list.Count; i++)
            {
                // The names come from a fixed-size buffer: the text ends at the first NUL.
                string strName = list[i].ItemName;
                if (strName.IndexOf('\0') > -1) strName = strName.Substring(0, strName.IndexOf('\0'));
                VelnonorItem fiSlot = new VelnonorItem("#comment", strName, mySlots);
                fiSlot.SetAttribute("Id", i.ToString());
                fiSlot.SetAttribute("Var", i < exchanger.Comments.Count ? exchanger.Comments[i].ItemName : "-_");
                mySlots.AddChild(fiSlot);
                NameRow(fiSlot.ItemView);
            }
            lvSlots.SetVelnonorItem(mySlots);
            lvSlots.AddColumn("Id", 40);
            lvSlots.AddColumn("Name", 120);
            lvSlots.AddColumn("Var", 140);
            lvSlots.FilterIndex = "Id";
            lvSlots.Multiple = bMulti;
            lvSlots.UpdateList();
            NameRows(lvSlots);

            for (int i = 0; i < vars.Count; i++)
                NameRow(vars[i].ItemView);
            lvVars.SetVelnonorItem(vars);
            for (int i = 0; i < cols.Length; i++)
                lvVars.AddColumn(cols[i], widths[i]);
            lvVars.UpdateList();
            NameRows(lvVars);
            myShowValues = Array.IndexOf(cols, "Value") > -1;
            myTimer.Enabled = true;
        }

        private void SetSlots(string strVar)
        {
            int[] iaSlots = lvSlots.Selection;
            for (int i = 0; i < iaSlots.Length; i++)
                if (iaSlots[i] > -1) mySlots[iaSlots[i]].SetAttribute("Var", strVar);
            lvSlots.ClearSelection();
            NameRows(lvSlots);
            lvSlots.UpdateValues();
        }

        private void btLink_Click(object sender, EventArgs e)
        {
            int[] iaVars = lvVars.Selection;
            if (iaVars.Length > 0 && iaVars[0] > -1) SetSlots(myVars[iaVars[0]].ItemName);
        }

        private void btUnlink_Click(object sender, EventArgs e)
        {
            SetSlots("-_");
        }

        /// <summary>
        /// The comments run up to the last linked slot.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            int iLast = mySlots.Count - 1;
            while (iLast > -1 && mySlots[iLast].GetAttribute("Var") == "-_") iLast--;
            myExchanger.ClearComments();
            for (int i = 0; i <= iLast; i++)
                myExchanger.AddComment(new VelnonorItem("#comment", mySlots[i].GetAttribute("Var"), myExchanger));
            CloseControl(DialogResult.OK);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            CloseControl(DialogResult.Cancel);
        }

        private void OnTimer(object sender, EventArgs e)
        {
            NameRows(lvSlots);
            NameRows(lvVars);
            // Reading the values that are shown keeps them coming from the server.
            for (int i = 0; myShowValues && i < myVars.Count; i++)
                myVars[i].ToDouble();
            lvVars.UpdateValues();
        }

        private static void NameRows(ListView lv)
        {
            foreach (ListViewItem w in lv.Items) NameRow(w);
        }

        /// <summary>
        /// The lists find every column, the first one too, by its sub-item's name; under Mono an
        /// item's Name is not its first sub-item's, as it is on .NET.
        /// </summary>
        private static void NameRow(ListViewItem w)
        {
            w.SubItems[0].Name = w.Name;
        }

        public override void OnClose()
        {
            myTimer.Enabled = false;
            base.OnClose();
        }
    }
}
