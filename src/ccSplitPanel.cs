using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Container of two panels side by side, as ccLayoutPanel routes its children into its flow
    /// panel: the first child widget fills the left panel, the others go to the right one.
    /// </summary>
    public class ccSplitPanel : ccItem
    {
        private SplitContainer mySplit;

        public ccSplitPanel(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem)
        {
            mySplit = new SplitContainer();
            mySplit.Dock = DockStyle.Fill;
            mySplit.Panel1.MouseDown += new MouseEventHandler(ccSplitPanel_MouseDown);
            mySplit.Panel1.MouseUp += new MouseEventHandler(ccSplitPanel_MouseUp);
            mySplit.Panel2.MouseDown += new MouseEventHandler(ccSplitPanel_MouseDown);
            mySplit.Panel2.MouseUp += new MouseEventHandler(ccSplitPanel_MouseUp);
            Controls.Add(mySplit);
            Size = new System.Drawing.Size(300, 150);
            AddEnabled = true;
            DockEnabled = true;
        }

        public override void AddCC(ccItem newItem)
        {
            base.AddCC(newItem);
            (CCList.Count == 1 ? mySplit.Panel1 : mySplit.Panel2).Controls.Add(newItem);
        }

        protected override void LoadChildrens()
        {
            base.LoadChildrens();
            for (int i = 0; i < CCList.Count; i++) (i == 0 ? mySplit.Panel1 : mySplit.Panel2).Controls.Add(CCList[i]);
        }

        private void ccSplitPanel_MouseDown(object sender, MouseEventArgs e)
        {
            StartCounting();
        }

        private void ccSplitPanel_MouseUp(object sender, MouseEventArgs e)
        {
            ShowMenu(e.X, e.Y);
        }
    }
}
