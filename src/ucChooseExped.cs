using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Links the slots of an exchanger (Expedition's variables, a device's data slots) to
    /// variables: slot i of the list takes the variable named by comment i of the exchanger, "-_"
    /// when none. OK writes one comment per slot back into the exchanger.
    /// </summary>
    public class ucChooseExped : ucItem
    {
        private VelnonorVarList myVars;
        private VelnonorLog myExchanger;
        private List<string> myLinks = new List<string>();

        private ListView lvSlots;
        private VelnonorListView lvVars;
        private Button btLink;
        private Button btUnlink;
        private Button btOK;
        private Button btCancel;
        private Timer myTimer;

        public ucChooseExped(VelnonorUC fi)
            : base(fi)
        {
            InitializeComponent();
        }

        /// <summary>
        /// cols and widths are the columns of the variable list (sub-item names of the variables).
        /// Every caller passes true as the last argument.
        /// </summary>
        public void InitChooseExped(VelnonorVarList vars, VelnonorItem list, VelnonorLog exchanger, string[] cols, int[] widths, bool bFlag)
        {
            myVars = vars;
            myExchanger = exchanger;
            int iWidth = 25;
            lvVars.SetVelnonorItem(vars);
            for (int i = 0; i < cols.Length; i++)
            {
                lvVars.AddColumn(cols[i], widths[i]);
                iWidth += widths[i];
            }
            lvVars.UpdateList();
            lvSlots.Items.Clear();
            myLinks.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                // Slots beyond the exchanger's comments start unlinked.
                myLinks.Add(i < exchanger.Comments.Count ? exchanger.Comments[i].ItemName : "-_");
                // Slot names lose trailing NULs for display only. Links stay matched by index, not
                // by name.
                lvSlots.Items.Add(list[i].ItemName.TrimEnd('\0')).SubItems.Add(myLinks[i]);
            }
            // The width fits the variable columns plus 25. With widths 100 and 80, that is 242 +
            // 205 + 6 = 453.
            Size = new Size(lvVars.Left + iWidth + 6, Height);
            // The values are refreshed only when a "Value" column is shown.
            myTimer.Enabled = Array.IndexOf(cols, "Value") > -1;
        }

        /// <summary>
        /// The values shown are read, which keeps them coming from the server.
        /// </summary>
        private void myTimer_Tick(object sender, EventArgs e)
        {
            for (int i = 0; i < myVars.Count; i++) myVars[i].ToDouble();
            lvVars.UpdateValues();
        }

        public override void OnClose()
        {
            // Stopped before closing, so no tick reads the variables after the dialog is gone.
            myTimer.Enabled = false;
            base.OnClose();
        }

        private void Link(string strVar)
        {
            // With no slot selected, Link and Unlink do nothing.
            if (lvSlots.SelectedIndices.Count == 0) return;
            int i = lvSlots.SelectedIndices[0];
            myLinks[i] = strVar;
            lvSlots.Items[i].SubItems[1].Text = strVar;
        }

        private void btLink_Click(object sender, EventArgs e)
        {
            int[] sel = lvVars.Selection;
            // Nothing selected, or an index of -1, links nothing.
            if (sel.Length > 0 && sel[0] > -1) Link(myVars[sel[0]].ItemName);
        }

        private void btUnlink_Click(object sender, EventArgs e)
        {
            Link("-_");
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // The slots that were not listed (none when the library did not load) keep their links.
            for (int i = myLinks.Count; i < myExchanger.Comments.Count; i++) myLinks.Add(myExchanger.Comments[i].ItemName);
            // All comments are rewritten in slot order. The new count is the larger of the slot
            // count and the old comment count.
            myExchanger.ClearComments();
            for (int i = 0; i < myLinks.Count; i++)
                myExchanger.AddComment(new VelnonorItem("#comment", myLinks[i], myExchanger));
            CloseControl(DialogResult.OK);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            CloseControl(DialogResult.Cancel);
        }

        private void InitializeComponent()
        {
            lvSlots = new ListView();
            lvVars = new VelnonorListView();
            btLink = new Button();
            btUnlink = new Button();
            btOK = new Button();
            btCancel = new Button();
            myTimer = new Timer();
            myTimer.Interval = 500;
            myTimer.Tick += new EventHandler(myTimer_Tick);
            SuspendLayout();
            Size = new Size(560, 400);
            lvSlots.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            lvSlots.Location = new Point(6, 6);
            lvSlots.Size = new Size(230, 346);
            lvSlots.View = View.Details;
            lvSlots.FullRowSelect = true;
            lvSlots.GridLines = true;
            lvSlots.HideSelection = false;
            lvSlots.MultiSelect = false;
            lvSlots.Columns.Add("Slot", 110);
            lvSlots.Columns.Add("Variable", 110);
            lvVars.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvVars.Location = new Point(242, 6);
            lvVars.Size = new Size(312, 346);
            lvVars.HideSelection = false;
            lvVars.DoubleClick += new EventHandler(btLink_Click);
            AddButton(btLink, "Link", 6, AnchorStyles.Left, btLink_Click);
            AddButton(btUnlink, "Unlink", 87, AnchorStyles.Left, btUnlink_Click);
            AddButton(btOK, "OK", 398, AnchorStyles.Right, btOK_Click);
            AddButton(btCancel, "Cancel", 479, AnchorStyles.Right, btCancel_Click);
            Controls.Add(lvSlots);
            Controls.Add(lvVars);
            ResumeLayout(false);
        }

        private void AddButton(Button bt, string strText, int x, AnchorStyles side, EventHandler click)
        {
            bt.Anchor = AnchorStyles.Bottom | side;
            bt.Location = new Point(x, 360);
            bt.Size = new Size(75, 30);
            bt.Text = strText;
            bt.Click += click;
            Controls.Add(bt);
        }
    }
}
