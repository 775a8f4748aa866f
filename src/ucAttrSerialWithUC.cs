/*
 * Attribute editor for a serial item that adds a baud-rate list, a registry-key box and an Edit
 * Net button to the base serial panel. InitAttr fills the controls from the item, and UpdateItem
 * writes them back before delegating to the base. The baud rate and key are shown and saved only
 * when the panel was built for output. Changes to either control call OnChange.
 */
using System;
using System.IO.Ports;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using Microsoft.Win32;

namespace LorroZa
{
    public class ucAttrSerialWithUC : ucAttrSerial
    {
        private string MyWinType;
        /// <summary>
        /// Set only by the two-argument constructor. The parameterless one leaves it false, which
        /// hides the output controls.
        /// </summary>
        private bool mybOut;

        #region Requires designer's attention

        private Button btnEdit;
        private ComboBox cmbBaudRate;
        private Label lblBaudRate;
        private Label lblRegKey;
        private TextBox txtRegKey;

        #region Other unused stuff

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion Other unused stuff

        #endregion Requires designer's attention

        public ucAttrSerialWithUC(VelnonorUC fi, bool bOut)
            : base(fi, bOut)
        {
            InitializeComponent();
            mybOut = bOut;
        }

        public ucAttrSerialWithUC()
        {
            InitializeComponent();
        }

        //----------------------------------------------------------------------------

        public override void InitAttr(VelnonorItem newSerial)
        {
            // Base initialisation runs first. The item type is kept so that the Edit button can
            // open the matching window.
            base.InitAttr(newSerial);
            MyWinType = newSerial.ItemType;

            cmbBaudRate.Visible = mybOut;
            lblBaudRate.Visible = mybOut;
            txtRegKey.Visible = mybOut;
            lblRegKey.Visible = mybOut;
            if (mybOut)
            {
                cmbBaudRate.Text = newSerial.GetAttribute("_BaudRate");
                txtRegKey.Text = newSerial.GetAttribute("_RegKey");
            }

            // An item without an XML node is treated as new: editing is disabled and the baud rate
            // starts at 115200, even when the list is hidden.
            if (!newSerial.HasXmlNode)
            {
                btnEdit.Enabled = false;
                cmbBaudRate.Text = "115200";
            }

        }

        public override void UpdateItem(VelnonorItem newSerial)
        {
            if (mybOut)
            {
                newSerial.SetAttribute("_BaudRate", cmbBaudRate.Text);
                newSerial.SetAttribute("_RegKey", txtRegKey.Text);
                // Only a new item gets these fixed framing defaults; an existing item keeps its
                // stored values.
                if (!newSerial.HasXmlNode)
                {
                    newSerial.SetAttribute("_ByteSize", "8");
                    newSerial.SetAttribute("_Parity", "NO");
                    newSerial.SetAttribute("_StopBits", "1");
                    newSerial.SetAttribute("_Pty", "7");
                }
            }
            // Runs after this class has written its own attributes.
            base.UpdateItem(newSerial);
        }

        public override bool IsCorrect()
        {
            return base.IsCorrect();
        }

        /// <summary>
        /// Closes the current dialog with OK before opening the item's own editor window under the
        /// same item name.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            UCParent.UC.CloseControl(System.Windows.Forms.DialogResult.OK);
            FMng.NewWindow(MyWinType, UCParent.ItemName, false);
        }

        private void cmbBaudRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnChange();
        }

        private void txtRegKey_TextChanged(object sender, EventArgs e)
        {
            OnChange();
        }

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
        /// The SetChildIndex calls push each control to the front of the z-order, including the
        /// base class's cmbComName.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnEdit = new System.Windows.Forms.Button();
            this.cmbBaudRate = new System.Windows.Forms.ComboBox();
            this.lblBaudRate = new System.Windows.Forms.Label();
            this.lblRegKey = new System.Windows.Forms.Label();
            this.txtRegKey = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnEdit.Location = new System.Drawing.Point(6, 129);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(66, 30);
            this.btnEdit.TabIndex = 40;
            this.btnEdit.Text = "Edit Net";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // cmbBaudRate
            // 
            this.cmbBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaudRate.FormattingEnabled = true;
            this.cmbBaudRate.Items.AddRange(new object[] {
            "2400",
            "4800",
            "9600",
            "19200",
            "38400",
            "57600",
            "115200",
            "230400"});
            this.cmbBaudRate.Location = new System.Drawing.Point(78, 135);
            this.cmbBaudRate.Name = "cmbBaudRate";
            this.cmbBaudRate.Size = new System.Drawing.Size(66, 21);
            this.cmbBaudRate.TabIndex = 53;
            this.cmbBaudRate.SelectedIndexChanged += new System.EventHandler(this.cmbBaudRate_SelectedIndexChanged);
            // 
            // lblBaudRate
            // 
            this.lblBaudRate.AutoSize = true;
            this.lblBaudRate.Location = new System.Drawing.Point(75, 119);
            this.lblBaudRate.Name = "lblBaudRate";
            this.lblBaudRate.Size = new System.Drawing.Size(58, 13);
            this.lblBaudRate.TabIndex = 52;
            this.lblBaudRate.Text = "Baud Rate";
            // 
            // lblRegKey
            // 
            this.lblRegKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRegKey.AutoSize = true;
            this.lblRegKey.Location = new System.Drawing.Point(4, 202);
            this.lblRegKey.Name = "lblRegKey";
            this.lblRegKey.Size = new System.Drawing.Size(48, 13);
            this.lblRegKey.TabIndex = 58;
            this.lblRegKey.Text = "Reg Key";
            this.lblRegKey.Visible = false;
            // 
            // txtRegKey
            // 
            this.txtRegKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtRegKey.Location = new System.Drawing.Point(6, 218);
            this.txtRegKey.Name = "txtRegKey";
            this.txtRegKey.Size = new System.Drawing.Size(140, 20);
            this.txtRegKey.TabIndex = 57;
            this.txtRegKey.Visible = false;
            this.txtRegKey.TextChanged += new System.EventHandler(this.txtRegKey_TextChanged);
            // 
            // ucAttrSerialWithUC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblRegKey);
            this.Controls.Add(this.txtRegKey);
            this.Controls.Add(this.cmbBaudRate);
            this.Controls.Add(this.lblBaudRate);
            this.Controls.Add(this.btnEdit);
            this.Name = "ucAttrSerialWithUC";
            this.Controls.SetChildIndex(this.cmbComName, 0);
            this.Controls.SetChildIndex(this.btnEdit, 0);
            this.Controls.SetChildIndex(this.lblBaudRate, 0);
            this.Controls.SetChildIndex(this.cmbBaudRate, 0);
            this.Controls.SetChildIndex(this.txtRegKey, 0);
            this.Controls.SetChildIndex(this.lblRegKey, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
