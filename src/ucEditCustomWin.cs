/*
 * Edits an existing custom window or creates a new one, depending on whether InitCustomItem
 * accepted an item before OK is pressed. For an existing window, OK renames the open window and
 * its menu entry and saves the new menu text. For a new one, OK builds the item and its
 * attributes, adds it to DynLocals, saves it, adds its menu entry and opens it. In both cases the
 * configuration is saved and the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Editor of the user's windows. Given a custom window (a ucCustomForm DynLocals entry) it
    /// renames its menu entry and window; otherwise it adds a new one to DynLocals, saved in the
    /// configuration, with a menu entry beside the editor's own, and opens it. In plot mode
    /// ("ucAddPlot") the new window holds a time plot.
    /// </summary>
    public class ucEditCustomWin : ucItem
    {
        private VelnonorItem myItem;
        private bool myIsPlot;
        private TextBox txtName;
        private TextBox txtText;

        public ucEditCustomWin(VelnonorUC fi)
            : base(fi)
        {
            Label lbName = new Label();
            lbName.Text = "Name";
            lbName.SetBounds(6, 9, 80, 20);
            txtName = new TextBox();
            txtName.SetBounds(90, 6, 160, 22);
            Label lbText = new Label();
            lbText.Text = "Menu text";
            lbText.SetBounds(6, 35, 80, 20);
            txtText = new TextBox();
            txtText.SetBounds(90, 32, 160, 22);
            Button btOK = new Button();
            btOK.Text = "OK";
            btOK.SetBounds(175, 60, 75, 26);
            btOK.Click += new EventHandler(btOK_Click);
            Controls.AddRange(new Control[] { lbName, txtName, lbText, txtText, btOK });
            Size = new Size(256, 92);
        }

        public void InitPlotForm()
        {
            myIsPlot = true;
        }

        public void InitCustomItem(VelnonorItem item)
        {
            // Any other item leaves myItem null, so OK creates a new window instead.
            if (item == null || item.ItemType != "ucCustomForm") return;
            myItem = item;
            txtName.Text = item.ItemName;
            // The name stays fixed because OK finds the menu entry by it.
            txtName.Enabled = false;
            txtText.Text = item.GetAttribute("MenuText");
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            if (myItem != null)
            {
                // RenameForm is given the old menu text, so it must run before MenuText is
                // overwritten below.
                FMng.WinMain.RenameForm(myItem.GetAttribute("MenuText"), txtText.Text);
                VelnonorMenuItem fmi = (VelnonorMenuItem)FMng.WinMain.MainMenu.FindSubChild(myItem.ItemName);
                if (fmi != null) fmi.RenameMenu(txtText.Text);
                myItem.SetAttribute("MenuText", txtText.Text);
                myItem.SaveXml(true);
            }
            else
            {
                VelnonorItem fi = new VelnonorItem("ucCustomForm", txtName.Text, FMng.DynLocals);
                fi.SetAttribute("MenuText", txtText.Text);
                fi.SetAttribute("Save", "LocalXml");
                fi.SetAttribute("DynLocals", "1");
                VelnonorItem fiMenu = FMng.WinMain.MainMenu.FindSubChild(UCName);
                // The new entry goes under the same parent menu as this editor's own entry, which
                // is found by UCName.
                if (fiMenu != null && fiMenu.ItemParent != null) fi.SetAttribute("ParentMenu", fiMenu.ItemParent.ItemName);
                fi.SetAttribute("Width", "400");
                fi.SetAttribute("Height", "300");
                if (myIsPlot)
                {
                    // The plot child is named after the window, so a window "Trend" gets
                    // "TrendPlot", and it fills the window.
                    VelnonorItem fiPlot = new VelnonorItem("ccTimePlot", fi.ItemName + "Plot", fi);
                    fiPlot.SetAttribute("Dock", "Fill");
                    fi.AddChild(fiPlot);
                }
                FMng.DynLocals.AddChild(fi);
                fi.SaveXml(true);
                FMng.WinMain.InsertMenuItem("", fi);
                FMng.NewWindow(fi, false, txtText.Text);
            }
            FMng.SaveConfig();
            CloseControl(DialogResult.OK);
        }
    }
}
