using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Base of the dashboard widgets: a panel built from its UCProperties item, with child
    /// widgets in CCList, a context menu and a periodic refresh at Frequency updates a second.
    /// </summary>
    public class ccItem : ucItem
    {
        protected ContextMenuStrip contextMenu;
        protected List<ccItem> CCList = new List<ccItem>();
        private Timer myTimer;
        private int myFrequency;
        private bool myLoaded;
        private DateTime myPressTime = DateTime.MaxValue;

        public ccItem()
        {
        }

        public ccItem(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
            UCProperties = baseItem;
            contextMenu = new ContextMenuStrip();
            ToolStripMenuItem bringFrontMenu = new ToolStripMenuItem("Bring to front");
            bringFrontMenu.Click += new EventHandler(bringFrontMenu_Click);
            contextMenu.Items.Add(bringFrontMenu);
            contextMenu.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem addMenu = new ToolStripMenuItem("Add");
            addMenu.Name = "addMenu";
            contextMenu.Items.Add(addMenu);
            ContextMenuStrip = contextMenu;
            FontEnabled = AnchorEnabled = LocationEnabled = SizeEnabled = true;
            myFrequency = 1;
            myTimer = new Timer();
            myTimer.Tick += new EventHandler(OnTimer);
        }

        private void OnTimer(object sender, EventArgs e)
        {
            UpdateGraph();
            if (GetAlarm() > 0) Blink();
        }

        /// <summary>
        /// Loads the properties and the children once; later calls only refresh.
        /// </summary>
        public override void OnLoad()
        {
            base.OnLoad();
            if (!myLoaded && UCProperties != null)
            {
                myLoaded = true;
                LoadProperties();
                LoadChildrens();
            }
            else RefreshWindow();
            if (myTimer != null)
            {
                myTimer.Interval = 1000 / Math.Max(1, Math.Min(1000, myFrequency));
                myTimer.Enabled = true;
            }
        }

        public override void OnClose()
        {
            if (myTimer != null) myTimer.Enabled = false;
            for (int i = 0; i < CCList.Count; i++) CCList[i].OnClose();
            base.OnClose();
        }

        public virtual void LoadProperties()
        {
            string strFrequency = UCProperties.GetAttribute("Frequency");
            if (strFrequency != "") myFrequency = Convert.ToInt32(strFrequency);
            if (ItemParentIsWidget())
            {
                int i;
                if (int.TryParse(UCProperties.GetAttribute("Top"), out i)) Top = i;
                if (int.TryParse(UCProperties.GetAttribute("Left"), out i)) Left = i;
            }
            int w, h;
            if (int.TryParse(UCProperties.GetAttribute("Width"), out w)) Width = w;
            if (int.TryParse(UCProperties.GetAttribute("Height"), out h)) Height = h;
        }

        public virtual void SaveProperties()
        {
            if (ItemParentIsWidget())
            {
                UCProperties.SetAttribute("Top", Top.ToString());
                UCProperties.SetAttribute("Left", Left.ToString());
            }
            UCProperties.SetAttribute("Width", Width.ToString());
            UCProperties.SetAttribute("Height", Height.ToString());
        }

        /// <summary>
        /// The root widget of a window takes its place from the window, a child from its item.
        /// </summary>
        private bool ItemParentIsWidget()
        {
            return UCParent != null && !(UCParent is VelnonorForm);
        }

        protected virtual void LoadChildrens()
        {
            for (int i = 0; i < UCProperties.Count; i++)
            {
                VelnonorUC ui = new VelnonorUC(UCProperties[i].ItemType, UCParent, UCProperties[i]);
                if (ui.UC is ccItem)
                {
                    CCList.Add((ccItem)ui.UC);
                    Controls.Add(ui.UC);
                    ui.UC.OnLoad();
                }
            }
        }

        public virtual void AddCC(ccItem newItem)
        {
            CCList.Add(newItem);
            Controls.Add(newItem);
        }

        public virtual void DelCC(ccItem newItem)
        {
            CCList.Remove(newItem);
            Controls.Remove(newItem);
        }

        public virtual void UpdateGraph()
        {
        }

        public virtual void RefreshWindow()
        {
            for (int i = 0; i < CCList.Count; i++) CCList[i].RefreshWindow();
        }

        public virtual int GetAlarm()
        {
            int iAlarm = 0;
            for (int i = 0; i < CCList.Count; i++) iAlarm = Math.Max(iAlarm, CCList[i].GetAlarm());
            return iAlarm;
        }

        public virtual void Blink()
        {
        }

        public void bringFrontMenu_Click(object sender, EventArgs e)
        {
            BringToFront();
        }

        /// <summary>
        /// A press held for half a second or more opens the menu on release (touch screens);
        /// a double-click resets the count so its release opens nothing.
        /// </summary>
        protected void StartCounting()
        {
            myPressTime = DateTime.Now;
        }

        protected void ResetCounting()
        {
            myPressTime = DateTime.MaxValue;
        }

        protected void ShowMenu(int x, int y)
        {
            if (myPressTime != DateTime.MaxValue && (DateTime.Now - myPressTime).TotalMilliseconds >= 500)
                contextMenu.Show(this, x, y);
            ResetCounting();
        }

        public int Frequency
        {
            get { return myFrequency; }
            set { myFrequency = value; }
        }
        public bool AddEnabled { get; set; }
        public bool DockEnabled { get; set; }
        public bool FontEnabled { get; set; }
        public bool AnchorEnabled { get; set; }
        public bool LocationEnabled { get; set; }
        public bool SizeEnabled { get; set; }
    }
}
