namespace LorroZa
{
    partial class ucAttrNetStream
    {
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
        private void InitializeComponent()
        {
            this.lbInputStream = new System.Windows.Forms.Label();
            this.cmbInputStream = new System.Windows.Forms.ComboBox();
            this.pbInputStream = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbInputStream)).BeginInit();
            this.SuspendLayout();
            // 
            // lbInputStream
            // 
            this.lbInputStream.AutoSize = true;
            this.lbInputStream.Location = new System.Drawing.Point(153, 78);
            this.lbInputStream.Name = "lbInputStream";
            this.lbInputStream.Size = new System.Drawing.Size(67, 13);
            this.lbInputStream.TabIndex = 36;
            this.lbInputStream.Text = "Input Stream";
            // 
            // cmbInputStream
            // 
            this.cmbInputStream.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInputStream.FormattingEnabled = true;
            this.cmbInputStream.Location = new System.Drawing.Point(154, 94);
            this.cmbInputStream.Name = "cmbInputStream";
            this.cmbInputStream.Size = new System.Drawing.Size(158, 21);
            this.cmbInputStream.TabIndex = 37;
            this.cmbInputStream.TextChanged += new System.EventHandler(this.cmbInputStream_TextChanged);
            // 
            // pbInputStream
            // 
            this.pbInputStream.Image = global::LorroZa.Properties.Resources.TooltipInfo;
            this.pbInputStream.Location = new System.Drawing.Point(219, 74);
            this.pbInputStream.Name = "pbInputStream";
            this.pbInputStream.Size = new System.Drawing.Size(25, 19);
            this.pbInputStream.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbInputStream.TabIndex = 38;
            this.pbInputStream.TabStop = false;
            // 
            // ucAttrNetStream
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbInputStream);
            this.Controls.Add(this.pbInputStream);
            this.Controls.Add(this.lbInputStream);
            this.Name = "ucAttrNetStream";
            this.Controls.SetChildIndex(this.lbInputStream, 0);
            this.Controls.SetChildIndex(this.pbInputStream, 0);
            this.Controls.SetChildIndex(this.cmbInputStream, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pbInputStream)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbInputStream;
        private System.Windows.Forms.ComboBox cmbInputStream;
        private System.Windows.Forms.PictureBox pbInputStream;
    }
}
