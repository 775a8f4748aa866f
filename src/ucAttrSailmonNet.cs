/*
 * Attribute panel for a network item that asks the remote side for its expedition variable list
 * and lets the user link local variables to each entry. InitAttr binds the list view, creates the
 * myExpedList and myExpedWrite children and sends GetExpVars. The "ExpVars" reply reaches
 * SetExpVars through DecodeResponse and rebuilds both lists. The Link Vars dialog edits the links,
 * and UpdateItem sends them back as a SaveLink command. InitAttr must run before UpdateItem or the
 * click handlers, because myExpedWrite is created there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace LorroZa
{
    public class ucAttrSailmonNet : ucAttrNetwork
    {
        /// <summary>
        /// Minimum list view width in pixels, set to 150 in InitAttr; UpdateList widens the host
        /// form to reach it.
        /// </summary>
        private int lvWith = 0;
        private VelnonorLog flItem;
        VelnonorItem MyListVars;
        /// <summary>
        /// Holds one comment per remote entry, whose ItemName is a variable name or "-_" for
        /// unlinked; LoadVarsIndex turns these into VarsIndex.
        /// </summary>
        VelnonorLog myExpedWrite;
        /// <summary>
        /// Gets one "#comment" child per remote entry, holding that line's third column.
        /// </summary>
        VelnonorItem myExpedList;

        private System.Windows.Forms.Button btLinkVars;
        private System.Windows.Forms.Button btEditList;
        private VelnonorListView lvVars;
        private System.Windows.Forms.Label label7;
        private System.ComponentModel.IContainer components = null;

        public ucAttrSailmonNet(VelnonorUC fi) : base(fi, true)
        {
            MyListVars = new VelnonorItem("VelnonorItem", "ListVars", FMng);
            InitializeComponent();
        }

        public ucAttrSailmonNet()
        {
            InitializeComponent();
        }

        public override void InitAttr(VelnonorItem newItem)
        {
            base.InitAttr(newItem);
            flItem = (VelnonorLog)newItem;

            // The list view shows the item's Comments, filtered on the Id column.
            lvVars.SetVelnonorItem(newItem.Comments);
            lvVars.AddColumn("Id", 30);
            lvVars.AddColumn("Name", 120);
            lvVars.FilterIndex = "Id";

            lvWith = 150;
            UpdateList();

            myExpedList = new VelnonorItem("VelnonorItem", "Expedition_List", newItem);

            myExpedWrite = new VelnonorLog("", "ExpedWrite", newItem);

            // The reply comes back through DecodeResponse under the id "ExpVars".
            SendCommand(UCName, "ExpVars", "GetExpVars");
        }

        public override void UpdateItem(VelnonorItem newItem)
        {
            base.UpdateItem(newItem);

            // Update Link Vars
            string strListVars = "";
            // Builds one "index name;" pair per slot, using "-_" for a negative index: VarsIndex
            // [3, -1], with variable 3 named Speed, gives "0 Speed;1 -_;".
            for (int i = 0; i < myExpedWrite.VarsIndex.Count; i++)
            {
                int v = myExpedWrite.VarsIndex[i];
                string vname = "-_";
                if (v >= 0) vname = FMng.VelnonorVars[v].ItemName;
                strListVars += i.ToString() + " " + vname + ";";

            }
            // Nothing is sent when there are no slots.
            if (strListVars.Length > 0) SendCommand(UCName, "LinkVars", "SaveLink "+strListVars);
        }

        // Configure LinkedVars
        private void btLinkVars_Click(object sender, EventArgs e)
        {
            string[] lvNames = { "Name", "Type" };
            int[] lvWidths = { 200, 100 };
            VelnonorForm fmLV = new VelnonorForm("ucChooseExped", UCName, FMng);
            ((ucChooseExped)fmLV.UC).InitChooseExped(FMng.VelnonorVars, myExpedList, myExpedWrite, lvNames, lvWidths, true);
            fmLV.Form.Text = UCName + " Link Vars";
            if (fmLV.Form.ShowDialog() == DialogResult.OK)
            {
                // On OK, VarsIndex is rebuilt from myExpedWrite's comments, and MyListVars is
                // rebuilt from their names.
                myExpedWrite.LoadVarsIndex();
                UpdateLinkedVars();
                OnChange();
            }
        }

        private void SetExpVars(string ListVars)
        {
            // Replace Var List
            myExpedWrite.Clear();
            MyListVars.Clear();
            // Lines are split on '\n' and columns on '\t'. Only lines with exactly five columns
            // count. Column 1 is the linked name and column 2 the entry text: "a\tSpeed\tBoat
            // speed\tb\tc" adds "Boat speed" and links Speed.
            string[] EVars = ListVars.Split('\n');
            for (int i = 0; i < EVars.Length; i++)
            {
                string[] Cols = EVars[i].Split('\t');
                if (Cols.Length == 5)                {
                    
                    string namev = Cols[1];

                    myExpedList.AddChild(new VelnonorItem("#comment", Cols[2], myExpedList));
                    myExpedWrite.AddComment(new VelnonorItem("", namev, myExpedWrite));
                    if (namev != "-_")
                    {
                        VelnonorItem fiVar = FMng.VelnonorVars[namev];
                        MyListVars.AddChild(fiVar);
                    }
                }
            }
            // Runs once, after every comment has been added, so the indexes match the new slots.
            myExpedWrite.LoadVarsIndex();


        }

        private void btEditList_Click(object sender, EventArgs e)
        {
            string[] lvNames = { "Name", "Type" };
            int[] lvWidths = { 200, 100};
            // ChooseLog edits MyListVars against this log; the list view refreshes only on OK.
            if (FMng.ChooseLog(MyListVars, flItem, lvNames, lvWidths) == DialogResult.OK)
            {
                UpdateList();
                OnChange();
            }
        }

        private void UpdateList()
        {
            lvVars.UpdateList();
            // Auto Size Form
            if (lvVars.ClientSize.Width < lvWith)
            { 
                // The form only ever grows, and only when the host is a VelnonorForm.
                int dif = lvWith - lvVars.ClientSize.Width;
                if (UCParent.UC.UCParent is VelnonorForm) 
                    ((VelnonorForm)UCParent.UC.UCParent).Form.Width += dif;
            }

        }

        /// <summary>
        /// Update Linked Vars to expedition
        /// </summary>
        private void UpdateLinkedVars()
        {
            // myExpedWrite is null until InitAttr has run.
            if (myExpedWrite != null)
            {
                MyListVars.Clear();
                for (int i = 0; i < myExpedWrite.Comments.Count; i++)
                {
                    string namev = myExpedWrite.Comments[i].ItemName;
                    if (namev != "-_")
                    {
                        VelnonorItem fiVar = FMng.VelnonorVars[namev];
                        MyListVars.AddChild(fiVar);
                    }
                }
            }
        }

        
        /// <summary>
        /// Only "ExpVars" does work here; the other ids are handled only by the base class.
        /// </summary>
        public override void DecodeResponse(string strId, string strResponse)
        {
            base.DecodeResponse(strId, strResponse);
            switch (strId)
            {
                case "ExpVars":
                    SetExpVars(strResponse);
                    break;
                case "ls":
                    break;
                case "initId":
                    break;
                case "getInfo":
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Double-clicking lvVars runs the same handler as the Edit List button.
        /// </summary>
        private void InitializeComponent()
        {
            this.btLinkVars = new System.Windows.Forms.Button();
            this.btEditList = new System.Windows.Forms.Button();
            this.lvVars = new VelnonorListView();
            this.label7 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btLinkVars
            // 
            this.btLinkVars.Location = new System.Drawing.Point(6, 166);
            this.btLinkVars.Name = "btLinkVars";
            this.btLinkVars.Size = new System.Drawing.Size(75, 30);
            this.btLinkVars.TabIndex = 39;
            this.btLinkVars.Text = "Link Vars";
            this.btLinkVars.UseVisualStyleBackColor = true;
            this.btLinkVars.Click += new System.EventHandler(this.btLinkVars_Click);
            // 
            // btEditList
            // 
            this.btEditList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btEditList.Location = new System.Drawing.Point(151, 202);
            this.btEditList.Name = "btEditList";
            this.btEditList.Size = new System.Drawing.Size(75, 30);
            this.btEditList.TabIndex = 42;
            this.btEditList.Text = "Edit List";
            this.btEditList.UseVisualStyleBackColor = true;
            this.btEditList.Click += new System.EventHandler(this.btEditList_Click);
            // 
            // lvVars
            // 
            this.lvVars.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvVars.FilterIndex = "Name";
            this.lvVars.FilterString = "";
            this.lvVars.FullRowSelect = true;
            this.lvVars.GridLines = true;
            this.lvVars.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvVars.HideSelection = false;
            this.lvVars.Location = new System.Drawing.Point(151, 16);
            this.lvVars.Multiple = false;
            this.lvVars.MultiSelect = false;
            this.lvVars.Name = "lvVars";
            this.lvVars.Size = new System.Drawing.Size(160, 180);
            this.lvVars.SortIndex = 0;
            this.lvVars.TabIndex = 41;
            this.lvVars.UseCompatibleStateImageBehavior = false;
            this.lvVars.View = System.Windows.Forms.View.Details;
            this.lvVars.DoubleClick += new System.EventHandler(this.btEditList_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(148, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(42, 13);
            this.label7.TabIndex = 40;
            this.label7.Text = "Var List";
            // 
            // ucAttrSailmonNet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btEditList);
            this.Controls.Add(this.lvVars);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.btLinkVars);
            this.Name = "ucAttrSailmonNet";
            this.Controls.SetChildIndex(this.btLinkVars, 0);
            this.Controls.SetChildIndex(this.label7, 0);
            this.Controls.SetChildIndex(this.lvVars, 0);
            this.Controls.SetChildIndex(this.btEditList, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
