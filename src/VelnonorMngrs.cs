using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ZedGraph;

namespace LorroZa
{
    /// <summary>
    /// The manager: the root item every other item reaches as FMng. It owns the command link,
    /// the variable data link, the variables, the configuration items and the factories, and it
    /// forwards the connection events to the main window.
    /// </summary>
    public class VelnonorMngrs : VelnonorItem
    {
        private frmMain myWinMain;
        private Thread myUIThread;
        private VelnonorComm myFComm;
        private VelnonorUdpConn myUdpConn;
        private NumberFormatInfo myFormat;

        private ManagerLibrary myManagerLibrary;
        private GraphLibrary myGraphLibrary;
        private ExternalLibrary myCustomLibrary;
        private Expedition myExpedition;

        private string myConfigFile;
        private VelnonorItem myConfigRoot;
        private VelnonorItem myConfig;
        private VelnonorItem myMenu;

        private VelnonorVarList myVelnonorVars;
        private VelnonorItem myLocalVars;
        private VelnonorItem myCalcMng;
        private VelnonorItem myStreamChannels;
        private List<VelnonorPPList> myTimePlotList;
        private XDate myTimePlotTime;
        private uint mySeconds;
        private System.Windows.Forms.Timer mySecondsTimer;

        public VelnonorMngrs(string strName, frmMain winMain)
            : base("VelnonorMngrs", strName, null)
        {
            // WinMain and FMng come first: every child copies FMng from its parent, and
            // StatusMsg may already be called while children are built.
            myWinMain = winMain;
            myUIThread = Thread.CurrentThread;
            FMng = this;

            myFormat = new NumberFormatInfo();
            myFormat.NumberDecimalSeparator = ".";
            myFormat.NumberGroupSeparator = ",";

            myManagerLibrary = new ManagerLibrary();
            myGraphLibrary = new GraphLibrary();

            myFComm = new VelnonorComm("VelnonorComm", this);

            // The configuration lives in one file beside the program; a missing file is created
            // as an empty Root and the items below are added to it.
            myConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LorroZa.xml");
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(myConfigFile);
            }
            catch (Exception e)
            {
                StatusMsg(ItemName, e.Message);
                doc = new XmlDocument();
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8", "yes"));
                doc.AppendChild(doc.CreateElement("Root"));
            }
            myConfigRoot = new VelnonorItem(doc.DocumentElement, this);

            myVelnonorVars = new VelnonorVarList("VelnonorVars", this);
            myLocalVars = new VelnonorItem("VelnonorItem", "LocalVars", this);
            myCalcMng = new VelnonorItem("SpCalcMng", "CalcMng", this);
            myStreamChannels = new VelnonorItem("VelnonorItem", "StreamChannels", this);
            // Local variables live only in this program; the configuration gives their names
            // and first values.
            VelnonorItem fiLocals = ConfigItem("LocalVars");
            for (int i = 0; i < fiLocals.Count; i++)
            {
                VelnonorVar fv = new VelnonorVar("VelnonorVar", fiLocals[i].ItemName, myLocalVars);
                fv.IsLocal = true;
                fv.SetValue(fiLocals[i].GetAttribute("Value"));
                myLocalVars.AddChild(fv);
            }
            myTimePlotList = new List<VelnonorPPList>();
            myTimePlotTime = new XDate(DateTime.Now);

            mySecondsTimer = new System.Windows.Forms.Timer();
            mySecondsTimer.Interval = 1000;
            mySecondsTimer.Tick += new EventHandler(OnSecondsTimer);
            mySecondsTimer.Enabled = true;
        }

        private void OnSecondsTimer(object sender, EventArgs e)
        {
            mySeconds++;
        }

        /// <summary>
        /// A configuration item, added to the file when it is not there yet.
        /// </summary>
        private VelnonorItem ConfigItem(string strName)
        {
            VelnonorItem fi = myConfigRoot[strName];
            if (fi == null)
            {
                fi = new VelnonorItem("", strName, myConfigRoot);
                myConfigRoot.AddChild(fi);
                fi.SaveXml(true);
            }
            return fi;
        }

        public void SaveConfig()
        {
            try
            {
                myConfigRoot.XmlNode.OwnerDocument.Save(myConfigFile);
            }
            catch (Exception e)
            {
                StatusMsg(ItemName, e.Message);
            }
        }

        public void StatusMsg(string strSource, string strMsg)
        {
            myWinMain.StatusMsg(strSource + ": " + strMsg);
        }

        #region Connection events
        public void OnConnecting()
        {
            myWinMain.OnConnecting();
        }

