using LorroZa.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.XPath;

namespace LorroZa
{
    partial class ucAttrSerialStream
    {
        private System.Windows.Forms.Label lbInputStream;
        private System.Windows.Forms.ComboBox cmbInputStream;
        private System.Windows.Forms.Label lbReadTimeout;
        private System.Windows.Forms.Label lbWriteTimeout;
        private System.Windows.Forms.TextBox txtReadTimeout;
        private System.Windows.Forms.TextBox txtWriteTimeout;
        private System.Windows.Forms.PictureBox pbInputStream;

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
            this.lbReadTimeout = new System.Windows.Forms.Label();
            this.lbWriteTimeout = new System.Windows.Forms.Label();
            this.txtReadTimeout = new System.Windows.Forms.TextBox();
            this.txtWriteTimeout = new System.Windows.Forms.TextBox();
            this.pbInputStream = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbInputStream)).BeginInit();
            this.SuspendLayout();
            // 
            // lbInputStream
            // 
            this.lbInputStream.AutoSize = true;
            this.lbInputStream.Location = new System.Drawing.Point(150, 79);
            this.lbInputStream.Name = "lbInputStream";
            this.lbInputStream.Size = new System.Drawing.Size(67, 13);
            this.lbInputStream.TabIndex = 52;
            this.lbInputStream.Text = "Input Stream";
            // 
            // cmbInputStream
            // 
            this.cmbInputStream.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInputStream.FormattingEnabled = true;
            this.cmbInputStream.Location = new System.Drawing.Point(152, 96);
            this.cmbInputStream.Name = "cmbInputStream";
            this.cmbInputStream.Size = new System.Drawing.Size(163, 21);
            this.cmbInputStream.TabIndex = 53;
            this.cmbInputStream.TextChanged += new System.EventHandler(this.cmbInputStream_TextChanged);
            // 
            // lbReadTimeout
            // 
            this.lbReadTimeout.AutoSize = true;
            this.lbReadTimeout.Location = new System.Drawing.Point(3, 199);
            this.lbReadTimeout.Name = "lbReadTimeout";
            this.lbReadTimeout.Size = new System.Drawing.Size(74, 13);
            this.lbReadTimeout.TabIndex = 54;
            this.lbReadTimeout.Text = "Read Timeout";
            // 
            // lbWriteTimeout
            // 
            this.lbWriteTimeout.AutoSize = true;
            this.lbWriteTimeout.Location = new System.Drawing.Point(75, 199);
            this.lbWriteTimeout.Name = "lbWriteTimeout";
            this.lbWriteTimeout.Size = new System.Drawing.Size(73, 13);
            this.lbWriteTimeout.TabIndex = 55;
            this.lbWriteTimeout.Text = "Write Timeout";
            // 
            // txtReadTimeout
            // 
            this.txtReadTimeout.Location = new System.Drawing.Point(6, 216);
            this.txtReadTimeout.Name = "txtReadTimeout";
            this.txtReadTimeout.Size = new System.Drawing.Size(66, 20);
            this.txtReadTimeout.TabIndex = 56;
            this.txtReadTimeout.Click += new System.EventHandler(this.txtReadTimeout_Click);
            this.txtReadTimeout.TextChanged += new System.EventHandler(this.txtReadTimeout_TextChanged);
            // 
            // txtWriteTimeout
            // 
            this.txtWriteTimeout.Location = new System.Drawing.Point(78, 216);
            this.txtWriteTimeout.Name = "txtWriteTimeout";
            this.txtWriteTimeout.Size = new System.Drawing.Size(66, 20);
            this.txtWriteTimeout.TabIndex = 57;
            this.txtWriteTimeout.Click += new System.EventHandler(this.txtWriteTimeout_Click);
            this.txtWriteTimeout.TextChanged += new System.EventHandler(this.txtWriteTimeout_TextChanged);
            // 
            // pbInputStream
            // 
            this.pbInputStream.Image = global::LorroZa.Properties.Resources.TooltipInfo;
            this.pbInputStream.Location = new System.Drawing.Point(216, 76);
            this.pbInputStream.Name = "pbInputStream";
            this.pbInputStream.Size = new System.Drawing.Size(25, 19);
            this.pbInputStream.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbInputStream.TabIndex = 58;
            this.pbInputStream.TabStop = false;
            // 
            // ucAttrSerialStream
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbInputStream);
            this.Controls.Add(this.txtWriteTimeout);
            this.Controls.Add(this.txtReadTimeout);
            this.Controls.Add(this.lbWriteTimeout);
            this.Controls.Add(this.lbReadTimeout);
            this.Controls.Add(this.cmbInputStream);
            this.Controls.Add(this.lbInputStream);
            this.Name = "ucAttrSerialStream";
            this.Controls.SetChildIndex(this.lbInputStream, 0);
            this.Controls.SetChildIndex(this.cmbInputStream, 0);
            this.Controls.SetChildIndex(this.cmbComName, 0);
            this.Controls.SetChildIndex(this.lbReadTimeout, 0);
            this.Controls.SetChildIndex(this.lbWriteTimeout, 0);
            this.Controls.SetChildIndex(this.txtReadTimeout, 0);
            this.Controls.SetChildIndex(this.txtWriteTimeout, 0);
            this.Controls.SetChildIndex(this.pbInputStream, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pbInputStream)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
