/*
 * Runs the client's main MDI window: the connection-state methods switch the title, Velnonor icon,
 * menus and status labels between disconnected, connecting, connected and lost states. Open child
 * windows live in myForms, keyed by item name, so each NewWindow overload reuses a window before
 * building one, and modeless ones also get a tab whose state is saved in myFMng.TabWindows. The
 * configured menu tree built by LoadConfig is filled from the server by SendMenuTypes and
 * LoadDynamicMenu, or from local definitions by LoadLocalDynamicMenu, and DeleteMenus removes it
 * on disconnect. A 100 ms timer, started by InitStatusInfo, polls the variables that ReloadIndexes
 * resolves from the names InitStatusInfo picks, and drives the labels, the tab selection and the
 * time plots.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using ZedGraph;

namespace LorroZa
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Central manager handed to every item built here; its FComm supplies the remote address
        /// and ports and carries every command this form sends.
        /// </summary>
        private VelnonorMngrs myFMng;
        /// <summary>
        /// Open child windows keyed by item name. The NewWindow overloads look a name up here
        /// first, so a second request for the same name brings the existing window forward instead
        /// of opening another.
        /// </summary>
        private VelnonorItem myForms;
        /// <summary>
        /// Null until LoadConfig sees a Menu node and again after DeleteMenus; the menu edit
        /// methods dereference it without a check.
        /// </summary>
        private VelnonorMenuItem myMenu;
        private VelnonorItem myImportItems;
        /// <summary>
        /// Created once in the constructor and kept across connections, so their history survives a
        /// disconnect.
        /// </summary>
        private VelnonorUC myTCPLog;
        private VelnonorUC myUDPLog;
        private VelnonorUC myMsgLog;

        /// <summary>
        /// Ticks ten times per second; InitStatusInfo enables it and OnDisconnect disables it.
        /// </summary>
        private Timer myStatusTimer;

        /// <summary>
        /// Parent for new modeless windows and target of the tile commands; starts as this form and
        /// the Mdi property can redirect it.
        /// </summary>
        private Form myMdiContainer;

        /// <summary>
        /// Set by ReloadIndexes and null until then; OnStatusTimer skips each part whose variable
        /// is null.
        /// </summary>
        private VelnonorVar myCPUVar;
        private VelnonorVar myTimeVar;
        private VelnonorVar myDateVar;
        private VelnonorVar myDiskVar;
        private VelnonorVar myTabVar;
        private VelnonorVar myDMagVar;

        /// <summary>
        /// Variable names that ReloadIndexes looks up, with defaults set and overridable in
        /// InitStatusInfo.
        /// </summary>
        private string myCPUName;
        private string myTimeName;
        private string myDiskName;
        private string myTabName;
        private string myDMagName;

        /// <summary>
        /// Last tab index applied from or sent to the tab variable; the timer changes the selection
        /// only when the variable differs from it, so it does not reselect the same tab every tick.
        /// </summary>
        private int myTabIndx;
        private int myOldPlotOff;

        private uint MAX_COUNTDISKFULL = 1200; // there is a timer for 1/10 seconds so this means 2 minutes 
        /// <summary>
        /// Ticks counted while the disk is above 90 percent; a warning shows once it passes
        /// MAX_COUNTDISKFULL and then restarts at zero.
        /// </summary>
        private uint myCountDiskFull;
        /// <summary>
        /// Cleared when the user answers No; the counter then stops and no further warning appears
        /// until OnConnect or OnReconnect set it again.
        /// </summary>
        private bool myShowDiskFull;
        
        /// <summary>
        /// Copy of the last time text shown on TimeLabel, refreshed each tick that has both time
        /// and date variables.
        /// </summary>
        public string strVelnonorTime = "";

        public frmMain()
        {
            InitializeComponent();

            // The manager is built with this form before any item that takes the manager as an
            // argument.
            myFMng = new VelnonorMngrs("VELNONOR", this);

            myForms = new VelnonorItem("VelnonorItem", "VelnonorForms", myFMng);

            myMdiContainer = this;

            // The three logs exist before any connection, so StatusMsg, StatusTCP and StatusUDP
            // can append from the start.
            myTCPLog = new VelnonorUC("ucMsgLog", "TCPLog", myFMng);
            myUDPLog = new VelnonorUC("ucMsgLog", "UDPLog", myFMng);
            myMsgLog = new VelnonorUC("ucMsgLog", "MsgLog", myFMng);

            // Created but not enabled here; ticks begin only after InitStatusInfo.
            myStatusTimer = new Timer();
            myStatusTimer.Interval = 100; //msec
            myStatusTimer.Tick += new EventHandler(OnStatusTimer);

            // Disable Labels
            DiagLabel.Enabled = false;
            DiskLabel.Enabled = false;
            CPULabel.Enabled = false;
            TimeLabel.Enabled = false;

            // The starting state matches the state OnDisconnect leaves behind.
            this.Text = "LorroZa - Disconnected";
            connectMenuItem.Enabled = true;
            disconnectMenuItem.Enabled = false;
            velnonorToolStripMenuItem.Image = LorroZa.Properties.Resources.Circle16;
        }

        /// <summary>
        /// While a connection is being attempted only Disconnect is offered and the icon turns
        /// yellow.
        /// </summary>
        public virtual void OnConnecting()
        {
            velnonorToolStripMenuItem.Image = LorroZa.Properties.Resources.CircleYellow16;
            this.Text = "LorroZa - Connecting to " + myFMng.FComm.RemoteIP;
            
            // Enable buttons
            connectMenuItem.Text = "&Connect";
            connectMenuItem.Enabled = false;
            disconnectMenuItem.Enabled = true;
        }

        public virtual void OnConnect()
        {
            // Starts the status timer; the variable references stay as ReloadIndexes last set
            // them.
            InitStatusInfo();
            
            // Enable the top menus
            for (int i = 1; i < VelnonorMenu.Items.Count - 1; i++)
            {
                // Enables every top item except the first and last: with Velnonor, M1, M2, Window,
                // Help (Count 5), i runs 1 to 3 and enables M1, M2 and Window.
                VelnonorMenu.Items[i].Enabled = true;
            }

            // Each open window's control is enabled and reloaded for the new connection.
            for (int i = 0; i < myForms.Count; i++)
            {
                ((VelnonorForm)myForms[i]).UC.Enabled = true;
                ((VelnonorForm)myForms[i]).UC.OnLoad();
            }

            // Enable the labels
            DiagLabel.Enabled = true;
            DiskLabel.Enabled = true;
            CPULabel.Enabled = true;
            TimeLabel.Enabled = true;

            // Start the full disk reminder from zero
            myCountDiskFull = MAX_COUNTDISKFULL;
            myShowDiskFull = true;

            // Load the Types Menus from the server
            SendMenuTypes(myMenu);

            // Connection status
            this.Text = "LorroZa - Connected to " + myFMng.FComm.RemoteIP;
            // The TCP label shows remote address and send port, the UDP label the manager's UDP
            // port text.
            TCPLabel.Text = myFMng.FComm.RemoteIP + ":" + myFMng.FComm.SendPort;
            UDPLabel.Text = myFMng.UdpConn.Port;

            // Enable buttons
            connectMenuItem.Text = "&Connect";
            connectMenuItem.Enabled = false;
            disconnectMenuItem.Enabled = true;
            velnonorToolStripMenuItem.Image = LorroZa.Properties.Resources.CircleGreen16;
        }

        /// <summary>
        /// Same steps as OnConnect but without InitStatusInfo and SendMenuTypes, so the menus and
        /// status names from the earlier connection are kept.
        /// </summary>
        public void OnReconnect()
        {
            // Enable the top menus
            for (int i = 1; i < VelnonorMenu.Items.Count - 1; i++)
            {
                VelnonorMenu.Items[i].Enabled = true;
            }

            for (int i = 0; i < myForms.Count; i++)
            {
                ((VelnonorForm)myForms[i]).UC.Enabled = true;
                ((VelnonorForm)myForms[i]).UC.OnLoad();
            }

            // Enable the labels
            DiagLabel.Enabled = true;
            DiskLabel.Enabled = true;
            CPULabel.Enabled = true;
            TimeLabel.Enabled = true;

            // Start the full disk reminder from zero
            myCountDiskFull = MAX_COUNTDISKFULL;
            myShowDiskFull = true;

            // Connection status
            this.Text = "LorroZa - Connected to " + myFMng.FComm.RemoteIP;
            TCPLabel.Text = myFMng.FComm.RemoteIP + ":" + myFMng.FComm.SendPort;
            UDPLabel.Text = myFMng.UdpConn.Port;

            // Enable buttons
            connectMenuItem.Text = "&Connect";
            connectMenuItem.Enabled = false;
            disconnectMenuItem.Enabled = true;
            velnonorToolStripMenuItem.Image = LorroZa.Properties.Resources.CircleGreen16;
        }

        /// <summary>
        /// True shows the yellow waiting icon, false returns to the green connected one.
        /// </summary>
        public void OnWaiting(bool bWait)
        {
            if (bWait)
            {
                velnonorToolStripMenuItem.Image = LorroZa.Properties.Resources.CircleYellow16;
            }
            else
            {
                velnonorToolStripMenuItem.Image = LorroZa.Properties.Resources.CircleGreen16;
            }
        }

        public virtual void OnDisconnect()
        {
            // The timer stops before windows and menus are torn down, so no tick runs against
            // half-removed state.
            myStatusTimer.Enabled = false;

            // The loop always takes index 0 and relies on Form.Close removing that form from
            // myForms; otherwise it would never end.
            while (myForms.Count > 0) 
            {           
                // RemoveTab only drops the visible tab and keeps the saved TabWindows entry,
                // unlike DeleteTabWindows.
                RemoveTab(((VelnonorForm)myForms[0]).ItemName);
                ((VelnonorForm)myForms[0]).TabDelete = false;               // otherwise OnTabDelete will try to delete the Form too
                ((VelnonorForm)myForms[0]).Form.Close();
            }

            // Clears the configured top menus and the tree behind them; LoadConfig must run again
            // before the menu methods can be used.
            DeleteMenus();
            myImportItems = null;

            this.Text = "LorroZa - Disconnected";
            DiskLabel.Text = "--%";
            CPULabel.Text = "--%";
            TimeLabel.Text = "--:--:--";

            // Disable Labels
            DiagLabel.Enabled = false; 
            DiskLabel.Enabled = false; 
            CPULabel.Enabled = false; 
            TimeLabel.Enabled = false; 

            connectMenuItem.Text = "&Connect";
            connectMenuItem.Enabled = true;
            disconnectMenuItem.Enabled = false;
            velnonorToolStripMenuItem.Image = LorroZa.Properties.Resources.Circle16;
        }

        public void OnLostConnection()
        {
            // Same range as in OnConnect, but the Velnonor menu is left enabled so Connect or
            // Reconnect stays reachable.
            for (int i = 1; i < VelnonorMenu.Items.Count - 1; i++)
            {
                if( VelnonorMenu.Items[i].Text != "&Velnonor" )
                    VelnonorMenu.Items[i].Enabled = false;
            }

            // With AutoConnect on, the title only says reconnecting and the Connect item stays
            // disabled; without it the item is relabelled Reconnect, which connectMenuItem_Click
            // checks.
            if ( !myFMng.FComm.AutoConnect )
            {
                this.Text = "LorroZa - Lost Connection to " + myFMng.FComm.RemoteIP;
                connectMenuItem.Text = "&Reconnect";
                connectMenuItem.Enabled = true;
            }
            else
            {
                this.Text = "LorroZa - Reconnecting to " + myFMng.FComm.RemoteIP;
            }

            velnonorToolStripMenuItem.Image = LorroZa.Properties.Resources.CircleRed16;
        }

        /// <summary>
        /// Drops a closed window from myForms, which the disconnect loop and the NewWindow lookups
        /// rely on.
        /// </summary>
        public void OnDelete(VelnonorItem fi)
        {
            myForms.DelChild(fi);
        }
    
        private void frmMain_Load(object sender, EventArgs e)
        {
            // Check for autoconnect
            string strAuto = myFMng.Profiles.GetAttribute("AutoConnect");
            // Auto-connect happens only when the profiles attribute is exactly "1".
            if (strAuto == "1")
            {
                string strIP = "127.0.0.1";
                string strVelnonorPort = "50017";
                string strLocalPort = "55056";
                string strPass = "Velnonor";

                // If LastProfile names no stored profile nothing connects; values missing from the
                // TCP or UDP sections keep the defaults above.
                VelnonorItem fi = myFMng.Profiles[myFMng.Profiles.GetAttribute("LastProfile")];
                if (fi != null)
                {
                    if (fi["TCP"] != null)
                    {
                        strIP = fi["TCP"].GetAttribute("_IP");
                        strVelnonorPort = fi["TCP"].GetAttribute("_Port");
                        strPass = fi["TCP"].GetAttribute("_Pass");
                    }

                    if (fi["UDP"] != null)
                    {
                        strLocalPort = fi["UDP"].GetAttribute("_Port");
                        // The local port is the profile's UDP port plus one, so "55055" becomes
                        // "55056"; text that is not a number from 0 to 65535 makes
                        // Convert.ToUInt16 throw.
                        strLocalPort = (Convert.ToUInt16(strLocalPort) + 1).ToString();
                    }

                    myFMng.Config = fi;
                    // Any attribute value other than "0", including an empty one, sets OldTCP.
                    myFMng.FComm.OldTCP = "0" != fi.GetAttribute("OldTCP");
                    myFMng.FComm.UserConnect(strIP, strVelnonorPort, strLocalPort, strPass);
                }

            }
        }

        /// <summary>
        /// Closing the window disconnects through the manager, the same as the Disconnect item.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            myFMng.OnDisconnect();
        }

        private void connectMenuItem_Click(object sender, EventArgs e)
        {
            // The text is "&Reconnect" only after OnLostConnection; otherwise a modal Connect
            // dialog opens.
            if (connectMenuItem.Text == "&Connect")
            {
                VelnonorForm ff = new VelnonorForm("ucConnect", "Connect", myFMng);                
                ff.Form.Text = "Connect";
                ff.Form.ShowDialog();
            }
            else
            {
                myFMng.FComm.UserReconnect();
            }
        }

        private void disconnectMenuItem_Click(object sender, EventArgs e)
        {
            myFMng.OnDisconnect();
        }

        private void tileHorizontalMenuItem_Click(object sender, EventArgs e)
        {
            // Tiles the children of myMdiContainer, which may differ from this form if Mdi was
            // changed.
            myMdiContainer.LayoutMdi(MdiLayout.TileHorizontal);
        }

        private void tileVerticalMenuItem_Click(object sender, EventArgs e)
        {
            myMdiContainer.LayoutMdi(MdiLayout.TileVertical);
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            // Disconnects through the manager before the application exits.
            myFMng.OnDisconnect();
            Application.Exit();
        }

        /// <summary>
        /// The log windows open modeless through the VelnonorUC overload, which adds no tab; a
        /// second double click brings the open window forward.
        /// </summary>
        private void MsgLabel_Click(object sender, EventArgs e)
        {
            NewWindow(myMsgLog, false, "Message History");
        }

        private void TCPLabel_Click(object sender, EventArgs e)
        {
            NewWindow(myTCPLog, false, "TCP History");
        }

        private void UDPLabel_Click(object sender, EventArgs e)
        {
            NewWindow(myUDPLog, false, "UDP History");
        }

        private void StatusInfo_Click(object sender, EventArgs e)
        {
            // Does nothing until the manager holds status info; otherwise opens the status window
            // as a modal dialog.
            if (myFMng.StatusInfo != null)
            {
                VelnonorUC uc = new VelnonorUC("ucStatusInfo", "StatusInfo", myFMng);
                ((ucStatusInfo)uc.UC).InitItem(myFMng.StatusInfo);
                NewWindow(uc, true, "Status Info");
            }
        }

        private void DiagLabel_Click(object sender, EventArgs e)
        {
            if( myFMng.Diagnosis != null )
            {  
                // Like StatusInfo_Click, opens a modal window only when diagnosis data exists.
                VelnonorUC uc = new VelnonorUC("ucDiagnosis", myFMng, myFMng.Diagnosis);
                NewWindow(uc, true, "Disagnosis");
            }
        }

        private void mathDesignerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The help file path is built from HelpPath; any failure to start it shows a
                // message box.
                Process.Start(myFMng.HelpPath + @"\MathDesigner.chm");
            }
            catch
            {
                MessageBox.Show("Help file not found");
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmAbout frm = new frmAbout(myFMng);
            frm.ShowDialog();
        }

        private void tabWindows_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when there are no tabs, so nothing is sent.
            if (tabWindows.SelectedIndex < 0) return;
            // The index is written to the server's tab variable; the timer later reads that
            // variable back and selects the tab.
            if (myTabVar != null)
                myFMng.FComm.SendCommand(myFMng.ItemName, "set", "VELNONOR.4." + myTabName + ".set " + tabWindows.SelectedIndex.ToString());             
        }

        private void ExpedWriteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if( myFMng.Expedition != null )
                myFMng.Expedition.EditExpedWrite();
        }

        private void ExpedReadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if( myFMng.Expedition != null )
                myFMng.Expedition.EditExpedRead();
        }

        /// <summary>
        /// Runs both for user clicks and when the timer or TabWindowsIndex sets SelectedIndex, so a
        /// server-driven change also opens that tab's window; the Tag comes from AddTabWindows.
        /// </summary>
        private void tabWindows_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabWindows.SelectedIndex < 0) return;

            myFMng.OpenTabWindow( (VelnonorItem)(tabWindows.SelectedTab.Tag) );
        }

        private void OnStatusTimer(object sender, EventArgs e)
        {
            // These casts require the three log controls to be ucMsgLog instances.
            ucMsgLog ucMsg = (ucMsgLog)myMsgLog.UC;
            ucMsgLog ucTCP = (ucMsgLog)myTCPLog.UC;
            ucMsgLog ucUDP = (ucMsgLog)myUDPLog.UC;
            
            // The "00" format pads and rounds, so a value of 7 shows as "07%".
            if (myCPUVar != null)
                CPULabel.Text = String.Format("{0:00}%", myCPUVar.Value);

            // Above 90 percent the label flashes and a reminder is counted.
            if (myDiskVar != null)
            {
                // Check if the disk is getting full
                if (myDiskVar.ToDouble() > 90)
                {
                    // Invert colors of the label to flick color
                    Color color = DiskLabel.BackColor;
                    // Swapping the colours every tick makes the label flash at the timer rate
                    // while the disk stays above the threshold.
                    DiskLabel.BackColor = DiskLabel.ForeColor;
                    DiskLabel.ForeColor = color;

                   // The counter starts at MAX (1200), so the first tick above 90 percent only
                   // raises it to 1201 and the warning shows on the next tick; it then restarts at
                   // 0 and repeats after another 1201 ticks.
                   if (myCountDiskFull > MAX_COUNTDISKFULL)
                   {
                        myCountDiskFull = 0;
                        // The minutes figure is 1200 * 100 / 60000 = 2 with integer division;
                        // changing the interval or MAX changes the text.
                        if(MessageBox.Show("VelnoNor's disk is almost full! Please, delete old files to free up some space.\r\n\r\n" +
                           "Click YES if you want to be reminded in " + ((MAX_COUNTDISKFULL*myStatusTimer.Interval)/60000).ToString() + " minutes",
                           "LOW DISK SPACE!", MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            myShowDiskFull = false;
                        }
                    }

                    // Counting continues only while reminders are wanted.
                    if( myShowDiskFull )
                        myCountDiskFull++;
                }
                // The percentage is updated whether or not the disk is above the threshold.
                DiskLabel.Text = String.Format("{0:00}%", myDiskVar.Value);
            }

            if (myTabVar != null)
            {
                int i = myTabVar.ToInt();
                // Selects the tab only when the server value changed since the last one applied.
                if (myTabIndx != i)
                {
                    myTabIndx = i;
                    try
                    {
                        // An index outside the tab range makes the setter throw; the catch ignores
                        // it and keeps the current tab.
                        tabWindows.SelectedIndex = myTabIndx;
                    }
                    catch
                    {
                    }
                }
            }

            // Each log label is bold while its log control reports Showing and regular otherwise.
            if (ucMsg.Showing)
            {
                MsgLabel.Font = new Font(MsgLabel.Font, FontStyle.Bold);
            }
            else
            {
                MsgLabel.Font = new Font(MsgLabel.Font, FontStyle.Regular);
            }

            if (ucTCP.Showing)
            {
                TCPLabel.Font = new Font(TCPLabel.Font, FontStyle.Bold);
            }
            else
            {
                TCPLabel.Font = new Font(TCPLabel.Font, FontStyle.Regular);
            }

            if (ucUDP.Showing)
            {
                UDPLabel.Font = new Font(UDPLabel.Font, FontStyle.Bold);
            }
            else
            {
                UDPLabel.Font = new Font(UDPLabel.Font, FontStyle.Regular);
            }

            // While a log reports Saving, its label alternates between grey and its base colour
            // each tick; when saving ends it returns to the base colour.
            if (ucMsg.Saving && MsgLabel.ForeColor == System.Drawing.Color.Black)
                MsgLabel.ForeColor = System.Drawing.Color.Gray;
            else
                MsgLabel.ForeColor = System.Drawing.Color.Black;

            if (ucTCP.Saving && TCPLabel.ForeColor == System.Drawing.Color.Green)
                TCPLabel.ForeColor = System.Drawing.Color.Gray;
            else
                TCPLabel.ForeColor = System.Drawing.Color.Green;

            if (ucUDP.Saving && UDPLabel.ForeColor == System.Drawing.Color.Navy)
                UDPLabel.ForeColor = System.Drawing.Color.Gray;
            else
                UDPLabel.ForeColor = System.Drawing.Color.Navy;

            if (myTimeVar != null && myDateVar != null)
            {
                int yy,mm,dd, h, m;
                // The date is read as MMDDYY digits: 123124 gives mm 12, dd 31, yy 24, which the
                // plots turn into year 2024.
                int date = myDateVar.ToInt();
                double time = myTimeVar.ToDouble();

                mm = date / 10000;
                date -= mm * 10000;
                dd = date / 100;
                date -= dd * 100;
                yy = date;

                // The time is read as HHMMSS: 134507 gives h 13, m 45 and 7 seconds, shown as
                // "13:45:07"; any fraction stays in the seconds part.
                h = (int)time / 10000;
                time -= h * 10000;
                m = (int)time / 100;
                time -= m * 100;
                
                TimeLabel.Text =
                    String.Format("{0:00}:{1:00}:{2:00}", h, m, time);

                strVelnonorTime = TimeLabel.Text;

                string strVar;

                // With _TimeInPlots "1" the plots use this machine's clock; otherwise they use the
                // decoded server date and time.
                if (FMng.StatusInfo.GetAttribute("_TimeInPlots") == "1")
                {
                    DateTime now = DateTime.Now;
                    myFMng.TimePlotTime = new XDate(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
                }
                else
                {
                    myFMng.TimePlotTime = new XDate(2000 + yy, mm, dd, h, m, time);
                }
                XDate tempTime = myFMng.TimePlotTime;
                tempTime.AddHours(-24); // 24hs before now

                XDate tempTime2 = myFMng.TimePlotTime;
                tempTime2.AddHours(-1); // 1 hs before now
                
                strVar = "";

                // Each tick appends one point to every plot list, using 0 when its variable is
                // unresolved, and drops at most the oldest point if it is older than 24 hours.
                for (int j = 0; j < myFMng.TimePlotList.Count; j++)
                {
                    if (myFMng.TimePlotList[j].ListVar != null)
                        myFMng.TimePlotList[j].Add((double)myFMng.TimePlotTime, myFMng.TimePlotList[j].ListVar.ToDouble());
                    else
                    {
                        strVar = myFMng.TimePlotList[j].ListName;
                        myFMng.TimePlotList[j].Add((double)myFMng.TimePlotTime, 0); // arbitrary Value                        
                    }

                    // Keeps only last 24 hrs in plot
                    if (myFMng.TimePlotList[j][0].X < tempTime)
                        myFMng.TimePlotList[j].RemoveAt(0);
                }
            }

            // The custom library hook runs last on every tick.
            if (myFMng.CustomLibrary != null)
                myFMng.CustomLibrary.OnStatusTimer();
        }

        /// <summary>
        /// Only a Menu node is handled; other node names are ignored.
        /// </summary>
        public virtual void LoadConfig(XmlNode node)
        {
            switch (node.Name)
            {
                case "Menu":
                    // The same XML node builds two trees: the manager's plain item tree and
                    // myMenu, whose items carry the ToolStrip entries inserted below.
                    myFMng.Menu = new VelnonorItem(node, myFMng);
                    myMenu = new VelnonorMenuItem(node, myFMng);

                    for (int k = 0; k < myMenu.Count; k++)
                    {
                        // Inserting at k + 1 keeps the configured menus after the Velnonor menu and in
                        // their XML order.
                        VelnonorMenu.Items.Insert(k + 1, ((VelnonorMenuItem)myMenu[k]).MenuItem);
                    }
                    break;
            }
        }

        /// <summary>
        /// Always returns 0.
        /// </summary>
        public int InsertTopMenu(int iPos, ToolStripItem value)
        {
            // The offset of one places position 0 right after the Velnonor menu.
            VelnonorMenu.Items.Insert(iPos + 1, value);
            return 0;
        }

        /// <summary>
        /// Skips a name already present anywhere in the menu; otherwise the item is appended under
        /// the menu found for its type, and nothing happens if none is found.
        /// </summary>
        public void AddMenuItem(VelnonorItem newItem)
        {
            
            if (myMenu.FindSubChild(newItem.ItemName) == null)
            {
                VelnonorMenuItem fmi = (VelnonorMenuItem)myMenu.GetParentByVelnonorType(newItem.ItemType);

                if (fmi != null)
                {
                    VelnonorMenuItem fmi2 = new VelnonorMenuItem(newItem.ItemType, newItem.ItemName, fmi, newItem.ItemName);

                    fmi.AddChild(fmi2);
                }
            }
        }

        /// <summary>
        /// Inserts after the last child whose name starts with strType: with Hdr, Pump1, Pump2,
        /// Other and type "Pump", pos is 2 and the item goes to index 3; with no match pos stays 0
        /// and it goes to index 1.
        /// </summary>
        public void InsertMenuItem(string strType, string strName, string strTitle)
        {
            if (myMenu.FindSubChild(strName) == null)
            {
                VelnonorMenuItem fmi = (VelnonorMenuItem)myMenu.GetParentByVelnonorType(strType);

                if (fmi != null)
                {
                    VelnonorMenuItem fmi2 = new VelnonorMenuItem(strType, strName, fmi, strTitle);

                    int pos = 0;
                    for (int i = 0; i < fmi.Count; i++)
                    {
                        if (fmi[i].ItemName.StartsWith(strType))
                            pos = i;
                    }

                    fmi.InsertChild(pos + 1, fmi2);
                }
            }
        }

        /// <summary>
        /// The parent menu comes from the item's ParentMenu attribute; nothing is added if that
        /// menu is missing or the name already exists.
        /// </summary>
        public void InsertMenuItem(string strAfter, VelnonorItem baseItem)
        {
            if (myMenu.FindSubChild(baseItem.ItemName) == null)
            {
                VelnonorMenuItem fmiAfter = (VelnonorMenuItem)myMenu.FindSubChild(strAfter);
                VelnonorMenuItem fmiParent = (VelnonorMenuItem)myMenu.FindSubChild(baseItem.GetAttribute("ParentMenu"));

                if (fmiParent != null)
                {
                    VelnonorMenuItem fmi2 = new VelnonorMenuItem(baseItem, fmiParent);

                    // An empty strAfter puts the item first; a name that matches no child leaves
                    // pos at Count - 1, so the item is appended.
                    if (strAfter == "")
                        fmiParent.InsertChild(0, fmi2);
                    else
                    {
                        int pos = fmiParent.Count - 1;

                        for (int i = 0; i < fmiParent.Count; i++)
                        {
                            if (fmiParent[i].ItemName == strAfter)
                                pos = i;
                        }

                        fmiParent.InsertChild(pos + 1, fmi2);

                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no menu item has that name.
        /// </summary>
        public void DeleteMenuItem(string strName)
        {
            VelnonorMenuItem fmi;

            fmi = (VelnonorMenuItem)myMenu.FindSubChild(strName);
            if(fmi!=null)
                fmi.Delete();
        }

        /// <summary>
        /// Parses a server listing into menu items next to the item tagged strTag: each line needs
        /// a leading digit and at least two tab-separated fields after it, otherwise Substring
        /// throws.
        /// </summary>
        public void LoadDynamicMenu(string strLs, string strTag)
        {
            string[] ss;
            string strName, strID;
            VelnonorMenuItem fmiItem;

            ss = strLs.Split('\n');
            for (int i = 0; i < ss.Length; i++)
            {
                // Only lines that start with a digit are taken as entries. Other lines, such as
                // headers or the empty one after a closing newline, are skipped.
                if (ss[i].Length > 0 && Char.IsNumber(ss[i][0]))
                {
                    // This is a ls.dynlocal response
                    // Note: if the server name or VelnoNor/Misc types starts with #, it will show up in the ls.type list
                    while (ss[i].Contains("\t\t")) {
                        // Collapsing tab runs lets columns padded with several tabs split like
                        // single ones: "3\t\tSrv1\t\tID7" becomes "3\tSrv1\tID7".
                        ss[i] = ss[i].Replace("\t\t", "\t");
                    }

                    // Drops the leading number field, leaving "Srv1\tID7" in the example.
                    ss[i] = ss[i].Substring(ss[i].IndexOf('\t') + 1);

                    // The name is the text before the next tab ("Srv1") and the ID everything
                    // after it ("ID7").
                    strName = ss[i].Substring(0, ss[i].IndexOf('\t'));
                    strID = ss[i].Substring(strName.Length + 1);

                    // The tag is looked up again for every line; for a StaticMenu item the name is
                    // overwritten each time, so the last valid line wins.
                    fmiItem = (VelnonorMenuItem)myMenu.FindSubChild(strTag);
                    if (fmiItem != null)
                    {
                        if (fmiItem.ItemType == "StaticMenu")
                        {
                            // if it is a static item then just write the server name in the appointed menu item
                            fmiItem.ItemName = strName;
                        }
                        else
                        {
                            // A name already under the tag's parent is skipped; new entries are
                            // appended to that parent with the ID as their type.
                            if (fmiItem.ItemParent[strName] == null)
                            {
                                VelnonorMenuItem fmiAux = new VelnonorMenuItem(strID, strName, fmiItem.ItemParent, strName);
                                fmiItem.ItemParent.AddChild(fmiAux);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the placeholder fmiTag with one item per locally defined name, inserted into
        /// the placeholder's parent from iPos on, and mirrors each into the manager's menu tree as
        /// a StaticMenu item.
        /// </summary>
        public void LoadLocalDynamicMenu(string strLs, VelnonorMenuItem fmiTag, int iPos)
        {
            string[] ss;
            string strName, strID, strText;
            VelnonorItem fiLocal;
            
            ss = strLs.Split('\n');
            for (int i = 0; i < ss.Length; i++)
            {
                // Each line is taken as a name; names with no local definition are skipped.
                strName = ss[i];
                
                fiLocal = myFMng.DynLocals.FindSubChild(strName);
                if (fiLocal != null)
                {
                    strID = fiLocal.ItemType;
                    strText = fiLocal.GetAttribute("MenuText");
                    // MenuText sets the caption, with the name as fallback when empty.
                    if (strText == "") strText = strName;

                    // An existing sibling of the same name is skipped without advancing iPos.
                    if (fmiTag.ItemParent[strName] == null)
                    {
                        VelnonorMenuItem fmiAux = new VelnonorMenuItem(strID, strName, fmiTag.ItemParent, strText);
                        fmiAux.SetAttribute("DynLocals", "1");
                        fmiTag.ItemParent.InsertChild(iPos, fmiAux);
                        iPos++;

                        // The mirror goes into the matching parent of the manager's tree at iPos -
                        // 1, the same slot just used in the visible menu.
                        VelnonorItem fiAux = myFMng.Menu.FindSubChild(fmiTag.ItemParent.ItemName);
                        if (fiAux != null)
                        {
                            VelnonorMenuItem fmiAux1 = new VelnonorMenuItem("StaticMenu", strName, fiAux, strText);
                            fmiAux1.SetAttribute("VelnonorType", strID);
                            fmiAux1.SetAttribute("DynLocals", "1");
                            fiAux.InsertChild(iPos-1, fmiAux1);
                        }
                        
                        // Removes the placeholder's mirror from the manager's tree once a local
                        // item has taken its place.
                        fiAux = myFMng.Menu.FindSubChild(fmiTag.ItemName);
                        if (fiAux != null)
                            fiAux.Delete();
                    }
                }
            }
            // The placeholder is always deleted, even when no name produced an item.
            fmiTag.Delete();
        }

        /// <summary>
        /// Walks the menu tree depth first: DynLocals placeholders are expanded from local
        /// definitions, other typed non-static items send one ls.type request, and recursion
        /// continues into every remaining child.
        /// </summary>
        private void SendMenuTypes(VelnonorMenuItem menuItem)
        {
            if (menuItem != null)
            {
                string strType, strDyn, strls;
                int iPos = 0;

                for (int i = 0; i < menuItem.Count; i++)
                {
                    // VelnonorType selects what to list; DynLocals "1" marks a placeholder for
                    // local entries.
                    strType = menuItem[i].GetAttribute("VelnonorType");
                    strDyn = menuItem[i].GetAttribute("DynLocals");
                    if (menuItem[i].ItemType != "StaticMenu")
                    {
                        if (strDyn == "1")
                        {
                            strls = myFMng.DynLocals.ListAllChildrenByType(strType);
                            int iCount = menuItem.Count;
                            LoadLocalDynamicMenu(strls, (VelnonorMenuItem)menuItem[i], iPos);
                            // The placeholder has given way to its entries (none, one or more),
                            // so the loop goes on with the child that followed it.
                            iPos += menuItem.Count - iCount + 1;
                            // Example: children A, Dyn, B with Dyn at i = 1 and two entries
                            // replacing it; Count goes from 3 to 4, iPos rises by 2 to 3, i
                            // becomes 2, and the continue lands on i = 3, which is B.
                            i += menuItem.Count - iCount;
                            continue;
                        }
                        else
                        {
                            // Items without a type send nothing; the request is tagged with
                            // "Menu." plus the item's name.
                            if (strType != "")
                                myFMng.FComm.SendCommand(myFMng.ItemName, "Menu." + menuItem[i].ItemName, "VELNONOR.0.ls.type " + strType);
                        }
                    }
                    iPos++;
                    SendMenuTypes((VelnonorMenuItem)menuItem[i]);
                }
            }
        }

        private void DeleteMenus()
        {
            if (myMenu != null)
            {
                // Clears the tree before dropping the reference, then removes the ToolStrip items
                // below.
                myMenu.Clear();
                myMenu = null;
            }

            // Removes from the end backwards so indices stay valid. Index 0 (Velnonor) and the last
            // two items (Window and Help) are kept.
            for (int i = VelnonorMenu.Items.Count - 3; i > 0; i--)
            {
                // An Expedition menu added at index 1 lies in this range and is removed too.
                VelnonorMenu.Items.RemoveAt(i);
            }
        }

        /// <summary>
        /// Opens or reuses a window for an item. A window already open under the item's name is
        /// brought forward and None returned; an item with an empty type opens nothing.
        /// </summary>
        public DialogResult NewWindow(VelnonorItem baseItem, bool IsDialog, string strText)
        {
            DialogResult dr = DialogResult.None;
            
            // The lookup by name keeps one window per item name.
            VelnonorForm ff = (VelnonorForm)myForms[baseItem.ItemName];
            string strType = baseItem.ItemType;
            if (ff != null)
            {
                ff.Form.BringToFront();
            }
            else if (strType.Length > 0)
            {
                ff = new VelnonorForm(strType, myFMng, baseItem);
                // TabDelete is set on every new window; OnDisconnect clears it before closing.
                ff.UC.UCParent.TabDelete = true;
                myFMng.AddChild(ff);
                ff.Form.Text = strText;
                myForms.AddChild(ff);
                
                if (IsDialog)
                {
                    dr = ff.Form.ShowDialog();
                }
                else
                {
                    ff.Form.MdiParent = myMdiContainer;
                    ff.Form.Show();
                    // A modeless form returns immediately, so this is the form's DialogResult
                    // right after Show, not a user answer.
                    dr = ff.Form.DialogResult;

                    // Only modeless windows get a tab. baseType 0 records that the window came
                    // from a VelnonorItem, and 1 records that it came from a type and name.
                    AddTabWindows(baseItem.ItemName, baseItem.ItemType, strText, 0);
                }
            }
            return dr;
        }

        /// <summary>
        /// Same as the item overload, but the window is built from a type and a name, and its tab
        /// is recorded with baseType 1.
        /// </summary>
        public DialogResult NewWindow(string strType, string strName, bool IsDialog, string strText)
        {
            DialogResult dr = DialogResult.None;

            VelnonorForm ff = (VelnonorForm)myForms[strName];
            if (ff != null)
            {
                ff.Form.BringToFront();
            }
            else if (strType.Length > 0)
            {
                ff = new VelnonorForm(strType, strName, myFMng);
                ff.UC.UCParent.TabDelete = true;
                myFMng.AddChild(ff);
                ff.Form.Text = strText;
                myForms.AddChild(ff);

                if (IsDialog)
                {
                    dr = ff.Form.ShowDialog();
                }
                else
                {
                    ff.Form.MdiParent = myMdiContainer;
                    ff.Form.Show();
                    dr = ff.Form.DialogResult;

                    AddTabWindows(strName, strType, strText, 1);
                }
            }
            return dr;
        }

        /// <summary>
        /// Wraps an existing control in a window; unlike the other overloads it never adds a tab,
        /// even when modeless.
        /// </summary>
        public DialogResult NewWindow(VelnonorUC uc, bool IsDialog, string strText)
        {
            DialogResult dr = DialogResult.None;

            VelnonorForm ff = (VelnonorForm)myForms[uc.ItemName];
            if (ff != null)
            {
                ff.Form.BringToFront();
            }
            else if (uc.ItemType.Length > 0)
            {
                ff = new VelnonorForm(uc);
                // The flag is set on the control itself, since it is the window's own control
                // here.
                uc.TabDelete = true;
                myFMng.AddChild(ff);
                ff.Form.Text = strText;
                myForms.AddChild(ff);

                if (IsDialog)
                {
                    dr = ff.Form.ShowDialog();
                }
                else
                {
                    ff.Form.MdiParent = myMdiContainer;
                    ff.Form.Show();
                    dr = ff.Form.DialogResult;
                }
            }
            return dr;
        }

        /// <summary>
        /// Records a tab window in the manager's TabWindows list and shows a tab for it; both steps
        /// are skipped when an entry or tab with that name already exists.
        /// </summary>
        public void AddTabWindows(string strName, string strType, string strTitle, int iType)
        {
            VelnonorItem mdiChild = myFMng.TabWindows[strName];
            if (mdiChild == null)
            {
                mdiChild = new VelnonorItem(strType, strName, myFMng.TabWindows);
                mdiChild.SetAttribute("Title", strTitle);
                mdiChild.SetAttribute("baseType", iType.ToString());
                myFMng.TabWindows.AddChild(mdiChild);
                // The list and profile are saved only when a new entry is added, not on every
                // call.
                myFMng.TabWindows.SaveXml(true);
                //Begin Update Profile 
                myFMng.SaveConfig();
            }

            // The indexer finds the page by Name, which is set to strName below.
            TabPage tabPage = tabWindows.TabPages[strName];
            if (tabPage == null)
            {
                tabPage = new TabPage(strTitle);
                tabPage.Name = strName;
                // The Tag holds the saved entry that tabWindows_SelectedIndexChanged passes to
                // OpenTabWindow.
                tabPage.Tag = mdiChild;
                tabWindows.TabPages.Add(tabPage);
            }
        }

        /// <summary>
        /// Removes only the visible tab and keeps its saved entry; does nothing if TabWindows is
        /// null, and exceptions are ignored.
        /// </summary>
        private void RemoveTab(string strName)
        {
            if (myFMng.TabWindows == null) return;
            try
            {
                TabPage tabPage = tabWindows.TabPages[strName];
                if (tabPage != null)
                    tabWindows.TabPages.Remove(tabPage);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the tab and its saved entry, then saves; any exception leaves things as far as
        /// they got.
        /// </summary>
        public void DeleteTabWindows(string strName)
        {
            if (myFMng.TabWindows == null) return;
            
            try
            {
                TabPage tabPage = tabWindows.TabPages[strName];
                if (tabPage != null)
                    tabWindows.TabPages.Remove(tabPage);

                VelnonorItem mdiChild = myFMng.TabWindows[strName];
                if (mdiChild != null)
                {
                    myFMng.TabWindows.DelChild(mdiChild);
                    myFMng.TabWindows.SaveXml(true);
                    myFMng.SaveConfig();
                }
            }
            catch
            {
            }

        }

        public void CloseForm(string formTitle)
        {
            // This closes every form with a matching title, not only the first one. Closing a
            // form removes it from myForms, so the list is walked from its end.
            for (int i = myForms.Count - 1; i >= 0; i--)
            {
                if (((VelnonorForm)myForms[i]).Form.Text == formTitle)
                    ((VelnonorForm)myForms[i]).Form.Close();
            }
        }

        /// <summary>
        /// Every window with the old title is renamed, not only the first.
        /// </summary>
        public void RenameForm(string oldText, string newText)
        {
            for (int i = 0; i < myForms.Count; i++)
            {
                if (((VelnonorForm)myForms[i]).Form.Text == oldText)
                    ((VelnonorForm)myForms[i]).Form.Text = newText;
            }
        }

        /// <summary>
        /// Appends to the message history, falling back to a message box only when that log is
        /// null, and always tries to show the message on the status bar.
        /// </summary>
        public void StatusMsg(string Msg)
        {
            if (myMsgLog != null)
                ((ucMsgLog)myMsgLog.UC).Append(Msg + "\r\n");
            else
                MessageBox.Show(Msg);
            try
            {
                MsgLabel.Text = Msg;
            }
            catch
            {
            }
        }

        /// <summary>
        /// TCP and UDP lines go only to their logs, not to the status bar.
        /// </summary>
        public void StatusTCP(string Msg)
        {
            ((ucMsgLog)myTCPLog.UC).Append(Msg + "\r\n");
        }

        public void StatusUDP(string Msg)
        {
            ((ucMsgLog)myUDPLog.UC).Append(Msg + "\r\n");
        }

        /// <summary>
        /// Chooses the status variable names: defaults unless the config supplies one, and missing
        /// names are written back to the config.
        /// </summary>
        public void InitStatusInfo()
        {
            myCPUName = "SystemCpu";
            myTimeName = "SystemTime";
            myDiskName = "SystemDisk";

            myTabName = "SystemTab";
            
            myDMagName = "K_DeclMagn";
            if (myFMng.StatusInfo != null)
            {
                string strCPU = myFMng.StatusInfo.GetAttribute("_CPUVar");
                string strTime = myFMng.StatusInfo.GetAttribute("_TimeVar");
                string strDisk = myFMng.StatusInfo.GetAttribute("_DiskVar");
                // The tab variable name is read from TabWindows, not StatusInfo.
                string strTab = myFMng.TabWindows.GetAttribute("_TabVar");
                string strDMag = myFMng.StatusInfo.GetAttribute("_DeclMagnVar");

                if (strCPU.Length > 0) myCPUName = strCPU;
                if (strTime.Length > 0) myTimeName = strTime;
                if (strDisk.Length > 0) myDiskName = strDisk;
                if (strTab.Length > 0) myTabName = strTab;
                if (strDMag.Length > 0) myDMagName = strDMag;
                
                // Writing the defaults back leaves every name stored after the first connection.
                if (strCPU.Length == 0) myFMng.StatusInfo.SetAttribute("_CPUVar", myCPUName);
                if (strTime.Length == 0) myFMng.StatusInfo.SetAttribute("_TimeVar", myTimeName);
                if (strDisk.Length == 0) myFMng.StatusInfo.SetAttribute("_DiskVar", myDiskName);
                if (strTab.Length == 0) myFMng.TabWindows.SetAttribute("_TabVar", myTabName);
                if (strDMag.Length == 0) myFMng.StatusInfo.SetAttribute("_DeclMagnVar", myDMagName);
            }

            // The timer starts even when there is no StatusInfo, using the default names.
            myStatusTimer.Enabled = true;
        }

        /// <summary>
        /// Resolves the chosen names to variables; a missing name gives null and the timer skips
        /// that part.
        /// </summary>
        public virtual void ReloadIndexes()
        {
            myCPUVar = (VelnonorVar)myFMng.VelnonorVars[myCPUName];
            // The time name is used with suffixes: "SystemTime" looks up "SystemTime_Local" for
            // the time and "SystemTime_Date" for the date.
            myTimeVar = (VelnonorVar)myFMng.VelnonorVars[myTimeName + "_Local"];
            myDateVar = (VelnonorVar)myFMng.VelnonorVars[myTimeName + "_Date"];
            myDiskVar = (VelnonorVar)myFMng.VelnonorVars[myDiskName];
            myTabVar = (VelnonorVar)myFMng.VelnonorVars[myTabName];
            myDMagVar = (VelnonorVar)myFMng.VelnonorVars[myDMagName];
        }

        /// <summary>
        /// Adds the Expedition menu and its two items unless they already exist, so repeated calls
        /// add nothing new.
        /// </summary>
        public void AddExpeditionMenu()
        {
            ToolStripMenuItem tsi = (ToolStripMenuItem)VelnonorMenu.Items["ExpedMenuItem"];
            if (tsi == null)
            {
                tsi = new ToolStripMenuItem();
                tsi.Name = "ExpedMenuItem";
                tsi.Text = "&Expedition";
                // Index 1 puts it right after the Velnonor menu, before the configured menus.
                VelnonorMenu.Items.Insert(1, tsi);
            }

            ToolStripMenuItem tsi0 = (ToolStripMenuItem)tsi.DropDownItems["expedWriteMenuItem"];
            if (tsi0 == null)
            {
                tsi0 = new ToolStripMenuItem();
                tsi0.Name = "ExpedWriteMenuItem";
                tsi0.Text = "Exped &Write";
                // The click handler is attached only when the item is created, so later calls add
                // no second handler.
                tsi0.Click += new EventHandler(ExpedWriteToolStripMenuItem_Click);
                tsi.DropDownItems.Add(tsi0);
            }

            ToolStripMenuItem tsi1 = (ToolStripMenuItem)tsi.DropDownItems["ExpedReadMenuItem"];
            if (tsi1 == null)
            {
                tsi1 = new ToolStripMenuItem();
                tsi1.Name = "ExpedReadMenuItem";
                tsi1.Text = "Exped &Read";
                tsi1.Click += new EventHandler(ExpedReadToolStripMenuItem_Click);
                tsi.DropDownItems.Add(tsi1);
            }
        }
        /// <summary>
        /// Virtual so a derived form can supply an item; here it returns null.
        /// </summary>
        public virtual VelnonorItem GetDeckWWmark()
        {
            return null;
        }

        /// <summary>
        /// The open-window list, the same object NewWindow and CloseForm use.
        /// </summary>
        public VelnonorItem ListForms
        {
            get { return myForms; }
        }

        public VelnonorMngrs FMng
        {
            get { return myFMng; }
        }
        
        public VelnonorMenuItem MainMenu
        {
            get { return myMenu; }
        }

        public Form Mdi
        {
            get { return myMdiContainer; }
            set { myMdiContainer = value; }
        }

        /// <summary>
        /// The getter returns the live selection; the setter sends the new index to the tab
        /// variable when resolved, records it in myTabIndx and selects it.
        /// </summary>
        public int TabWindowsIndex
        {
            get
            {
                return tabWindows.SelectedIndex;
            }
            set
            {
                if (myTabIndx != value)
                {
                    if (myTabVar != null)
                        myFMng.FComm.SendCommand(myFMng.ItemName, "set", "VELNONOR.4." + myTabName + ".set " + value.ToString());
                    myTabIndx = value;
                    try
                    {
                        // An index outside the tab range throws and is ignored, leaving the
                        // selection unchanged.
                        tabWindows.SelectedIndex = myTabIndx;
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 until ReloadIndexes has resolved the variable.
        /// </summary>
        public float DeclMagn
        {
            get
            {
                if (myDMagVar != null)
                    return myDMagVar.ToFloat();
                return 0.0f;
            }
        }
    }
}