        public void OnConnect()
        {
            if (myUdpConn == null) myUdpConn = new VelnonorUdpConn(this);
            myUdpConn.Start(myConfig);

            // The menus are dropped on disconnect, so they are built again on every connect
            // that follows one.
            if (myWinMain.MainMenu == null) myWinMain.LoadConfig(ConfigItem("Menu").XmlNode);
            myWinMain.OnConnect();

            // The Expedition exchange, when the configuration names its settings file and library
            // (beside the program unless a full path is given). It is made on the first connect,
            // when the status line is there to tell of a library that does not load.
            VelnonorItem fiExped = myConfigRoot["Expedition"];
            if (myExpedition == null && fiExped != null)
                myExpedition = new Expedition(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fiExped.GetAttribute("_File")),
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fiExped.GetAttribute("_Dll")), this);
            if (myExpedition != null) myWinMain.AddExpeditionMenu();

            myFComm.SendCommand(ItemName, "Vars", "VELNONOR.4.ls");
            myFComm.SendCommand(ItemName, "CalcMng", "VELNONOR.0.ls.type SpCalcMng");
            myFComm.SendCommand(ItemName, "StreamMng", "VELNONOR.0.ls.type SpStreamDevMng");
        }

        public void OnReconnect()
        {
            if (myUdpConn != null) myUdpConn.Start(myConfig);
            myWinMain.OnReconnect();
        }

        public void OnLostConnection()
        {
            myWinMain.OnLostConnection();
        }

        public void OnWaiting(bool bWait)
        {
            myWinMain.OnWaiting(bWait);
        }

        /// <summary>
        /// Called by Disconnect, Exit and the closing main window, so it may run twice.
        /// </summary>
        public void OnDisconnect()
        {
            // The exchangers stop (ExpedRead takes its stream off the server) until the next
            // variable list starts them again.
            if (myExpedition != null) myExpedition.Enabled = false;
            myFComm.UserDisconnect();
            if (myUdpConn != null) myUdpConn.Stop();
            if (myCustomLibrary != null) myCustomLibrary.OnDisconnect();
            // The command link adds the manager as a child on every connect.
            while (myFComm.IndexOf(this) > -1) myFComm.DelChild(this);
            myWinMain.OnDisconnect();
        }
        #endregion

        public override void DecodeResponse(string strId, string strResponse)
        {
            if (strId.StartsWith("Menu."))
                myWinMain.LoadDynamicMenu(strResponse, strId.Substring(5));
            else if (strId == "Vars")
                LoadVariables(strResponse);
            else if (strId == "CalcMng")
                AskObjects(strResponse, "CalcMng.xml");
            else if (strId == "CalcMng.xml")
                myCalcMng = new VelnonorItem(strResponse, (VelnonorItem)this);
            else if (strId == "StreamMng")
            {
                myStreamChannels.ClearChilds();
                AskObjects(strResponse, "StreamDevs");
            }
            else if (strId == "StreamDevs")
                LoadStreamDevs(strResponse);
        }

        /// <summary>
        /// Asks for the XML of each object an "ls.type" reply lists (lines "index\tname\ttype"):
        /// the calculation manager, whose XML holds the calculation objects and their variables and
        /// becomes CalcMng, and the stream device managers.
        /// </summary>
        private void AskObjects(string strLs, string strTag)
        {
            string[] ss = strLs.Split('\n');
            for (int i = 0; i < ss.Length; i++)
            {
                string[] tmp = ss[i].Split('\t');
                if (tmp.Length > 2 && ss[i].Length > 0 && Char.IsNumber(ss[i][0]))
                    myFComm.SendCommand(ItemName, strTag, "VELNONOR.0." + tmp[1] + ".ls");
            }
        }

        /// <summary>
        /// StreamChannels holds the server's stream devices, each with its channels, from the XML
        /// of their managers.
        /// </summary>
        private void LoadStreamDevs(string strXml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strXml);
            VelnonorItem fi = NewItem(doc.DocumentElement, myStreamChannels);
            for (int i = 0; i < fi.Count; i++)
                myStreamChannels.AddChild(fi[i]);
        }

        /// <summary>
        /// Fills VelnonorVars from the "VELNONOR.4.ls" reply, lines "index\tname\ttype" in the
        /// server's order, then lets everyone that keeps variables look them up again.
        /// </summary>
        private void LoadVariables(string strLs)
        {
            myVelnonorVars.Clear();
            string[] ss = strLs.Split('\n');
            for (int i = 0; i < ss.Length; i++)
            {
                string[] tmp = ss[i].Split('\t');
                if (tmp.Length > 2 && ss[i].Length > 0 && Char.IsNumber(ss[i][0]))
                {
                    VelnonorVar fv = new VelnonorVar(tmp[2], tmp[1], myVelnonorVars);
                    fv.Id = tmp[0];
                    myVelnonorVars.AddChild(fv);
                }
            }
            myWinMain.ReloadIndexes();
            if (myExpedition != null) myExpedition.ReloadIndexes();
            if (myCustomLibrary != null) myCustomLibrary.ReloadIndexes();
            for (int j = 0; j < myTimePlotList.Count; j++)
                myTimePlotList[j].ListVar = GetVariable(myTimePlotList[j].ListName, myTimePlotList[j].ListLocal);
            // Open dashboards look their variables up again.
            for (int j = 0; j < Count; j++)
            {
                VelnonorForm ff = this[j] as VelnonorForm;
                if (ff != null && ff.UC is ccItem) ((ccItem)ff.UC).RefreshWindow();
            }
            // Windows that had a tab come back in their stored order, once the variables are known.
            VelnonorItem fiTabs = TabWindows;
            for (int i = 0; i < fiTabs.Count; i++)
                OpenTabWindow(fiTabs[i]);
        }

        public VelnonorVar GetVariable(string strName, bool bLocal)
        {
            return (VelnonorVar)(bLocal ? myLocalVars[strName] : myVelnonorVars[strName]);
        }

        /// <summary>
        /// The history list of a variable, shared by every plot that shows it.
        /// </summary>
        public VelnonorPPList GetMainList(string strName, bool bLocal)
        {
            for (int j = 0; j < myTimePlotList.Count; j++)
                if (myTimePlotList[j].ListName == strName && myTimePlotList[j].ListLocal == bLocal)
                    return myTimePlotList[j];
            VelnonorPPList list = new VelnonorPPList(strName);
            list.ListVar = GetVariable(strName, bLocal);
            list.ListLocal = bLocal;
            myTimePlotList.Add(list);
            return list;
        }

        #region Items and windows
        public VelnonorItem NewItem(XmlNode newNode, VelnonorItem newParent)
        {
            VelnonorItem fi = myManagerLibrary.NewItem(newNode, newParent);
            if (fi == null && myCustomLibrary != null) fi = myCustomLibrary.NewItem(newNode, newParent);
            if (fi == null) fi = new VelnonorItem(newNode, newParent);
            return fi;
        }

        public ucItem NewUC(string strType, VelnonorUC newParent, VelnonorItem baseItem)
        {
            ucItem uc = myManagerLibrary.NewUC(strType, newParent, baseItem);
            if (uc == null) uc = myGraphLibrary.NewUC(strType, newParent, baseItem);
            if (uc == null && myCustomLibrary != null) uc = myCustomLibrary.NewUC(strType, newParent, baseItem);
            return uc;
        }

        public grItem NewGR(string strType, ccGraph newParent, VelnonorItem baseItem)
        {
            grItem gr = myGraphLibrary.NewGR(strType, newParent, baseItem);
            if (gr == null && myCustomLibrary != null) gr = myCustomLibrary.NewGR(strType, newParent, baseItem);
            return gr;
        }

        public ucAttributes NewAttr(string strType, VelnonorUC newParent)
        {
            ucAttributes attr = myManagerLibrary.NewAttr(strType, newParent);
            if (attr == null && myCustomLibrary != null) attr = myCustomLibrary.NewAttr(strType, newParent);
            return attr;
        }

        /// <summary>
        /// Unregisters an item that is being deleted. Items collected by the finalizer are in no
        /// list any more, so calls from other threads have nothing to do.
        /// </summary>
        public void DelItem(VelnonorItem item)
        {
            if (item == this || Thread.CurrentThread != myUIThread) return;
            DelChild(item);
            myFComm.DelChild(item);
            myWinMain.OnDelete(item);
        }

        /// <summary>
        /// Lets replies tagged with the item's name reach its DecodeResponse.
        /// </summary>
        public void AddToComm(VelnonorItem item)
        {
            if (myFComm.IndexOf(item) < 0) myFComm.AddChild(item);
        }

        public DialogResult NewWindow(VelnonorItem baseItem, bool isDialog, string strText)
        {
            return myWinMain.NewWindow(baseItem, isDialog, strText);
        }

        public DialogResult NewWindow(string strType, string strName, bool isDialog, string strText)
        {
            return myWinMain.NewWindow(strType, strName, isDialog, strText);
        }

        public DialogResult NewWindow(string strType, string strName, bool isDialog)
        {
            return myWinMain.NewWindow(strType, strName, isDialog, strName);
        }

        /// <summary>
        /// Opens again the window of a TabWindows entry, or brings it to the front.
        /// </summary>
        public void OpenTabWindow(VelnonorItem tabEntry)
        {
            if (tabEntry == null) return;
            string strTitle = tabEntry.GetAttribute("Title");
            if (tabEntry.GetAttribute("baseType") == "1")
                myWinMain.NewWindow(tabEntry.ItemType, tabEntry.ItemName, false, strTitle);
            else
            {
                VelnonorItem fi = DynLocals.FindSubChild(tabEntry.ItemName);
                if (fi != null) myWinMain.NewWindow(fi, false, strTitle);
            }
        }
        #endregion

        #region Dialogs of the dashboards
        /// <summary>
        /// The keypad's value, or strValue when it is cancelled.
        /// </summary>
        public string GetKeypadValue(string strTitle, string strValue, TextBoxNum.TextNumType type)
        {
            VelnonorForm frm = new VelnonorForm("ucKeypad", "Keypad", this);
            ((ucKeypad)frm.UC).InitKeypad(strValue, type);
            frm.Form.Text = strTitle;
            if (frm.Form.ShowDialog() == DialogResult.OK) strValue = ((ucKeypad)frm.UC).Value;
            frm.Form.Dispose();
            return strValue;
        }

        /// <summary>
        /// Edits the variable settings of a widget's UCProperties.
        /// </summary>
        public DialogResult EditValue(ccItem item)
        {
            VelnonorForm frm = new VelnonorForm("ucEditValue", "EditValue", this);
            frm.UC.InitUC(item);
            frm.Form.Text = "Editing " + item.UCName;
            DialogResult dr = frm.Form.ShowDialog();
            frm.Form.Dispose();
            return dr;
        }

        /// <summary>
        /// Lets the user choose items of list (shown in the columns cols); on OK the log's
        /// comments name the chosen ones.
        /// </summary>
        public DialogResult ChooseLog(VelnonorItem list, VelnonorLog log, string[] cols, int[] widths)
        {
            VelnonorForm frm = new VelnonorForm("ucChooseLog", "ChooseLog", this);
            ((ucChooseLog)frm.UC).InitChooseLog(list, log, cols, widths);
            frm.Form.Text = "Choose " + log.ItemName;
            DialogResult dr = frm.Form.ShowDialog();
            frm.Form.Dispose();
            return dr;
        }
        #endregion

        #region Properties
        public frmMain WinMain { get { return myWinMain; } }
        public VelnonorComm FComm { get { return myFComm; } }
        public VelnonorUdpConn UdpConn { get { return myUdpConn; } }
        public IFormatProvider Format { get { return myFormat; } }
        public VelnonorVarList VelnonorVars { get { return myVelnonorVars; } }
        public VelnonorItem LocalVars { get { return myLocalVars; } }
        public List<VelnonorPPList> TimePlotList { get { return myTimePlotList; } }
        public XDate TimePlotTime
        {
            get { return myTimePlotTime; }
            set { myTimePlotTime = value; }
        }
        public uint Seconds { get { return mySeconds; } }

        public VelnonorItem Profiles { get { return ConfigItem("Profiles"); } }
        public VelnonorItem Config
        {
            get { return myConfig; }
            set { myConfig = value; }
        }
        public VelnonorItem StatusInfo { get { return ConfigItem("StatusInfo"); } }
        public VelnonorItem TabWindows { get { return ConfigItem("TabWindows"); } }
        public VelnonorItem DynLocals { get { return ConfigItem("DynLocals"); } }
        public VelnonorItem Templates { get { return ConfigItem("Templates"); } }
        public VelnonorItem CalcPos { get { return ConfigItem("CalcPos"); } }
        public VelnonorItem TCatInputs { get { return ConfigItem("TCatInputs"); } }
        public VelnonorItem CalcMng { get { return myCalcMng; } }
        public VelnonorItem StreamChannels { get { return myStreamChannels; } }
        public VelnonorItem Diagnosis { get { return myConfigRoot["Diagnosis"]; } }
        public VelnonorItem Menu
        {
            get { return myMenu; }
            set { myMenu = value; }
        }
        public Expedition Expedition { get { return myExpedition; } }
        public ExternalLibrary CustomLibrary { get { return myCustomLibrary; } }
        public string HelpPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }
        #endregion
    }
}
