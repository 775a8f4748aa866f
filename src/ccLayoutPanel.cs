/*
 * Hosts child items inside a docked FlowLayoutPanel that fills the control, so the children are
 * placed in flow order rather than at fixed positions. Children added at run time or loaded by the
 * base class have their font, anchor, location and size editing turned off and join the inner
 * panel. Changing the dock sets the flow direction, and resizing recomputes the height (top/bottom
 * dock) or width (left/right dock) so that every child fits. Mouse events on the inner panel are
 * passed on to the base class's menu handling.
 */
namespace LorroZa {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class ccLayoutPanel : ccItem {
        public ccLayoutPanel() {
            InitializeComponent();
        }
        public ccLayoutPanel(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem) {
            InitializeComponent();
            // Child items may be added to this panel and it may be docked.
            AddEnabled = true;
            DockEnabled = true;

            this.contextMenu.Items["addMenu"].Text = "Add var";
        }

        public override void AddCC(ccItem newItem) {
            base.AddCC(newItem);
            // The flow panel decides where the child goes and how big it is, so those properties
            // are locked before the child is placed.
            newItem.FontEnabled = false;
            newItem.AnchorEnabled = false;
            newItem.LocationEnabled = false;
            newItem.SizeEnabled = false;
            this.myLayoutPanel.Controls.Add(newItem);            
        }

        public override void DelCC(ccItem newItem) {
            base.DelCC(newItem);
            this.myLayoutPanel.Controls.Remove(newItem);   
        }

        /// <summary>
        /// Children loaded by the base class are locked the same way as in AddCC and added to the
        /// flow panel in list order.
        /// </summary>
        protected override void LoadChildrens() {
            base.LoadChildrens();
            for (int i = 0; i < CCList.Count; i++) {
                CCList[i].FontEnabled = false;
                CCList[i].AnchorEnabled = false;
                CCList[i].LocationEnabled = false;
                CCList[i].SizeEnabled = false;
                this.myLayoutPanel.Controls.Add(CCList[i]);
            }
        }

        private void ccLayoutPanel_Resize(object sender, EventArgs e) {
            if (this.CCList.Count > 0) {
                //Adjust panel:

                //FlowLayout auto adjust when resizing laterally, so only fix the vertical size
                if (this.Dock == DockStyle.Top || this.Dock == DockStyle.Bottom) {
                    int childrenWidth = 0, rows;
                    for (int i = 0; i < this.CCList.Count; i++)
                        childrenWidth += this.CCList[i].Width + this.CCList[i].Margin.Left + this.CCList[i].Margin.Right;
                    childrenWidth += 1;
                    // Example: three children each 50 wide with 3+3 margins give 168+1=169, and
                    // with a panel 190 wide 169/190=0 gives 1 row.
                    rows = childrenWidth / this.myLayoutPanel.Width + 1;
                    if (rows == 0) rows++;
                    // Every row is assumed to have the first child's height plus its vertical
                    // margins.
                    this.Height = 1 + rows * (CCList[0].Height + CCList[0].Margin.Top + CCList[0].Margin.Bottom);
                }
                else if (this.Dock == DockStyle.Left || this.Dock == DockStyle.Right) {
                    int childrenHeight = 0, cols;
                    for (int i = 0; i < this.CCList.Count; i++)
                        childrenHeight += this.CCList[i].Height + this.CCList[i].Margin.Top + this.CCList[i].Margin.Bottom;
                    childrenHeight += 1;
                    cols = childrenHeight / this.myLayoutPanel.Height + 1;
                    if (cols == 0) cols++;
                    this.Width = 1 + cols * (CCList[0].Width + CCList[0].Margin.Left + CCList[0].Margin.Right);
                }
            }
        }

        private void ccLayoutPanel_DockChanged(object sender, EventArgs e) {
            if (this.Dock == DockStyle.Left || this.Dock == DockStyle.Right) {
                this.myLayoutPanel.FlowDirection = FlowDirection.TopDown;
            }
            else {
                this.myLayoutPanel.FlowDirection = FlowDirection.LeftToRight;
            }
        }

        /// <summary>
        /// The font is pushed down to the inner panel and to each child in it, which keeps them
        /// matching this control.
        /// </summary>
        private void ccLayoutPanel_FontChanged(object sender, EventArgs e) {
            this.myLayoutPanel.Font = this.Font;
            for (int i =0;i<this.myLayoutPanel.Controls.Count;i++) {
                this.myLayoutPanel.Controls[i].Font = this.Font;
            }
        }

        /// <summary>
        /// The inner panel covers the whole control, so it receives the clicks and passes them on.
        /// </summary>
        private void myLayoutPanel_MouseDown(object sender, MouseEventArgs e) {
            this.StartCounting();
        }

        private void myLayoutPanel_MouseUp(object sender, MouseEventArgs e) {
            this.ShowMenu(e.X, e.Y);
        }
    }
}
