/*
 * Shows one variable as a bordered box with its name on top, its value filling the rest, and a
 * small hot-spot square in the bottom-right corner. LoadProperties picks the label text and
 * decides whether the value comes from an averaging object, which UpdateGraph then uses on each
 * refresh. Double-clicking or clicking the hot spot edits the value: a local variable is set
 * directly, a curve or table type opens its own window, and any other variable is sent as a set
 * command followed by a save command. Releasing the mouse inside the box opens the menu, while
 * releasing it outside moves the box to another grid slot of the page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace LorroZa
{
    public class ccSingleVar : ccValue
    {
        private System.Windows.Forms.Label myName;
        private System.Windows.Forms.Label myValue;
        private System.Windows.Forms.Panel hotSpot;
        private System.Windows.Forms.ToolStripMenuItem editVariableMenu;
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Non-null only after LoadProperties has found averaging settings; while set, UpdateGraph
        /// shows its computed value instead of VarStringValue.
        /// </summary>
        private VelnonorAvgVar myAvgVar = null;
        
        /// <summary>
        /// Builds only the child controls; unlike the other constructor it neither calls the base
        /// item constructor nor adds the Variable menu entry.
        /// </summary>
        public ccSingleVar()
        {
            InitializeComponent();
        }
        public ccSingleVar(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem)
        {
            InitializeComponent();
            // Inserts the Variable entry at position 2 of the inherited context menu, which needs
            // at least two items already there or Insert throws.
            contextMenu.Items.Insert(2, editVariableMenu);
        }

        public override void LoadProperties()
        {
            // The base class loads first; the alias, name and colours used below are read through
            // its members.
            base.LoadProperties();
            // A non-empty alias takes precedence over the raw variable name as the label.
            if (VarAlias.Length > 0)
                myName.Text = VarAlias;
            else
                myName.Text = VarName;
            myName.BackColor = this.BackColor;
            myName.ForeColor = this.ForeColor;
            hotSpot.BackColor = this.BackColor;
            hotSpot.ForeColor = this.ForeColor;
            // Averaging is on when AvgValue holds any text or IsAverage is exactly "1"; IsAverage
            // "0" with an empty AvgValue turns it off. Each reload builds a fresh averaging
            // object.
            if (UCProperties.GetAttribute("AvgValue") != "" || UCProperties.GetAttribute("IsAverage") == "1")
            {
                myAvgVar = new VelnonorAvgVar(UCProperties);
                myAvgVar.LoadProperties();
                UnderLineText(true);                
            }
            else
            {
                // Clearing the field makes UpdateGraph fall back to the plain value after
                // averaging has been removed.
                myAvgVar = null;
                UnderLineText(false);
            }
        }

        public override void UpdateGraph()
        {
            base.UpdateGraph();
            // The average is formatted with VarDecFormat, while the plain path shows
            // VarStringValue as it is.
            if(myAvgVar != null)
                myValue.Text = myAvgVar.Calcule().ToString(VarDecFormat);
            else
                myValue.Text = VarStringValue;
        }

        public override void Blink()
        {
            // Copies whatever colours the base Blink leaves on the control onto all three children
            // so they change together.
            base.Blink();
            myName.ForeColor = this.ForeColor;
            myName.BackColor = this.BackColor;
            myValue.ForeColor = this.ForeColor;
            myValue.BackColor = this.BackColor;
            hotSpot.ForeColor = this.ForeColor;
            hotSpot.BackColor = this.BackColor;
        }

        private void UnderLineText(bool underLine)
        {
            // The new font is derived from the control's font rather than the label's, so the
            // label follows later font changes.
            if (underLine)
                myName.Font = new Font(this.Font, this.Font.Style | FontStyle.Underline);
            else
                myName.Font = new Font(this.Font, this.Font.Style);

        }

        private void EditValue()
        {
            // Local variable: the keypad opens with the current value in VarDecFormat. The result
            // is compared as text with the displayed value, so it is applied only when Var exists
            // and the text differs.
            if (VarLocal)
            {
                string result = FMng.GetKeypadValue(VarName, VarDoubleValue.ToString(VarDecFormat), TextBoxNum.TextNumType.Float);
                if (Var != null && result != myValue.Text)
                    Var.SetValue(result);
            }
            else
            {
                // Remote variable: the curve, polar and table item types listed below open their
                // own editing window instead of the keypad, and the method returns without sending
                // anything.
                VelnonorItem subChild = FMng.CalcMng.FindSubChild(VarName);
                if (subChild != null)
                {
                    switch (subChild.ItemType)
                    {
                        case "SpCurve1DVar":
                        case "SpCurve2DVar":
                        case "SpPolarVar":
                        case "SpWtpTableVar":
                        case "SpDynXCurve1DVar":
                            FMng.NewWindow(subChild.ItemType, subChild.ItemName, false, subChild.ItemName);
                            return;
                    }
                    string result = FMng.GetKeypadValue(VarName, VarDoubleValue.ToString(VarDecFormat), TextBoxNum.TextNumType.Float);
                    if (result != myValue.Text)
                    {
                        // Two commands go out in this order, set with the new value and then save,
                        // both addressed by the variable name.
                        FMng.FComm.SendCommand(UCName, "set", "VELNONOR.4." + VarName + ".set " + result);
                        FMng.FComm.SendCommand(UCName, "save", "VELNONOR.4." + VarName + ".save");
                    }
                }
                else
                {
                    // A name with no matching sub-item still gets the keypad and the same
                    // set-then-save pair.
                    string result = FMng.GetKeypadValue(VarName, VarDoubleValue.ToString(VarDecFormat), TextBoxNum.TextNumType.Float);
                    if (result != myValue.Text)
                    {
                        FMng.FComm.SendCommand(UCName, "set", "VELNONOR.4." + VarName + ".set " + result);
                        FMng.FComm.SendCommand(UCName, "save", "VELNONOR.4." + VarName + ".save");
                    }
                }
            }
        }

        private void editVariableMenu_Click(object sender, EventArgs e)
        {
            // Properties are reloaded only when the editor closes with OK.
            if (FMng.EditValue(this) == DialogResult.OK)
            {
                LoadProperties();                
            }
        }

        private void ResizeHotSpot()
        {
            // The hot spot is a square whose side is a third of the height, placed in the
            // bottom-right corner: at 96x48 it becomes 16x16 at left 80, top 32.
            hotSpot.Height = this.Height / 3;
            hotSpot.Width = this.Height / 3;
            hotSpot.Top = this.Height - hotSpot.Height;
            hotSpot.Left = this.Width - hotSpot.Width;
        }
        private void InitializeComponent()
        {
            this.editVariableMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.myName = new System.Windows.Forms.Label();
            this.myValue = new System.Windows.Forms.Label();
            this.hotSpot = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // editVariableMenu
            // 
            this.editVariableMenu.Name = "editVariableMenu";
            this.editVariableMenu.Size = new System.Drawing.Size(144, 22);
            this.editVariableMenu.Text = "Variable";
            this.editVariableMenu.Click += new System.EventHandler(this.editVariableMenu_Click);
            // 
            // myName
            // 
            this.myName.Dock = System.Windows.Forms.DockStyle.Top;
            this.myName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.myName.Location = new System.Drawing.Point(0, 0);
            this.myName.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.myName.Name = "myName";
            this.myName.Size = new System.Drawing.Size(96, 24);
            this.myName.TabIndex = 0;
            this.myName.Text = "Name";
            this.myName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.myName.MouseLeave += new System.EventHandler(this.myName_MouseLeave);
            this.myName.DoubleClick += new System.EventHandler(this.ccSingleVar_DoubleClick);
            this.myName.Click += new System.EventHandler(this.myName_Click);
            this.myName.MouseEnter += new System.EventHandler(this.myName_MouseEnter);
            // 
            // myValue
            // 
            this.myValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.myValue.Location = new System.Drawing.Point(0, 24);
            this.myValue.Name = "myValue";
            this.myValue.Size = new System.Drawing.Size(96, 24);
            this.myValue.TabIndex = 1;
            this.myValue.Text = "0.000";
            this.myValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.myValue.MouseLeave += new System.EventHandler(this.myValue_MouseLeave);
            this.myValue.DoubleClick += new System.EventHandler(this.ccSingleVar_DoubleClick);
            this.myValue.MouseMove += new System.Windows.Forms.MouseEventHandler(this.myValue_MouseMove);
            this.myValue.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ccSingleVar_MouseDown);
            this.myValue.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ccSingleVar_MouseUp);
            // 
            // hotSpot
            // 
            this.hotSpot.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.hotSpot.Location = new System.Drawing.Point(87, 39);
            this.hotSpot.Name = "hotSpot";
            this.hotSpot.Size = new System.Drawing.Size(10, 10);
            this.hotSpot.TabIndex = 2;
            this.hotSpot.MouseLeave += new System.EventHandler(this.hotSpot_MouseLeave);
            this.hotSpot.Click += new System.EventHandler(this.hotSpot_Click);
            this.hotSpot.MouseEnter += new System.EventHandler(this.hotSpot_MouseEnter);
            // 
            // ccSingleVar
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.hotSpot);
            this.Controls.Add(this.myValue);
            this.Controls.Add(this.myName);
            this.Name = "ccSingleVar";
            this.Size = new System.Drawing.Size(96, 48);
            this.DoubleClick += new System.EventHandler(this.ccSingleVar_DoubleClick);
            this.FontChanged += new System.EventHandler(this.ccSingleVar_FontChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ccSingleVar_MouseDown);
            this.Resize += new System.EventHandler(this.ccSingleVar_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ccSingleVar_MouseUp);
            this.ResumeLayout(false);

        }
        public void ccSingleVar_FontChanged(object sender, EventArgs e)
        {
            // Size follows the font: at 12 pt the box becomes 48 high and 96 wide, and the name
            // row becomes (12+1)*3/2 = 19 in integer arithmetic. Fractional sizes are truncated
            // first, so 12.5 pt gives the same box as 12 pt.
            myValue.Font = new Font(this.Font, this.Font.Style | FontStyle.Bold);
            this.Height = (int)this.Font.Size * 4;
            this.Width = (int)this.Font.Size * 8;
            myName.Height = (int)(this.Font.Size + 1f) * 3 / 2;
            ResizeHotSpot();
        }

        public Panel HotSpot
        {
            get { return hotSpot; }
        }

        private void ccSingleVar_DoubleClick(object sender, EventArgs e)
        {
            // The count started on mouse down is reset before editing.
            ResetCounting();
            EditValue();
        }
        private void ccSingleVar_MouseDown(object sender, MouseEventArgs e)
        {
            StartCounting();
        }

        /// <summary>
        /// e is relative to whichever control raised the event, the box itself or myValue, since
        /// both share this handler. Every sibling in the parent gets its cursor reset first.
        /// </summary>
        private void ccSingleVar_MouseUp(object sender, MouseEventArgs e)
        {
            //Reset the cursor
            for (int i = 0; i < this.Parent.Controls.Count; i++)
            {
                this.Parent.Controls[i].Cursor = Cursors.Default;
            }
            //If inside, show menu
            if (e.X >= 0 && e.X <= this.Width && e.Y >= 0 && e.Y <= this.Height)
            {
                ShowMenu(e.X, e.Y);
            }
            //else move inside page
            else
            {
                // Outside the box, the release point is converted to the parent's coordinates.
                int newX = this.Left + e.X;
                int newY = this.Top + e.Y;
                try
                {
                    // A page size that is missing or not a number throws here, and the empty catch
                    // below leaves the order unchanged.
                    int nPageWidth = Convert.ToInt16(UCProperties.ItemParent.GetAttribute("Width"));
                    int nPageHeight = Convert.ToInt16(UCProperties.ItemParent.GetAttribute("Height"));
                    if (newX >= 0 && newX <= nPageWidth && newY >= 0 && newY <= nPageHeight)
                    {
                        //calculate new position in the grid
                        int pageCols = nPageWidth / (this.Width + this.Margin.Right + this.Margin.Left);
                        // Cells are the box size plus its margins. Example: page width 400 with a
                        // 96x48 box and margins of 3 gives cells of 102x54 and 3 columns; a drop
                        // at (250, 60) lands in row 1, column 2, index 5. Both the on-screen
                        // control order and the parent item's child list move to that index.
                        int dropRow = newY / (this.Height + this.Margin.Top + this.Margin.Bottom);
                        int dropCol = newX / (this.Width + this.Margin.Right + this.Margin.Left);
                        int newIndex = dropRow * pageCols + dropCol;
                        this.Parent.Controls.SetChildIndex(this, newIndex);
                        UCProperties.ItemParent.InsertChild(newIndex, UCProperties);
                    }
                }
                catch { ;}
            }

        }

        private void myName_MouseEnter(object sender, EventArgs e)
        {
            // Hovering over the name swaps its colours, and leaving swaps them back.
            this.Cursor = Cursors.UpArrow;
            Color temp = myName.ForeColor;
            myName.ForeColor = myName.BackColor;
            myName.BackColor = temp;
        }

        private void myName_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
            Color temp = myName.ForeColor;
            myName.ForeColor = myName.BackColor;
            myName.BackColor = temp;
        }

        private void myName_Click(object sender, EventArgs e)
        {
            if (FMng.EditValue(this) == DialogResult.OK)
            {
                LoadProperties();                
            }
        }

        private void myValue_MouseMove(object sender, MouseEventArgs e)
        {
            // A left-button drag over the value shows the move cursor until the mouse-up handler
            // resets it.
            if (e.Button == MouseButtons.Left)
            {
                this.Cursor = Cursors.SizeAll;
            }
        }

        private void myValue_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        private void hotSpot_Click(object sender, EventArgs e)
        {
            // A single click on the hot spot edits the value directly, whereas a click on the name
            // opens the property editor.
            EditValue();
        }

        private void hotSpot_MouseEnter(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
            Color temp = hotSpot.ForeColor;
            hotSpot.ForeColor = hotSpot.BackColor;
            hotSpot.BackColor = temp;
        }

        private void hotSpot_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
            Color temp = hotSpot.ForeColor;
            hotSpot.ForeColor = hotSpot.BackColor;
            hotSpot.BackColor = temp;
        }

        private void ccSingleVar_Resize(object sender, EventArgs e)
        {
            // Keeps the hot spot sized and in the corner whenever the box is resized.
            ResizeHotSpot();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
