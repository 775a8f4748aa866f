using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Chooser behind FMng.ChooseLog: lists the items of a list, marks those named in a log's
    /// comments, and on OK writes the marked names back as the comments (kept names first, in
    /// their order, then the new ones). As the SpVarMng panel it lists every variable with its
    /// live value instead.
    /// </summary>
    public class ucChooseLog : ucItem
    {
        private VelnonorListView lvItems;
        private Button btOK;
        private Button btCancel;
        private VelnonorItem myList;
        private VelnonorLog myLog;
        private Timer myTimer;

        public ucChooseLog(VelnonorUC fi)
            : base(fi)
        {
            // Sized first: the anchors keep the distances to the edges at the time of adding.
            Size = new Size(340, 338);
            lvItems = new VelnonorListView();
            lvItems.SetBounds(0, 0, 340, 300);
            lvItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            btOK = new Button();
            btOK.Text = "OK";
            btOK.SetBounds(178, 306, 75, 26);
            btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOK.Click += new EventHandler(btOK_Click);
            btCancel = new Button();
            btCancel.Text = "Cancel";
            btCancel.SetBounds(259, 306, 75, 26);
            btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btCancel.Click += new EventHandler(btCancel_Click);
            Controls.AddRange(new Control[] { lvItems, btOK, btCancel });
        }

        public void InitChooseLog(VelnonorItem list, VelnonorLog log, string[] cols, int[] widths)
        {
            myList = list;
            myLog = log;
            lvItems.SetVelnonorItem(list);
            for (int i = 0; i < cols.Length; i++) lvItems.AddColumn(cols[i], widths[i]);
            lvItems.Multiple = true;
            lvItems.UpdateList();
        }

        public void InitFavorites()
        {
            InitChooseLog(FMng.VelnonorVars, null, new string[] { "Name", "Value", "Type" }, new int[] { 160, 100, 80 });
            btOK.Visible = btCancel.Visible = false;
            lvItems.Height = Height;
            myTimer = new Timer();
            myTimer.Interval = 1000;
            myTimer.Tick += new EventHandler(OnTimer);
        }

        private void OnTimer(object sender, EventArgs e)
        {
            lvItems.UpdateValues();
        }

        /// <summary>
        /// The rows are in the list's order until a column is clicked, so row i is item i here.
        /// </summary>
        public override void OnLoad()
        {
            base.OnLoad();
            if (myLog != null)
            {
                for (int i = 0; i < myLog.Comments.Count; i++)
                {
                    int j = myList.IndexOf(myLog.Comments[i].ItemName);
                    if (j > -1) lvItems.Items[j].Selected = true;
                }
            }
            if (myTimer != null)
            {
                lvItems.UpdateList();
                myTimer.Enabled = true;
            }
        }

        public override void OnClose()
        {
            if (myTimer != null) myTimer.Enabled = false;
            base.OnClose();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            List<int> sel = new List<int>(lvItems.Selection);
            List<string> names = new List<string>();
            for (int i = 0; i < myLog.Comments.Count; i++)
            {
                if (sel.Contains(myList.IndexOf(myLog.Comments[i].ItemName))) names.Add(myLog.Comments[i].ItemName);
            }
            for (int i = 0; i < sel.Count; i++)
            {
                if (myList[sel[i]] != null && !names.Contains(myList[sel[i]].ItemName)) names.Add(myList[sel[i]].ItemName);
            }
            myLog.ClearComments();
            for (int i = 0; i < names.Count; i++) myLog.AddComment(new VelnonorItem("#comment", names[i], myLog));
            CloseControl(DialogResult.OK);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            CloseControl(DialogResult.Cancel);
        }
    }
}
