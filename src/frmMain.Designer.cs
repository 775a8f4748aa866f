namespace LorroZa
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch
            {
            }
        }

        private void InitializeComponent()
        {
            this.VelnonorMenu = new System.Windows.Forms.MenuStrip();
            this.velnonorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disconnectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tileHorizontalMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tileVerticalMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mathDesignerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.TCPLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.UDPLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.MsgLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.DiagLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.DiskLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.CPULabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.TimeLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabWindows = new System.Windows.Forms.TabControl();
            this.panelMenu = new System.Windows.Forms.Panel();
            this.btnFile = new System.Windows.Forms.Button();
            this.VelnonorMenu.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.panelMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // VelnonorMenu
            // 
            this.VelnonorMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.velnonorToolStripMenuItem,
            this.windowMenuItem,
            this.helpToolStripMenuItem});
            this.VelnonorMenu.Location = new System.Drawing.Point(0, 0);
            this.VelnonorMenu.MdiWindowListItem = this.windowMenuItem;
            this.VelnonorMenu.Name = "VelnonorMenu";
            this.VelnonorMenu.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.VelnonorMenu.Size = new System.Drawing.Size(839, 24);
            this.VelnonorMenu.TabIndex = 0;
            this.VelnonorMenu.Text = "VelnonorMenu";
            // 
            // velnonorToolStripMenuItem
            // 
            this.velnonorToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectMenuItem,
            this.disconnectMenuItem,
            this.toolStripSeparator1,
            this.exitMenuItem});
            this.velnonorToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.velnonorToolStripMenuItem.Name = "velnonorToolStripMenuItem";
            this.velnonorToolStripMenuItem.Size = new System.Drawing.Size(42, 20);
            this.velnonorToolStripMenuItem.Text = "&Velnonor";
            // 
            // connectMenuItem
            // 
            this.connectMenuItem.Name = "connectMenuItem";
            this.connectMenuItem.Size = new System.Drawing.Size(133, 22);
            this.connectMenuItem.Text = "&Connect";
            this.connectMenuItem.Click += new System.EventHandler(this.connectMenuItem_Click);
            // 
            // disconnectMenuItem
            // 
            this.disconnectMenuItem.Name = "disconnectMenuItem";
            this.disconnectMenuItem.Size = new System.Drawing.Size(133, 22);
            this.disconnectMenuItem.Text = "&Disconnect";
            this.disconnectMenuItem.Click += new System.EventHandler(this.disconnectMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(130, 6);
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Name = "exitMenuItem";
            this.exitMenuItem.Size = new System.Drawing.Size(133, 22);
            this.exitMenuItem.Text = "&Exit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // windowMenuItem
            // 
            this.windowMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tabWindowToolStripMenuItem,
            this.tileHorizontalMenuItem,
            this.tileVerticalMenuItem,
            this.toolStripSeparator3});
            this.windowMenuItem.Name = "windowMenuItem";
            this.windowMenuItem.Size = new System.Drawing.Size(63, 20);
            this.windowMenuItem.Text = "&Window";
            // 
            // tabWindowToolStripMenuItem
            // 
            this.tabWindowToolStripMenuItem.Name = "tabWindowToolStripMenuItem";
            this.tabWindowToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.tabWindowToolStripMenuItem.Text = "&Tab Window";
            // 
            // tileHorizontalMenuItem
            // 
            this.tileHorizontalMenuItem.Name = "tileHorizontalMenuItem";
            this.tileHorizontalMenuItem.Size = new System.Drawing.Size(151, 22);
            this.tileHorizontalMenuItem.Text = "Tile &Horizontal";
            this.tileHorizontalMenuItem.Click += new System.EventHandler(this.tileHorizontalMenuItem_Click);
            // 
            // tileVerticalMenuItem
            // 
            this.tileVerticalMenuItem.Name = "tileVerticalMenuItem";
            this.tileVerticalMenuItem.Size = new System.Drawing.Size(151, 22);
            this.tileVerticalMenuItem.Text = "Tile &Vertical";
            this.tileVerticalMenuItem.Click += new System.EventHandler(this.tileVerticalMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(148, 6);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.mathDesignerToolStripMenuItem,
            this.toolStripSeparator4,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(206, 22);
            this.toolStripMenuItem1.Text = "VelnoNor &Manager";
            // 
            // mathDesignerToolStripMenuItem
            // 
            this.mathDesignerToolStripMenuItem.Name = "mathDesignerToolStripMenuItem";
            this.mathDesignerToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.mathDesignerToolStripMenuItem.Text = "Math &Designer Reference";
            this.mathDesignerToolStripMenuItem.Click += new System.EventHandler(this.mathDesignerToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(203, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TCPLabel,
            this.UDPLabel,
            this.MsgLabel,
            this.DiagLabel,
            this.DiskLabel,
            this.CPULabel,
            this.TimeLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 485);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.statusStrip1.Size = new System.Drawing.Size(839, 25);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // TCPLabel
            // 
            this.TCPLabel.DoubleClickEnabled = true;
            this.TCPLabel.ForeColor = System.Drawing.Color.Green;
            this.TCPLabel.Name = "TCPLabel";
            this.TCPLabel.Size = new System.Drawing.Size(56, 20);
            this.TCPLabel.Text = "TCPLabel";
            this.TCPLabel.DoubleClick += new System.EventHandler(this.TCPLabel_Click);
            // 
            // UDPLabel
            // 
            this.UDPLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.UDPLabel.DoubleClickEnabled = true;
            this.UDPLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.UDPLabel.ForeColor = System.Drawing.Color.Navy;
            this.UDPLabel.Name = "UDPLabel";
            this.UDPLabel.Size = new System.Drawing.Size(56, 20);
            this.UDPLabel.Text = "UDPLabel";
            this.UDPLabel.DoubleClick += new System.EventHandler(this.UDPLabel_Click);
            // 
            // MsgLabel
            // 
            this.MsgLabel.BackColor = System.Drawing.SystemColors.Control;
            this.MsgLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.MsgLabel.DoubleClickEnabled = true;
            this.MsgLabel.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.MsgLabel.ForeColor = System.Drawing.Color.Black;
            this.MsgLabel.Name = "MsgLabel";
            this.MsgLabel.Size = new System.Drawing.Size(529, 20);
            this.MsgLabel.Spring = true;
            this.MsgLabel.Text = "StatusMsg";
            this.MsgLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.MsgLabel.DoubleClick += new System.EventHandler(this.MsgLabel_Click);
            // 
            // DiagLabel
            // 
            this.DiagLabel.DoubleClickEnabled = true;
            this.DiagLabel.Image = LorroZa.Properties.Resources.DiagDisable;
            this.DiagLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.DiagLabel.ImageTransparentColor = System.Drawing.Color.White;
            this.DiagLabel.Name = "DiagLabel";
            this.DiagLabel.Size = new System.Drawing.Size(26, 20);
            this.DiagLabel.Text = " ";
            this.DiagLabel.DoubleClick += new System.EventHandler(this.DiagLabel_Click);
            // 
            // DiskLabel
            // 
            this.DiskLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.DiskLabel.DoubleClickEnabled = true;
            this.DiskLabel.ForeColor = System.Drawing.Color.Green;
            this.DiskLabel.Image = LorroZa.Properties.Resources.DISK;
            this.DiskLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.DiskLabel.ImageTransparentColor = System.Drawing.Color.White;
            this.DiskLabel.Name = "DiskLabel";
            this.DiskLabel.Size = new System.Drawing.Size(47, 20);
            this.DiskLabel.Text = "--%";
            this.DiskLabel.DoubleClick += new System.EventHandler(this.StatusInfo_Click);
            // 
            // CPULabel
            // 
            this.CPULabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.CPULabel.DoubleClickEnabled = true;
            this.CPULabel.ForeColor = System.Drawing.Color.Red;
            this.CPULabel.Image = LorroZa.Properties.Resources.CPU;
            this.CPULabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.CPULabel.ImageTransparentColor = System.Drawing.Color.White;
            this.CPULabel.Name = "CPULabel";
            this.CPULabel.Size = new System.Drawing.Size(47, 20);
            this.CPULabel.Text = "--%";
            this.CPULabel.DoubleClick += new System.EventHandler(this.StatusInfo_Click);
            // 
            // TimeLabel
            // 
            this.TimeLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.TimeLabel.DoubleClickEnabled = true;
            this.TimeLabel.Image = LorroZa.Properties.Resources.Clock;
            this.TimeLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.TimeLabel.ImageTransparentColor = System.Drawing.Color.White;
            this.TimeLabel.Name = "TimeLabel";
            this.TimeLabel.Size = new System.Drawing.Size(63, 20);
            this.TimeLabel.Text = "--:--:--";
            this.TimeLabel.DoubleClick += new System.EventHandler(this.StatusInfo_Click);
            // 
            // tabWindows
            // 
            this.tabWindows.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tabWindows.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabWindows.ItemSize = new System.Drawing.Size(58, 25);
            this.tabWindows.Location = new System.Drawing.Point(0, 456);
            this.tabWindows.Name = "tabWindows";
            this.tabWindows.SelectedIndex = 0;
            this.tabWindows.Size = new System.Drawing.Size(839, 29);
            this.tabWindows.TabIndex = 6;
            this.tabWindows.Click += new System.EventHandler(this.tabWindows_Click);
            this.tabWindows.SelectedIndexChanged += new System.EventHandler(this.tabWindows_SelectedIndexChanged);
            // 
            // panelMenu
            // 
            this.panelMenu.BackColor = System.Drawing.SystemColors.Control;
            this.panelMenu.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelMenu.Controls.Add(this.btnFile);
            this.panelMenu.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelMenu.Location = new System.Drawing.Point(0, 24);
            this.panelMenu.Name = "panelMenu";
            this.panelMenu.Size = new System.Drawing.Size(50, 432);
            this.panelMenu.TabIndex = 8;
            this.panelMenu.Visible = false;
            // 
            // btnFile
            // 
            this.btnFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFile.Image = LorroZa.Properties.Resources.CircleGreen16;
            this.btnFile.Location = new System.Drawing.Point(3, 3);
            this.btnFile.Name = "btnFile";
            this.btnFile.Size = new System.Drawing.Size(40, 40);
            this.btnFile.TabIndex = 9;
            this.btnFile.UseVisualStyleBackColor = true;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(839, 510);
            this.Controls.Add(this.panelMenu);
            this.Controls.Add(this.tabWindows);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.VelnonorMenu);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.VelnonorMenu;
            this.Name = "frmMain";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Text = "LorroZa";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.VelnonorMenu.ResumeLayout(false);
            this.VelnonorMenu.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panelMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.MenuStrip VelnonorMenu;
        private System.Windows.Forms.ToolStripMenuItem velnonorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectMenuItem;
        private System.Windows.Forms.ToolStripMenuItem disconnectMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tileHorizontalMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tileVerticalMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        public System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel UDPLabel;
        private System.Windows.Forms.ToolStripStatusLabel MsgLabel;
        private System.Windows.Forms.ToolStripStatusLabel TCPLabel;
        private System.Windows.Forms.ToolStripStatusLabel CPULabel;
        private System.Windows.Forms.ToolStripStatusLabel TimeLabel;
        private System.Windows.Forms.ToolStripStatusLabel DiskLabel;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mathDesignerToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tabWindowToolStripMenuItem;
        public System.Windows.Forms.TabControl tabWindows;
        private System.Windows.Forms.Panel panelMenu;
        private System.Windows.Forms.Button btnFile;
        private System.Windows.Forms.ToolStripStatusLabel DiagLabel;
    }
}
