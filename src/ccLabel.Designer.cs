namespace LorroZa {
    partial class ccLabel {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent() {
            this.myLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // myLabel
            // 
            this.myLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myLabel.Location = new System.Drawing.Point(0, 0);
            this.myLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.myLabel.Name = "myLabel";
            this.myLabel.Size = new System.Drawing.Size(80, 16);
            this.myLabel.TabIndex = 0;
            this.myLabel.Text = "Label";
            this.myLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.myLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ccLabel_MouseDown);
            this.myLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ccLabel_MouseUp);
            // 
            // ccLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.myLabel);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "ccLabel";
            this.Size = new System.Drawing.Size(80, 16);
            this.FontChanged += new System.EventHandler(this.ccLabel_FontChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ccLabel_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ccLabel_MouseUp);
            this.ResumeLayout(false);
        }
        #endregion

        public System.Windows.Forms.Label myLabel;
    }
}
