/*
 * Two buttons docked at the tile's edges step the variable's current value down or up by the Step
 * read in LoadProperties. A Step entry in the context menu opens an editor for the attribute and
 * reloads the properties when the editor returns OK.
 */
using System;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// A ccSingleVar tile with "-" and "+" buttons that take the Step attribute (1 when unset or not a number)
    /// from the value or add it, written as the keypad writes: locally, or by set and save.
    /// </summary>
    public class ccSingleVarButtons : ccSingleVar
    {
        /// <summary>
        /// This holds 0 until LoadProperties has run.
        /// </summary>
        private double myStep;

        public ccSingleVarButtons(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem)
        {
            Button btMinus = new Button();
            btMinus.Text = "-";
            btMinus.Width = 24;
            btMinus.Dock = DockStyle.Left;
            btMinus.Click += new EventHandler(btMinus_Click);
            Button btPlus = new Button();
            btPlus.Text = "+";
            btPlus.Width = 24;
            btPlus.Dock = DockStyle.Right;
            btPlus.Click += new EventHandler(btPlus_Click);
            Controls.Add(btMinus);
            Controls.Add(btPlus);
            contextMenu.Items.Insert(3, new ToolStripMenuItem("Step", null, new EventHandler(editStepMenu_Click)));
        }

        public override void LoadProperties()
        {
            base.LoadProperties();
            string s = UCProperties.GetAttribute("Step");
            // The text is parsed with FMng.Format. For example, an empty value or "abc" gives 1.
            if (!double.TryParse(s, System.Globalization.NumberStyles.Float, FMng.Format, out myStep)) myStep = 1;
        }

        private void StepValue(double dStep)
        {
            // The new value is formatted with the same Format that is used for parsing. For
            // example, a value of 10 with a step of 2.5 gives the sum 12.5.
            string strValue = Convert.ToString(VarDoubleValue + dStep, FMng.Format);
            if (VarLocal)
            {
                if (Var != null) Var.SetValue(strValue);
            }
            else
            {
                // The value is set first and then saved, so the server stores the value it has
                // just taken.
                FMng.FComm.SendCommand(UCName, "set", "VELNONOR.4." + VarName + ".set " + strValue);
                FMng.FComm.SendCommand(UCName, "save", "VELNONOR.4." + VarName + ".save");
            }
        }

        private void btMinus_Click(object sender, EventArgs e)
        {
            StepValue(-myStep);
        }

        private void btPlus_Click(object sender, EventArgs e)
        {
            StepValue(myStep);
        }

        private void editStepMenu_Click(object sender, EventArgs e)
        {
            // This reruns the whole LoadProperties, so the layout and frequency are reapplied
            // along with Step.
            if (EditWith("ucEditStepButton") == DialogResult.OK) LoadProperties();
        }
    }
}
