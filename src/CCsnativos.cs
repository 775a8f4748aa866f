/*
 * Two user controls live here. ccListView shows one column per configured variable and one row per
 * recorded sequence, and keeps those rows in an XML file under a per-day folder beside the
 * executable. ccPicturePanel shows an image behind other controls, keeps ccLabelVar children
 * placed in proportion to its size, and zooms on a left-button drag. In ccListView, LoadProperties
 * picks a mode from which of the flag and test variables resolve, and builds the columns.
 * LoadEvents then fills the rows for that mode. UpdateGraph writes formatted live values into the
 * open row (myTestLine), and SaveEvents copies that row's cell text back into the XML. myVarList,
 * myVelnonorVars and the list columns share one index per column, and rows share their index with
 * the children of myEvents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace LorroZa
{
    /// <summary>
    /// Rows and stored sequence items are both inserted at index 0, so row i and myEvents child i
    /// describe the same record as long as both lists change together.
    /// </summary>
    public class ccListView : ccItem
    {
        /// <summary>
        /// LoadProperties sets the mode from which variables resolve: neither gives Dummy, only the
        /// test variable gives Test, only the flag gives Flag, and both give FlagTest.
        /// </summary>
        enum ccLVmode
        {
            Dummy,
            Flag,
            Test,
            FlagTest,
        };
        /// <summary>
        /// Holds the "sequences" node of the events XML; each child is one stored row whose
        /// attributes are named by the columns' VarName values.
        /// </summary>
        VelnonorItem myEvents;
        /// <summary>
        /// Holds the column definitions from the properties; child i describes list column i.
        /// </summary>
        VelnonorItem myVarList;
        /// <summary>
        /// Holds the live variable objects, index-aligned with the columns; an entry may be null,
        /// and the update loops skip those columns.
        /// </summary>
        VelnonorItem myVelnonorVars;

        string myEventsFile;
        XmlDocument myXml;

        /// <summary>
        /// The last flag and test values are compared with the current ones to detect a change;
        /// myTestLine is the row that receives values, and -1 means no row is open.
        /// </summary>
        ccLVmode myLVMode;
        VelnonorVar myFlagVar;

        int myPrevFlag;
        VelnonorVar myTestVar;

        string myPrevTest;
        int myTestLine;

        private System.ComponentModel.IContainer components = null;
        private ToolStripMenuItem editVariablesMenu;
        private ListView lv1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ToolStripMenuItem exportToolStripMenuItem;
        private ToolStripMenuItem exportToolStripMenuItem1;

        public ccListView()
        {
            InitializeComponent();
        }

        public ccListView(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem)
        {
            InitializeComponent();

            // ToolStripItemCollection.Insert needs the base context menu to already hold at least
            // two items for index 2 to be valid.
            contextMenu.Items.Insert(2, editVariablesMenu);
            contextMenu.Items.Insert(3, exportToolStripMenuItem);
                       
            AddEnabled = false;
            DockEnabled = true;

            myEvents = null;
            myVarList = null;
            // This container is created once here; LoadProperties and the variable editor clear
            // and refill it.
            myVelnonorVars = new VelnonorItem("VelnonorVars", "VelnonorVars", null);

            myLVMode = ccLVmode.Dummy;

            myFlagVar = null;
            myPrevFlag = 0;
            myTestVar = null;
            myPrevTest = "";
            myTestLine = 0;
        }

        public override void OnLoad()
        {
            base.OnLoad();

            // The events path is <executable folder>\<yyyyMMdd>\<UCName>.xml, so each new day
            // starts a fresh file and rows from earlier days are not loaded.
            string sPath = Path.GetDirectoryName(Application.ExecutablePath);
            string oFolder = "\\";
            string filePath;

            DateTime day = DateTime.Now;
            day = day.Date;
            filePath = sPath + oFolder + day.ToString("yyyyMMdd");
            
            if (!Directory.Exists(filePath)) Directory.CreateDirectory(filePath);

            myEventsFile = filePath + "\\" + UCName + ".xml";
            LoadEvents();
        }

        public override void LoadProperties()
        {
            base.LoadProperties();

            // The one FlagIsLocal setting applies to both the flag and the test lookups.
            bool bLocal = UCProperties.GetAttribute("FlagIsLocal") == "1";
            myFlagVar = FMng.GetVariable(UCProperties.GetAttribute("FlagVar"), bLocal);
            myTestVar = FMng.GetVariable(UCProperties.GetAttribute("TestVar"), bLocal);

            if (myFlagVar == null && myTestVar == null)
            {
                myLVMode = ccLVmode.Dummy;
            }
            else if (myFlagVar == null)
            {
                myLVMode = ccLVmode.Test;
            }
            else if (myTestVar == null)
            {
                myLVMode = ccLVmode.Flag;
            }
            else
            {
                myLVMode = ccLVmode.FlagTest;
            }

            // Get Variables for listview's columns
            myVarList = UCProperties["VarList"];
            // A missing VarList node is created and attached so that SaveProperties and the
            // editors always have a node to work on.
            if (myVarList == null)
            {
                myVarList = new VelnonorItem("VelnonorItem", "VarList", UCProperties);
                UCProperties.AddChild(myVarList);
            }
            // ListView.Clear removes columns as well as rows, so the designer's placeholder
            // columns are dropped and the columns come only from VarList.
            lv1.Clear();
            myVelnonorVars.Clear();
            for (int i = 0; i < myVarList.Count; i++)            
            {
                string varName = myVarList[i].GetAttribute("VarName");
                string alias = myVarList[i].GetAttribute("VarAlias");
                if (alias == "") alias = varName;
                lv1.Columns.Add(alias);
                // Columns[i] is the header just added, because the list was cleared before this
                // loop.
                lv1.Columns[i].TextAlign = HorizontalAlignment.Right;
                alias = myVarList[i].GetAttribute("Width");
                if (alias != ""){
                    // Width is parsed as a 16-bit integer, so a value that is not numeric or is
                    // above 32767 throws here.
                    int largo=System.Convert.ToInt16(alias);
                    lv1.Columns[i].Width = largo;
                }

                bLocal = myVarList[i].GetAttribute("VarLocal") == "1";
                // A column averages when AvgValue is set or IsAverage is "1". The wrapper is built
                // from the definition item itself. UpdateVar picks its cast from the definition's
                // ItemType, not from this object's type.
                if (myVarList[i].GetAttribute("AvgValue") != "" || myVarList[i].GetAttribute("IsAverage") == "1")
                {
                    VelnonorAvgVar avgVar = new VelnonorAvgVar(myVarList[i]);
                    avgVar.LoadProperties();
                    avgVar.ItemType = "VelnonorAvgVar";
                    avgVar.ItemParent = myVelnonorVars;
                    myVelnonorVars.AddChild(avgVar);
                }
                else
                {
                    // The lookup result is added even when it is null, which keeps this list
                    // aligned with the column indexes.
                    VelnonorVar fVar = FMng.GetVariable(varName, bLocal);
                    myVelnonorVars.AddChild(fVar);
                }
            }
            
        }

        public override void SaveProperties()
        {
            base.SaveProperties();
            // The current column widths are written back, so a user's resizing survives a reload;
            // this loop assumes the list still has one column per definition.
            for (int i = 0; i < myVarList.Count; i++)
            {
                myVarList[i].SetAttribute("Width", lv1.Columns[i].Width.ToString());
            }
            SaveEvents();
        }

        public override void UpdateGraph()
        {
            switch(myLVMode)
            {
                case ccLVmode.Dummy: UpdateDummy(); break;
                case ccLVmode.Flag: UpdateFlag(); break;
                case ccLVmode.Test: UpdateTest(); break;
                case ccLVmode.FlagTest: UpdateFlagTest(); break;
            }
        }

        /// <summary>
        /// A missing or unreadable file falls back to a new empty "navlog" root. The rows are then
        /// loaded for the current mode, which reads myVarList, so LoadProperties must have run
        /// first. Saving at the end makes sure the file exists from the start.
        /// </summary>
        private void LoadEvents()
        {
            myXml = new XmlDocument();
            XmlElement xmlChild;
            try
            {
                myXml.Load(myEventsFile);
                // The first child node of the document is taken as the root.
                xmlChild = (XmlElement)myXml.ChildNodes.Item(0);
            }
            catch
            {
                xmlChild = myXml.CreateElement("navlog");
                myXml.AppendChild(xmlChild);
            }
            // If several "sequences" nodes exist, the last one found is used.
            for (int i = 0; i < xmlChild.ChildNodes.Count; i++)
            {
                if (xmlChild.ChildNodes.Item(i).Name == "sequences")
                    myEvents = new VelnonorItem(xmlChild.ChildNodes.Item(i), FMng);
            }
            if (myEvents == null)
            {
                XmlElement xmlNew = myXml.CreateElement("sequences");
                xmlChild.AppendChild(xmlNew);
                myEvents = new VelnonorItem(xmlNew, null);
            }
            switch (myLVMode)
            {
                case ccLVmode.Dummy: LoadDummyEvents(); break;
                case ccLVmode.Flag: LoadFlagEvents(); break;
                case ccLVmode.Test: LoadTestEvents(); break;
                case ccLVmode.FlagTest: LoadFlagTestEvents(); break;
            }
            myXml.Save(myEventsFile);
        }

        /// <summary>
        /// Dummy mode keeps one row at the top, drawn in inverse colours to mark it as the open
        /// row. A "Dummy" child is inserted only if missing, so reloads reuse it and child 0 always
        /// exists for SaveEvents.
        /// </summary>
        private void LoadDummyEvents()
        {
            ListViewItem newItem = new ListViewItem();
            newItem.BackColor = lv1.ForeColor;
            newItem.ForeColor = lv1.BackColor;
            for (int f = 1; f < lv1.Columns.Count; f++)
            {
                newItem.SubItems.Add("");
            }
            lv1.Items.Insert(0, newItem);
            if (myEvents["Dummy"] == null)
            {
                myEvents.InsertChild(0, new VelnonorItem(UCName, "Dummy", myEvents));
            }
            myTestLine = 0;
            
        }

        /// <summary>
        /// Rows load in stored order, with cell f read from the attribute named by column f's
        /// VarName. No row stays open until the flag next rises.
        /// </summary>
        private void LoadFlagEvents()
        {
            for (int i = 0; i < myEvents.Count; i++)
            {
                ListViewItem item = new ListViewItem();
                item.Text = myEvents[i].GetAttribute(myVarList[0].GetAttribute("VarName"));
                for (int f = 1; f < lv1.Columns.Count; f++)
                {
                    item.SubItems.Add(myEvents[i].GetAttribute(myVarList[f].GetAttribute("VarName")));
                }
                lv1.Items.Add(item);
            }
            myTestLine = -1;
        }

        /// <summary>
        /// Stored names are "sequence" plus the test value. Dropping the first 8 characters turns
        /// "sequence42" into the key "42", which is the same key UpdateTest later looks up with
        /// ContainsKey.
        /// </summary>
        private void LoadTestEvents()
        {
            for (int i = 0; i < myEvents.Count; i++)
            {
                ListViewItem item = new ListViewItem();
                item.Name = myEvents[i].ItemName.Substring(8);
                item.Text = myEvents[i].GetAttribute(myVarList[0].GetAttribute("VarName"));
                for (int f = 1; f < lv1.Columns.Count; f++)
                {
                    item.SubItems.Add(myEvents[i].GetAttribute(myVarList[f].GetAttribute("VarName")));
                }
                lv1.Items.Add(item);
            }
            myTestLine = -1;
        }

        /// <summary>
        /// This works the same way as LoadTestEvents, so reopened rows can be found by test value.
        /// </summary>
        private void LoadFlagTestEvents()
        {
            for (int i = 0; i < myEvents.Count; i++)
            {
                ListViewItem item = new ListViewItem();
                item.Name = myEvents[i].ItemName.Substring(8);
                item.Text = myEvents[i].GetAttribute(myVarList[0].GetAttribute("VarName"));
                for (int f = 1; f < lv1.Columns.Count; f++)
                {
                    item.SubItems.Add(myEvents[i].GetAttribute(myVarList[f].GetAttribute("VarName")));
                }
                lv1.Items.Add(item);
            }
            myTestLine = -1;
        }

        /// <summary>
        /// The open row's cell text is copied into the matching myEvents child before serialising.
        /// This relies on row and child indexes matching. With no open row, the stored items are
        /// still serialised and the file is still saved.
        /// </summary>
        private void SaveEvents()
        {
            if (myEvents != null)
            {
                if (myTestLine > -1)
                {
                    for (int f = 0; f < lv1.Columns.Count; f++)
                    {
                        if (myVelnonorVars[f] != null)
                        {
                            myEvents[myTestLine].SetAttribute(myVarList[f].GetAttribute("VarName"), lv1.Items[myTestLine].SubItems[f].Text);
                        }
                    }
                }
                myEvents.SaveXml(true);
                myXml.Save(myEventsFile);
            }
        }

        /// <summary>
        /// Dummy mode always writes into row 0.
        /// </summary>
        private void UpdateDummy()
        {
            for (int i = 0; i < lv1.Columns.Count; i++)
            {
                if (myVelnonorVars[i] != null)
                {
                    UpdateVar(myVarList[i], 0, i);
                }
            }
        }

        /// <summary>
        /// When the flag changes to 1, a new top row and a child named "sequence" plus the count
        /// before insertion are created; with 3 stored items, the new child is "sequence3". Any
        /// other change stores row 0, restores its colours and closes it. While the flag is
        /// nonzero, values go to row 0 on every pass.
        /// </summary>
        private void UpdateFlag()
        {
            int iFlag = myFlagVar.ToInt();
            if (iFlag != myPrevFlag)
            {
                if (iFlag == 1)
                {
                    ListViewItem newItem = new ListViewItem();
                    newItem.BackColor = lv1.ForeColor;
                    newItem.ForeColor = lv1.BackColor;
                    for (int f = 1; f < lv1.Columns.Count; f++)
                    {
                        newItem.SubItems.Add("");
                    }
                    lv1.Items.Insert(0, newItem);
                    myEvents.InsertChild(0, new VelnonorItem(UCName, "sequence" + myEvents.Count.ToString(), myEvents));
                    myTestLine = 0;
                }
                else
                {
                    // The close branch needs a row to exist; otherwise there is nothing to store
                    // or recolour.
                    if (lv1.Items.Count > 0)
                    {
                        SaveEvents();
                        lv1.Items[0].ForeColor = lv1.ForeColor;
                        lv1.Items[0].BackColor = lv1.BackColor;
                        myTestLine = -1;
                    }
                }
                myPrevFlag = iFlag;
            }
            if (iFlag != 0)
            {
                for (int i = 0; i < lv1.Columns.Count; i++)
                {
                    if (myVelnonorVars[i] != null)
                    {
                        UpdateVar(myVarList[i], 0, i);
                    }
                }
            }

        }

        /// <summary>
        /// When the test value changes, the open row is stored and un-highlighted, and the row
        /// keyed by the new value is reopened or created at the top. For example, going from "7" to
        /// "8" stores row "7" and inserts "8" with child "sequence8"; going back to "7" later finds
        /// that row again through IndexOfKey.
        /// </summary>
        private void UpdateTest()
        {
            string strTest = myTestVar.Value;
            if (strTest != myPrevTest)
            {
                SaveEvents();
                // The bounds check covers myTestLine being -1 after a load.
                if (myTestLine > -1 && myTestLine < lv1.Items.Count)
                {
                    lv1.Items[myTestLine].ForeColor = lv1.ForeColor;
                    lv1.Items[myTestLine].BackColor = lv1.BackColor;
                }
                if (lv1.Items.ContainsKey(strTest))
                {
                    myTestLine = lv1.Items.IndexOfKey(strTest);
                }
                else
                {
                    ListViewItem newItem = new ListViewItem();
                    newItem.Name = strTest;
                    for (int f = 1; f < lv1.Columns.Count; f++)
                    {
                        newItem.SubItems.Add("");
                    }
                    // Inserting at the top shifts every existing row down by one; myTestLine is
                    // set only after the insert, so it stays correct.
                    lv1.Items.Insert(0, newItem);
                    myEvents.InsertChild(0, new VelnonorItem(UCName, "sequence" + strTest, myEvents));
                    myTestLine = 0;
                }
                lv1.Items[myTestLine].BackColor = lv1.ForeColor;
                lv1.Items[myTestLine].ForeColor = lv1.BackColor;
                myPrevTest = strTest;
            }
            for (int i = 0; i < lv1.Columns.Count; i++)
            {
                if (myVelnonorVars[i] != null)
                {
                    UpdateVar(myVarList[i], myTestLine, i);
                }
            }
        }

        /// <summary>
        /// Rows switch on the test value as in UpdateTest, but the marking differs. A reopened row
        /// below the top gets a gray background, and the flag alone drives the inverse colours of
        /// row 0. Values always go to myTestLine.
        /// </summary>
        private void UpdateFlagTest()
        {
            string strTest = myTestVar.Value;
            int iFlag;
            if (strTest != myPrevTest)
            {
                SaveEvents();
                if (lv1.Items.ContainsKey(strTest))
                {
                    if (myTestLine > 0)
                    {
                        lv1.Items[myTestLine].ForeColor = lv1.ForeColor;
                        lv1.Items[myTestLine].BackColor = lv1.BackColor;
                    }
                    myTestLine = lv1.Items.IndexOfKey(strTest);
                    if (myTestLine > 0)
                    {
                        lv1.Items[myTestLine].ForeColor = lv1.ForeColor;
                        lv1.Items[myTestLine].BackColor = Color.Gray;
                    }
                }
                else
                {
                    ListViewItem newItem = new ListViewItem();
                    newItem.Name = strTest;
                    for (int f = 1; f < lv1.Columns.Count; f++)
                    {
                        newItem.SubItems.Add("");
                    }
                    lv1.Items.Insert(0, newItem);
                    myEvents.InsertChild(0, new VelnonorItem(UCName, "sequence" + strTest, myEvents));
                    myTestLine = 0;
                }
                myPrevTest = strTest;
            }
            iFlag = myFlagVar.ToInt();
            // When the list is empty, myPrevFlag is not updated, so the change is still seen once
            // a row exists.
            if (iFlag != myPrevFlag && lv1.Items.Count > 0)
            {
                if (iFlag == 1)
                {
                    lv1.Items[0].ForeColor = lv1.BackColor;
                    lv1.Items[0].BackColor = lv1.ForeColor;
                }
                else
                {
                    lv1.Items[0].ForeColor = lv1.ForeColor;
                    lv1.Items[0].BackColor = lv1.BackColor;
                }
                myPrevFlag = iFlag;
            }
            for (int i = 0; i < lv1.Columns.Count; i++)
            {
                if (myVelnonorVars[i] != null)
                {
                    UpdateVar(myVarList[i], myTestLine, i);
                }
            }

        }

        /// <summary>
        /// A value is read, formatted by the column's VarFormatType and written into cell iCol of
        /// row iLine. Format 1 shows the digits as a clock, format 2 converts seconds to a clock,
        /// and anything else gives a fixed number of decimals.
        /// </summary>
        private void UpdateVar(VelnonorItem varItem, int iLine, int iCol)
        {
            double varValue=0;
            try
            {
                // Any item not typed "VelnonorVar" is read as an average. A failed read or cast leaves
                // the value at 0.
                if(varItem.ItemType=="VelnonorVar")
                    varValue = ((VelnonorVar)myVelnonorVars[iCol]).ToDouble();
                else
                    varValue = ((VelnonorAvgVar)myVelnonorVars[iCol]).Calcule();
            }
            catch
            {
            }
            // An empty VarFormatType leaves the format at 0, which uses the decimal formatting.
            int iFormat=0;
            string strType = varItem.GetAttribute("VarFormatType");
            if (strType != "")
                iFormat = System.Convert.ToInt16(strType);
            
            string strValue="";
            switch (iFormat)
            {
                case 1: strValue = UpdateClockUTC(varValue); break;
                case 2: strValue = UpdateClockSec(varValue); break;
                default: strValue = UpdateNormal(varValue,varItem.GetAttribute("VarDecimals")); break;
            }
            // If no row is open or the target row does not exist, the value is dropped.
            if (iLine > -1 && iLine < lv1.Items.Count) 
                lv1.Items[iLine].SubItems[iCol].Text = strValue;
        }

        /// <summary>
        /// Decimals default to 2 and build a pattern such as "0.000" for "3", so 12.34567 becomes
        /// "12.346". Zero or negative decimals give "0", which rounds to a whole number.
        /// </summary>
        private string UpdateNormal(double dVar, string strDec)
        {
            int dDecimals=2;
            if (strDec != "")
                dDecimals = System.Convert.ToInt16(strDec);

            string strFormat="0";
            if (dDecimals > 0)
            {
                strFormat += ".";
                for (int j = 0; j < dDecimals; j++)
                    strFormat += "0";
            }
            return dVar.ToString(strFormat);
        }

        /// <summary>
        /// The value already holds the clock digits, and the colons in the pattern are literals:
        /// 123456 gives "12:34:56", and 945 gives "09:45".
        /// </summary>
        private string UpdateClockUTC(double dVar)
        {
            if(dVar>=10000)
            {
                return dVar.ToString("00:00:00");
            }
            else
            {
                return dVar.ToString("00:00");
            }
        }

        /// <summary>
        /// Seconds are split into hours, minutes and seconds and packed as digits. For example,
        /// 3725 gives 62 minutes, 1 hour and 5 seconds, then 2 minutes after the hour is removed,
        /// so 10205 shows as "01:02:05". A value of 125 gives "02:05".
        /// </summary>
        private string UpdateClockSec(double dVar)
        {
            double dTime;
            int iMin;
            int iHour;
            int iSec;

            dTime = dVar;
            iMin = (int)(dTime / 60);
            iHour = iMin / 60;
            iSec = (int)(dTime - (iMin * 60));
            iMin = iMin - (iHour * 60);

            if (iHour > 0)
            {
                dTime = iHour * 10000 + iMin * 100 + iSec;
                return dTime.ToString("00:00:00");
            }
            else
            {
                dTime = iMin * 100 + iSec;
                return dTime.ToString("00:00");
            }
        }

        /// <summary>
        /// The current variable names are offered through ChooseLog. On OK the open row is stored,
        /// and a new VarList is built in the chosen order, each entry cloning the old definition
        /// with the same VarName so alias and formatting carry over. The old list is then replaced,
        /// and properties and events are saved and reloaded.
        /// </summary>
        private void editVariablesMenu_Click(object sender, EventArgs e)
        {
            VelnonorLog logAux = new VelnonorLog("VelnonorLog", UCName, UCParent);
            for (int i = 0; i < myVarList.Count; i++)
            {
                logAux.AddComment(new VelnonorItem("#comment", myVarList[i].GetAttribute("VarName"), UCParent));
            }
            string[] strHeaders = { "Name", "Type" };
            int[] iCol = { 200, 100 };

            if (FMng.ChooseLog(FMng.VelnonorVars, logAux, strHeaders, iCol) == DialogResult.OK)
            {                
                // The open row is stored while its cells are still there.
                SaveEvents();
                lv1.Items.Clear();
                lv1.Columns.Clear();
                myVelnonorVars.Clear();
                // Clearing the previous flag and test values makes the next update treat the
                // current ones as a change. The rows are gone, so none is open until LoadEvents.
                myPrevFlag = 0;
                myPrevTest = "";
                myTestLine = -1;
                VelnonorItem newVarList = new VelnonorItem("VelnonorItem", "VarList", UCProperties);
                UCProperties.AddChild(newVarList);
                for (int i = 0; i < logAux.Comments.Count; i++)
                {
                    VelnonorItem oldItem = null;
                    for (int j = 0; j < myVarList.Count; j++)
                    {
                        if (myVarList[j].GetAttribute("VarName") == logAux.Comments[i].ItemName)
                        {
                            oldItem = myVarList[j];
                            break;
                        }
                    }
                    // New definitions are named "var" plus their position, whatever their old
                    // names were.
                    VelnonorItem newItem = new VelnonorItem("VelnonorVar", "var" + i.ToString(), newVarList);
                    if (oldItem != null)
                        newItem.Clone(oldItem);
                    else 
                        newItem.SetAttribute("VarName", logAux.Comments[i].ItemName);
                    newVarList.AddChild(newItem);
                    string strAlias;
                    string varName;
                    strAlias = newItem.GetAttribute("VarAlias");
                    varName = newItem.GetAttribute("VarName");
                    if (strAlias == "")
                    {
                        strAlias = varName;
                        // The alias is stored, so the header drawing code, which reads VarAlias,
                        // always has text.
                        newItem.SetAttribute("VarAlias", strAlias);
                    }
                    lv1.Columns.Add(strAlias);
                    bool bLocal = newItem.GetAttribute("VarLocal") == "1";
                    if (newItem.GetAttribute("AvgValue") != "" || newItem.GetAttribute("IsAverage") == "1")
                    {
                        VelnonorAvgVar avgVar = new VelnonorAvgVar(newItem);
                        avgVar.LoadProperties();
                        avgVar.ItemType = "VelnonorAvgVar";
                        avgVar.ItemParent = myVelnonorVars;
                        myVelnonorVars.AddChild(avgVar);
                    }
                    else
                    {
                        VelnonorVar fVar = FMng.GetVariable(varName, bLocal);
                        myVelnonorVars.AddChild(fVar);
                    }
                }
                UCProperties.DelChild(myVarList);
                myVarList = newVarList;


                // SaveProperties writes the new columns' widths into the new list and stores
                // events before LoadEvents rebuilds the rows.
                SaveProperties();
                LoadEvents();
            }
        }

        /// <summary>
        /// The column's definition is edited as a copy in a temporary ccItem, with the control's
        /// Frequency passed in and read back. On OK, only the attributes listed below are copied
        /// onto the original. The variable at that index is rebuilt, the header is renamed, and the
        /// rows are reloaded from the file.
        /// </summary>
        private void lv1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ccItem cItem=new ccItem();            
            VelnonorItem oldItem = myVarList[e.Column];
            VelnonorItem newItem = new VelnonorItem("VelnonorItem", oldItem.ItemName, null);
            newItem.Clone(oldItem);
            cItem.UCProperties = newItem;
            cItem.UCParent = UCParent;

            cItem.UCProperties.SetAttribute("Frequency", UCProperties.GetAttribute("Frequency"));

            if (FMng.EditValue(cItem) == DialogResult.OK)
            {
                UCProperties.SetAttribute("Frequency", cItem.UCProperties.GetAttribute("Frequency"));
                oldItem.SetAttribute("VarName", cItem.UCProperties.GetAttribute("VarName"));
                oldItem.SetAttribute("VarLocal", cItem.UCProperties.GetAttribute("VarLocal"));
                oldItem.SetAttribute("VarAlias", cItem.UCProperties.GetAttribute("VarAlias"));
                oldItem.SetAttribute("VarFormatType", cItem.UCProperties.GetAttribute("VarFormatType"));
                oldItem.SetAttribute("VarDecimals", cItem.UCProperties.GetAttribute("VarDecimals"));
                oldItem.SetAttribute("IsAngle", cItem.UCProperties.GetAttribute("IsAngle"));
                oldItem.SetAttribute("SecondsWidth", cItem.UCProperties.GetAttribute("SecondsWidth"));
                oldItem.SetAttribute("AvgType", cItem.UCProperties.GetAttribute("AvgType"));
                oldItem.SetAttribute("AvgValue", cItem.UCProperties.GetAttribute("AvgValue"));
                oldItem.SetAttribute("StartTimeVar", cItem.UCProperties.GetAttribute("StartTimeVar"));
                oldItem.SetAttribute("EndTimeVar", cItem.UCProperties.GetAttribute("EndTimeVar"));
                oldItem.SetAttribute("StartTimeVar_IsLocal", cItem.UCProperties.GetAttribute("StartTimeVar_IsLocal"));
                oldItem.SetAttribute("EndTimeVar_IsLocal", cItem.UCProperties.GetAttribute("EndTimeVar_IsLocal"));
                
                // SaveProperties also runs SaveEvents, so the open row is stored before the rows
                // are cleared below.
                SaveProperties();
                // The variable is replaced at the same index, so myVelnonorVars stays aligned with the
                // columns.
                myVelnonorVars.DelChild(e.Column);
                if (oldItem.GetAttribute("AvgValue") != "" || oldItem.GetAttribute("IsAverage") == "1")
                {
                    // The definition's ItemType is set so UpdateVar casts this column's entry to
                    // the matching class.
                    oldItem.ItemType = "VelnonorAvgVar";
                    VelnonorAvgVar avgVar = new VelnonorAvgVar(oldItem);
                    avgVar.LoadProperties();
                    
                    avgVar.ItemType = "VelnonorAvgVar";
                    avgVar.ItemParent = myVelnonorVars;
                    myVelnonorVars.InsertChild(e.Column, avgVar);
                }
                else
                {
                    bool fLocal = oldItem.GetAttribute("VarLocal") == "1";
                    oldItem.ItemType = "VelnonorVar";
                    myVelnonorVars.InsertChild(e.Column, FMng.GetVariable(oldItem.GetAttribute("VarName"), fLocal));
                }
                lv1.Columns[e.Column].Text = oldItem.GetAttribute("VarAlias");
                lv1.Items.Clear();
                // The previous values are reset so the next update treats the current flag and
                // test as a change.
                myPrevFlag = 0;
                myPrevTest = "";
                LoadEvents();

            }

        }

        /// <summary>
        /// The alias is drawn underlined in black and cut in proportion when it is too wide. For
        /// example, 20 characters measuring 200 pixels in a 100-pixel column keep 10 characters.
        /// </summary>
        private void lv1_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawBackground();
            Font extFont = new Font(e.Font, FontStyle.Underline);
            float columnWidth = e.Bounds.Width;
            string strColumn = myVarList[e.ColumnIndex].GetAttribute("VarAlias");
            SizeF tSize = e.Graphics.MeasureString(strColumn, extFont);
            if (tSize.Width > columnWidth)
            {
                int iLen = (int)(strColumn.Length * (columnWidth / tSize.Width));
                strColumn = strColumn.Substring(0, iLen);
            }
            e.Graphics.DrawString(strColumn, extFont, Brushes.Black, e.Bounds);
        }

        /// <summary>
        /// Rows and cells use the default background and text drawing.
        /// </summary>
        private void lv1_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawText();

        }

        private void lv1_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawText();
        }

        /// <summary>
        /// A tab-separated copy of the events is written beside the XML file, with the file name's
        /// "xml" changed to "txt". Header names come from the first item's attributes starting at
        /// position 2. Each row's values are taken by position, so all items need the same
        /// attribute order. When there are no items, an empty file is created. Errors go to the
        /// status message.
        /// </summary>
        private void exportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                string strFile = myEventsFile.Replace("xml", "txt");
                FileStream fs = File.Create(strFile);
                if (fs != null)
                {
                    if (myEvents.Count == 0)        // Nothing to export
                    {
                        fs.Close();
                        return;
                    }

                    string strData = "";
                    for (int i = 2; i < myEvents[0].AttributesCount; i++)
                    {
                        strData += myEvents[0].GetAttributeName(i) + "\t";
                    }
                    strData = strData.TrimEnd('\t');
                    strData += "\r\n";
                    fs.Write(Encoding.ASCII.GetBytes(strData), 0, strData.Length);
                    for (int i = 0; i < myEvents.Count; i++)
                    {
                        strData = "";
                        for (int j = 2; j < myEvents[i].AttributesCount; j++)
                        {
                            strData += myEvents[i].GetAttribute(j) + "\t";
                        }
                        strData = strData.TrimEnd('\t');
                        strData += "\r\n";
                        fs.Write(Encoding.ASCII.GetBytes(strData), 0, strData.Length);
                    }
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                FMng.StatusMsg(UCName, ex.Message);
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.editVariablesMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.lv1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // editVariablesMenu
            // 
            this.editVariablesMenu.Name = "editVariablesMenu";
            this.editVariablesMenu.Size = new System.Drawing.Size(144, 22);
            this.editVariablesMenu.Text = "Variables";
            this.editVariablesMenu.Click += new System.EventHandler(this.editVariablesMenu_Click);
            // 
            // lv1
            // 
            this.lv1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.lv1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lv1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lv1.FullRowSelect = true;
            this.lv1.GridLines = true;
            this.lv1.Location = new System.Drawing.Point(0, 0);
            this.lv1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.lv1.MultiSelect = false;
            this.lv1.Name = "lv1";
            this.lv1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lv1.Size = new System.Drawing.Size(309, 151);
            this.lv1.TabIndex = 1;
            this.lv1.UseCompatibleStateImageBehavior = false;
            this.lv1.View = System.Windows.Forms.View.Details;
            this.lv1.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.lv1_DrawColumnHeader);
            this.lv1.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.lv1_DrawItem);
            this.lv1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lv1_ColumnClick);
            this.lv1.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.lv1_DrawSubItem);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Var1";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Var2";
            this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Var3";
            this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Size = new System.Drawing.Size(121, 24);
            this.exportToolStripMenuItem.Text = "Export";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // exportToolStripMenuItem1
            // 
            this.exportToolStripMenuItem1.Name = "exportToolStripMenuItem1";
            this.exportToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
            this.exportToolStripMenuItem1.Text = "Export";
            // 
            // ccListView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lv1);
            this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.Name = "ccListView";
            this.Size = new System.Drawing.Size(309, 151);
            this.ResumeLayout(false);

        }

        #endregion

    }

    /// <summary>
    /// The picture is shown zoomed to fit behind any child controls.
    /// </summary>
    public class ccPicturePanel : ccItem
    {
        /// <summary>
        /// The loaded image is kept so it can be disposed when a new one replaces it.
        /// </summary>
        Image myOriginal;
        double myZoomFactor;

        /// <summary>
        /// The drag start point is stored here; myStartX set to -10 marks a press that was not the
        /// left button, which mouse-up then ignores.
        /// </summary>
        int myStartX;
        int myStartY;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pb;

        public ccPicturePanel()
        {
            InitializeComponent();
        }

        public ccPicturePanel(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem)
        {
            InitializeComponent();

            AddEnabled = true;
            DockEnabled = true;

            this.ControlAdded += new ControlEventHandler(ccPicturePanel_ControlAdded);
            this.Resize += new EventHandler(ccPicturePanel_Resize);

            pb.MouseDown += new MouseEventHandler(pb_MouseDown);
            pb.MouseUp += new MouseEventHandler(pb_MouseUp);
        }

        /// <summary>
        /// The new image is shown before the old one is disposed, so the picture box never holds a
        /// disposed image. If loading fails, the previous image stays.
        /// </summary>
        public override void LoadProperties()
        {
            base.LoadProperties();
            try
            {
                Image oldImage = myOriginal;
                myOriginal = Image.FromFile(UCProperties.GetAttribute("PictureFile"));
                pb.Image = myOriginal;
                pb.SizeMode = PictureBoxSizeMode.Zoom;
                if (oldImage != null) oldImage.Dispose();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Each added child is brought to the front so it sits above the picture.
        /// </summary>
        public override void AddCC(ccItem newItem)
        {
            base.AddCC(newItem);
            newItem.bringFrontMenu_Click(null, null);
        }

        /// <summary>
        /// The picture box is sent to the back whenever a control is added, so children stay
        /// visible.
        /// </summary>
        void ccPicturePanel_ControlAdded(object sender, ControlEventArgs e)
        {
            pb.SendToBack();
        }

        /// <summary>
        /// The picture box is resized to fill the panel, which also undoes any zoom. Each
        /// ccLabelVar child is placed at its stored Top and Left scaled by the current size over
        /// the stored size; a stored width of 400 with the panel at 800 moves Left 50 to 100. The
        /// check matches the exact type only.
        /// </summary>
        void ccPicturePanel_Resize(object sender, EventArgs e)
        {
            pb.Left = 0;
            pb.Top = 0;
            pb.Width = Width;
            pb.Height = Height;

            double fx = pb.Width / Convert.ToDouble(UCProperties.GetAttribute("Width"));
            double fy=pb.Height/Convert.ToDouble(UCProperties.GetAttribute("Height"));
            for (int i = 0; i < Controls.Count; i++)
            {
                if (Controls[i].GetType() != typeof(ccLabelVar)) continue;
                double top = Convert.ToDouble(((ccItem)Controls[i]).UCProperties.GetAttribute("Top"));
                double left = Convert.ToDouble(((ccItem)Controls[i]).UCProperties.GetAttribute("Left"));
                Controls[i].Top = (int)(top * fy);
                Controls[i].Left = (int)(left * fx);
            }
        }

        void pb_MouseDown(object sender, MouseEventArgs e)
        {
            myStartX = -10;
            if (e.Button == MouseButtons.Left)
            {
                myStartX = e.X;
                myStartY = e.Y;
            }
        }

        /// <summary>
        /// A drag up or left, or a click without movement, sets the box back to the panel's width
        /// and height.
        /// </summary>
        void pb_MouseUp(object sender, MouseEventArgs e)
        {
            if (myStartX == -10)
                return;

            int WidthSelected=e.X-myStartX;
            int HeightSelected=e.Y-myStartY;
            if( WidthSelected<=0 || HeightSelected<=0)
            {
                    pb.Width = Width;
                    pb.Height = Height;
            }
            else
            {
                // The smaller of the width and height ratios is used so the whole selection fits.
                // For example, a 400x300 box with a 100x50 selection gives ratios 4 and 6, so the
                // factor is 4 and the box becomes 1600x1200.
                double zF=(double)pb.Width / (double)WidthSelected;
                if( ((double)pb.Height/(double)HeightSelected) < zF )
                    zF =(double)pb.Height/(double)HeightSelected;

                pb.Width = (int)(pb.Width*zF);
                pb.Height = (int)(pb.Height * zF);
                // Shifting by the start point times the factor moves the selection's top-left
                // corner to where the box's corner was.
                pb.Left=pb.Left-(int)(myStartX*zF);
                pb.Top=pb.Top-(int)(myStartY*zF);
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pb = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pb)).BeginInit();
            this.SuspendLayout();
            // 
            // pb
            // 
            this.pb.BackColor = System.Drawing.Color.White;
            this.pb.Location = new System.Drawing.Point(0, 0);
            this.pb.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pb.Name = "pb";
            this.pb.Size = new System.Drawing.Size(353, 305);
            this.pb.TabIndex = 0;
            this.pb.TabStop = false;
            // 
            // ccPicturePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pb);
            this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.Name = "ccPicturePanel";
            this.Size = new System.Drawing.Size(353, 305);
            ((System.ComponentModel.ISupportInitialize)(this.pb)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        
    }
}
