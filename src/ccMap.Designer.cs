namespace LorroZa {
    partial class ccMap {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // ccMap
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "ccMap";
            this.Size = new System.Drawing.Size(100, 100);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
