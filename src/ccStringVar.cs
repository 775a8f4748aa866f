using System;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Shows a variable's text as it is (VelnonorVar.Value), where ccValue would format a number.
    /// </summary>
    public class ccStringVar : ccItem
    {
        private Label myValue;
        private VelnonorVar myVar;

        public ccStringVar(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem)
        {
            myValue = new Label();
            myValue.Dock = DockStyle.Fill;
            myValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // The label fills the tile and so receives the presses; the long-press handlers go on
            // it, not on the panel.
            myValue.MouseDown += new MouseEventHandler(ccStringVar_MouseDown);
            myValue.MouseUp += new MouseEventHandler(ccStringVar_MouseUp);
            Controls.Add(myValue);
            // A default only; LoadLayout in OnLoad overrides it when Width or Height is stored.
            Size = new System.Drawing.Size(120, 24);
            contextMenu.Items.Insert(2, new ToolStripMenuItem("Variable", null, new EventHandler(editVariableMenu_Click)));
        }

        public override void LoadProperties()
        {
            base.LoadProperties();
            myVar = FMng.GetVariable(UCProperties.GetAttribute("VarName"), UCProperties.GetAttribute("VarLocal") == "1");
        }

        public override void RefreshWindow()
        {
            base.RefreshWindow();
            // Looked up again on refresh, so a renamed or re-created variable is picked up; a
            // failed lookup shows "-" in UpdateGraph.
            myVar = FMng.GetVariable(UCProperties.GetAttribute("VarName"), UCProperties.GetAttribute("VarLocal") == "1");
        }

        public override void UpdateGraph()
        {
            // The raw text is shown; no number formatting is applied.
            myValue.Text = myVar != null ? myVar.Value : "-";
        }

        private void ccStringVar_MouseDown(object sender, MouseEventArgs e)
        {
            StartCounting();
        }

        private void ccStringVar_MouseUp(object sender, MouseEventArgs e)
        {
            ShowMenu(e.X, e.Y);
        }

        private void editVariableMenu_Click(object sender, EventArgs e)
        {
            if (FMng.EditValue(this) == DialogResult.OK) LoadProperties();
        }
    }
}
