namespace LorroZa {
    partial class ccLabelVar {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent() {
            this.editVariableMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.myValue = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // editVariableMenu
            // 
            this.editVariableMenu.Name = "editVariableMenu";
            this.editVariableMenu.Size = new System.Drawing.Size(144, 22);
            this.editVariableMenu.Text = "Variable";
            this.editVariableMenu.Click += new System.EventHandler(this.editVariableMenu_Click);
            // 
            // myValue
            // 
            this.myValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myValue.Location = new System.Drawing.Point(0, 0);
            this.myValue.Name = "myValue";
            this.myValue.Size = new System.Drawing.Size(60, 15);
            this.myValue.TabIndex = 0;
            this.myValue.Text = "0.000";
            this.myValue.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.myValue.DoubleClick += new System.EventHandler(this.ccLabelVar_DoubleClick);
            this.myValue.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ccLabelVar_MouseDown);
            this.myValue.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ccLabelVar_MouseUp);
            // 
            // ccLabelVar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.myValue);
            this.Name = "ccLabelVar";
            this.Size = new System.Drawing.Size(60, 15);
            this.DoubleClick += new System.EventHandler(this.ccLabelVar_DoubleClick);
            this.FontChanged += new System.EventHandler(this.ccLabelVar_FontChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ccLabelVar_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ccLabelVar_MouseUp);
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.ToolStripMenuItem editVariableMenu;
        private System.Windows.Forms.Label myValue;
    }
}
