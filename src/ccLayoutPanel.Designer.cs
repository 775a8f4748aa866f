namespace LorroZa {
    partial class ccLayoutPanel {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.myLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // myLayoutPanel
            // 
            this.myLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myLayoutPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.myLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.myLayoutPanel.Name = "myLayoutPanel";
            this.myLayoutPanel.Size = new System.Drawing.Size(192, 55);
            this.myLayoutPanel.TabIndex = 0;
            this.myLayoutPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.myLayoutPanel_MouseDown);
            this.myLayoutPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.myLayoutPanel_MouseUp);
            // 
            // ccLayoutPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.myLayoutPanel);
            this.Name = "ccLayoutPanel";
            this.Size = new System.Drawing.Size(192, 55);
            this.DockChanged += new System.EventHandler(this.ccLayoutPanel_DockChanged);
            this.FontChanged += new System.EventHandler(this.ccLayoutPanel_FontChanged);
            this.Resize += new System.EventHandler(this.ccLayoutPanel_Resize);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Fills the whole control and holds every child item; its font, flow direction and mouse
        /// input are handled from this control's code.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel myLayoutPanel;
    }
}
