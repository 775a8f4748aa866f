/*
 * Widgets read their font, colours, dock, anchor, place, size and children from their item on the
 * first OnLoad; later loads only refresh the children. A timer calls UpdateGraph on each tick, and
 * calls Blink whenever GetAlarm, which is the highest alarm over the widget tree, is above zero.
 * OnClose stops the timer, closes the children first and then writes the layout back. Derived
 * widgets override these hooks, and they call StartCounting and ShowMenu from their mouse handlers
 * so that a long press opens the menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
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
        /// <summary>
        /// A Windows Forms timer, so OnTimer runs on the UI thread. The parameterless constructor
        /// leaves it null, which is why every use checks for null.
        /// </summary>
        private Timer myTimer;
        private int myFrequency;
        /// <summary>
        /// Set by the first OnLoad that has an item. It keeps the children from being created twice
        /// and keeps OnClose from saving a layout that was never read.
        /// </summary>
        private bool myLoaded;
        /// <summary>
        /// These are false by default. The constructor turns on Font, Anchor, Location and Size,
        /// while containers such as ccSplitPanel turn on Add and Dock.
        /// </summary>
        private bool myAddEnabled, myDockEnabled, myFontEnabled, myAnchorEnabled, myLocationEnabled, mySizeEnabled;
        /// <summary>
        /// DateTime.MaxValue means that no press is being timed.
        /// </summary>
        private DateTime myPressTime = DateTime.MaxValue;
        private ToolStripMenuItem myAddMenu;
        private ToolStripMenuItem myDockMenu;
        private ToolStripMenuItem myAnchorMenu;
        private ToolStripMenuItem myFontMenu;
        private ToolStripMenuItem myMoveMenu;
        private ToolStripMenuItem mySizeMenu;

        public ccItem()
        {
        }

        public ccItem(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
            UCProperties = baseItem;
            // Derived widgets insert their own entries at index 2, after these two.
            contextMenu = new ContextMenuStrip();
            contextMenu.Items.Add("Bring to front", null, new EventHandler(bringFrontMenu_Click));
            contextMenu.Items.Add(new ToolStripSeparator());
            myAddMenu = NewMenu("Add", new EventHandler(addMenu_Click));
            myAddMenu.Name = "addMenu";
            myDockMenu = NewMenu("Dock", null);
            // Each Dock entry carries its DockStyle in Tag. dockMenu_Click and contextMenu_Opening
            // read it back from there.
            foreach (DockStyle d in new DockStyle[] { DockStyle.None, DockStyle.Top, DockStyle.Bottom, DockStyle.Left, DockStyle.Right, DockStyle.Fill })
                myDockMenu.DropDownItems.Add(d.ToString(), null, new EventHandler(dockMenu_Click)).Tag = d;
            myAnchorMenu = NewMenu("Anchor", null);
            // Each Anchor entry carries one flag in Tag, which anchorMenu_Click toggles on its
            // own.
            foreach (AnchorStyles a in new AnchorStyles[] { AnchorStyles.Top, AnchorStyles.Bottom, AnchorStyles.Left, AnchorStyles.Right })
                myAnchorMenu.DropDownItems.Add(a.ToString(), null, new EventHandler(anchorMenu_Click)).Tag = a;
            myFontMenu = NewMenu("Font...", new EventHandler(fontMenu_Click));
            myMoveMenu = NewMenu("Move...", new EventHandler(moveMenu_Click));
            mySizeMenu = NewMenu("Size...", new EventHandler(sizeMenu_Click));
            contextMenu.Opening += new CancelEventHandler(contextMenu_Opening);
            ContextMenuStrip = contextMenu;
            FontEnabled = AnchorEnabled = LocationEnabled = SizeEnabled = true;
            // The timer's Interval is set only in LoadProperties, from this value or from the
            // Frequency attribute.
            myFrequency = 1;
            myTimer = new Timer();
            myTimer.Tick += new EventHandler(OnTimer);
        }

        private ToolStripMenuItem NewMenu(string strText, EventHandler onClick)
        {
            ToolStripMenuItem mi = new ToolStripMenuItem(strText, null, onClick);
            contextMenu.Items.Add(mi);
            return mi;
        }

        private void OnTimer(object sender, EventArgs e)
        {
            UpdateGraph();
            if (GetAlarm() > 0) Blink();
        }

        #region Life cycle
        /// <summary>
        /// Loads the properties and the children once; later calls only refresh.
        /// </summary>
        public override void OnLoad()
        {
            base.OnLoad();
            // A widget built without an item always takes the else branch and only refreshes.
            if (!myLoaded && UCProperties != null)
            {
                myLoaded = true;
                LoadProperties();
                LoadChildrens();
            }
            else RefreshWindow();
            // The timer is enabled on every load, so a widget reopened after OnClose resumes
            // ticking.
            if (myTimer != null) myTimer.Enabled = true;
        }

        /// <summary>
        /// Stops the refresh and stores the last layout of this widget and its children.
        /// </summary>
        public override void OnClose()
        {
            if (myTimer != null) myTimer.Enabled = false;
            // Children save their own layouts before this widget saves its own.
            for (int i = 0; i < CCList.Count; i++) CCList[i].OnClose();
            if (myLoaded) SaveProperties();
            base.OnClose();
        }

        public virtual void LoadProperties()
        {
            string strFrequency = UCProperties.GetAttribute("Frequency");
            // An empty attribute keeps the current frequency, and any other text goes through
            // Convert.ToInt32.
            if (strFrequency != "") myFrequency = Convert.ToInt32(strFrequency);
            // The frequency is clamped to 1..1000 updates a second and then divided by integer
            // division. For example, 4 gives 250 ms, 3 gives 333 ms, 0 or a negative value gives
            // 1000 ms, and 5000 gives 1 ms.
            if (myTimer != null) myTimer.Interval = 1000 / Math.Max(1, Math.Min(1000, myFrequency));
            LoadLayout();
        }

        /// <summary>
        /// The window stores the place and size of its root widget itself.
        /// </summary>
        public virtual void SaveProperties()
        {
            if (!IsChild()) return;
            UCProperties.SetAttribute("Top", Top.ToString());
            UCProperties.SetAttribute("Left", Left.ToString());
            UCProperties.SetAttribute("Width", Width.ToString());
            UCProperties.SetAttribute("Height", Height.ToString());
        }

        /// <summary>
        /// The font goes first because the widgets' FontChanged handlers resize them.
        /// </summary>
        private void LoadLayout()
        {
            string s = UCProperties.GetAttribute("Font");
            // The font is read in the invariant string form that fontMenu_Click writes.
            if (s != "") Font = (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(s);
            s = UCProperties.GetAttribute("ForeColor");
            // ColorTranslator.FromHtml accepts colour names or #RRGGBB.
            if (s != "") ForeColor = ColorTranslator.FromHtml(s);
            s = UCProperties.GetAttribute("BackColor");
            if (s != "") BackColor = ColorTranslator.FromHtml(s);
            s = UCProperties.GetAttribute("Dock");
            if (s != "") Dock = (DockStyle)Enum.Parse(typeof(DockStyle), s);
            s = UCProperties.GetAttribute("Anchor");
            // A combined anchor is stored as text such as "Top, Left", which Enum.Parse reads back
            // into the flags.
            if (s != "") Anchor = (AnchorStyles)Enum.Parse(typeof(AnchorStyles), s);
            int i;
            if (IsChild())
            {
                if (int.TryParse(UCProperties.GetAttribute("Top"), out i)) Top = i;
                if (int.TryParse(UCProperties.GetAttribute("Left"), out i)) Left = i;
            }
            // Unlike Top and Left, width and height are applied to the root widget too.
            if (int.TryParse(UCProperties.GetAttribute("Width"), out i)) Width = i;
            if (int.TryParse(UCProperties.GetAttribute("Height"), out i)) Height = i;
        }

        /// <summary>
        /// The root widget of a window (whose parent is the VelnonorForm) takes its place from
        /// the window; a child takes it from its item.
        /// </summary>
        private bool IsChild()
        {
            return !(UCParent is VelnonorForm);
        }

        protected virtual void LoadChildrens()
        {
            for (int i = 0; i < UCProperties.Count; i++)
            {
                // Each child item becomes a control of its ItemType. Items whose control is not a
                // ccItem are created but never added or loaded.
                VelnonorUC ui = new VelnonorUC(UCProperties[i].ItemType, UCParent, UCProperties[i]);
                if (ui.UC is ccItem)
                {
                    CCList.Add((ccItem)ui.UC);
                    Controls.Add(ui.UC);
                    // The child is loaded only after it is added, so it already has this widget as
                    // its parent when its OnLoad runs.
                    ui.UC.OnLoad();
                }
            }
        }

        /// <summary>
        /// The widget is added without calling its OnLoad.
        /// </summary>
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

        /// <summary>
        /// The base does nothing on a tick, and derived widgets redraw here.
        /// </summary>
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
            // The result is the maximum over the children. For example, children returning 0, 2
            // and 1 give 2, while no children give 0, so a childless base widget never blinks.
            for (int i = 0; i < CCList.Count; i++) iAlarm = Math.Max(iAlarm, CCList[i].GetAlarm());
            return iAlarm;
        }

        public virtual void Blink()
        {
        }
        #endregion

        #region Context menu
        private void contextMenu_Opening(object sender, CancelEventArgs e)
        {
            // Visibility is recomputed on every opening, so a flag changed later takes effect the
            // next time the menu opens.
            myAddMenu.Visible = AddEnabled;
            myDockMenu.Visible = DockEnabled;
            myAnchorMenu.Visible = AnchorEnabled;
            myFontMenu.Visible = FontEnabled;
            myMoveMenu.Visible = LocationEnabled;
            mySizeMenu.Visible = SizeEnabled;
            // Exactly one Dock entry is checked, while an Anchor entry is checked for each flag in
            // the current set.
            foreach (ToolStripMenuItem mi in myDockMenu.DropDownItems) mi.Checked = Dock == (DockStyle)mi.Tag;
            foreach (ToolStripMenuItem mi in myAnchorMenu.DropDownItems) mi.Checked = (Anchor & (AnchorStyles)mi.Tag) != 0;
        }

        /// <summary>
        /// Opens a GraphLibrary editor on this widget as a dialog, as ccArtificialHorizon does.
        /// </summary>
        protected DialogResult EditWith(string strType)
        {
            VelnonorForm frm = new VelnonorForm(strType, strType, FMng);
            // The editor receives this widget, and ShowDialog blocks until the editor closes; the
            // form is disposed right after.
            frm.UC.InitUC(this);
            frm.Form.Text = "Editing " + UCName;
            DialogResult dr = frm.Form.ShowDialog();
            frm.Form.Dispose();
            return dr;
        }

        private void addMenu_Click(object sender, EventArgs e)
        {
            EditWith("ucAddCC");
        }

        private void dockMenu_Click(object sender, EventArgs e)
        {
            Dock = (DockStyle)((ToolStripItem)sender).Tag;
            // The dock is stored at once, and the place and size are saved as well because docking
            // can change them.
            UCProperties.SetAttribute("Dock", Dock.ToString());
            SaveProperties();
        }

        private void anchorMenu_Click(object sender, EventArgs e)
        {
            // XOR toggles the flag. For example, clearing Top from "Top, Left" leaves "Left", and
            // clearing every flag stores "None".
            Anchor ^= (AnchorStyles)((ToolStripItem)sender).Tag;
            UCProperties.SetAttribute("Anchor", Anchor.ToString());
        }

        private void fontMenu_Click(object sender, EventArgs e)
        {
            using (FontDialog fd = new FontDialog())
            {
                fd.Font = Font;
                // A cancelled dialog leaves both the font and the item unchanged.
                if (fd.ShowDialog() != DialogResult.OK) return;
                Font = fd.Font;
            }
            UCProperties.SetAttribute("Font", TypeDescriptor.GetConverter(typeof(Font)).ConvertToInvariantString(Font));
            // The layout is saved after the font change because FontChanged handlers may resize
            // the widget.
            SaveProperties();
        }

        private void moveMenu_Click(object sender, EventArgs e)
        {
            // The current place and size are saved first, so the editor starts from the item's
            // present values. On OK, LoadLayout reapplies the item's attributes, which the editor
            // may have changed.
            SaveProperties();
            if (EditWith("ucMoveUC") == DialogResult.OK) LoadLayout();
        }

        private void sizeMenu_Click(object sender, EventArgs e)
        {
            SaveProperties();
            if (EditWith("ucResizeUC") == DialogResult.OK) LoadLayout();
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
            // For example, a release 600 ms after StartCounting shows the menu, while one after
            // 300 ms does not. A release with no counted press also shows nothing, and the count
            // is cleared either way.
            if (myPressTime != DateTime.MaxValue && (DateTime.Now - myPressTime).TotalMilliseconds >= 500)
                contextMenu.Show(this, x, y);
            ResetCounting();
        }
        #endregion

        public int Frequency
        {
            get { return myFrequency; }
            // Setting this does not change the timer until LoadProperties runs again.
            set { myFrequency = value; }
        }
        public bool AddEnabled
        {
            get { return myAddEnabled; }
            set { myAddEnabled = value; }
        }
        public bool DockEnabled
        {
            get { return myDockEnabled; }
            set { myDockEnabled = value; }
        }
        public bool FontEnabled
        {
            get { return myFontEnabled; }
            set { myFontEnabled = value; }
        }
        public bool AnchorEnabled
        {
            get { return myAnchorEnabled; }
            set { myAnchorEnabled = value; }
        }
        public bool LocationEnabled
        {
            get { return myLocationEnabled; }
            set { myLocationEnabled = value; }
        }
        public bool SizeEnabled
        {
            get { return mySizeEnabled; }
            set { mySizeEnabled = value; }
        }
    }
}
