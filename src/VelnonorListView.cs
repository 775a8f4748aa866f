/*
 * Shows the entries of a VelnonorItem collection as rows in a details-mode ListView, with text
 * filtering, a click-to-sort first column, and either single selection or several entries marked
 * by colour. Callers set the source through the constructor or SetVelnonorItem, add columns with
 * AddColumn, then call UpdateList to build the rows. UpdateValues later refreshes the text and
 * colours of the rows already shown. Column 0 always carries the sort column: header clicks move
 * titles and widths between the headers, and UpdateList puts that column's value in each row's
 * first cell. Chosen entries are kept in mySelected as source indices, which the selection handler
 * and UpdateList both read and write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    public class VelnonorListView : ListView
    {
        /// <summary>
        /// Source collection; each row is copied from the ItemView of one of its entries.
        /// </summary>
        private VelnonorItem myItem;
        /// <summary>
        /// Text a row's filter cell must contain, compared case-insensitively.
        /// </summary>
        private string myFilterStr;
        /// <summary>
        /// Key of the cell that the filter tests, and that the selection handler passes to IndexOf
        /// to find the chosen entry.
        /// </summary>
        private string myFilterIndex;
        /// <summary>
        /// Title position of the column shown in Columns[0], whose value fills each row's first
        /// cell, the cell that ListView sorting orders by.
        /// </summary>
        private int mySortIndex;
        private bool myOnClick;
        private bool myIsMultiple;
        /// <summary>
        /// Column widths by title position, kept parallel to myTitles; ColumnClick and
        /// ForceColumnsResize read both through the same position mapping.
        /// </summary>
        List<int> mySizeList;
        /// <summary>
        /// Indices into myItem, not row positions, so a choice outlives filtering and resorting;
        /// UpdateList shows these entries whatever the filter.
        /// </summary>
        List<int> mySelected;
        private List<string> myTitles;
        /// <summary>
        /// Base width for ForceColumnsResize.
        /// </summary>
        private int myStartWidth;
        private System.ComponentModel.IContainer components = null;
            
        //----------------------------------------------------------------------
        // Constructor: VelnonorListView
        public VelnonorListView(VelnonorItem newItem)
        {
            InitializeComponent();
            // Without a source, UpdateList and UpdateValues do nothing until SetVelnonorItem is
            // called.
            myItem = newItem;
            myFilterStr = "";
            // By default the filter tests the cell keyed "Name".
            myFilterIndex = "Name";
            mySortIndex = 0;
            mySizeList = new List<int>();
            mySelected = new List<int>();
            myTitles = new List<string>();
            myOnClick = false;
            myIsMultiple = false;
            myStartWidth = ClientRectangle.Width;
        }
        public VelnonorListView()
        {
            InitializeComponent();
            myItem = null;
            myFilterStr = "";
            myFilterIndex = "Name";
            mySortIndex = 0;
            mySizeList = new List<int>();
            mySelected = new List<int>();
            myTitles = new List<string>();
            myOnClick = false;
            myIsMultiple = false;
            myStartWidth = ClientRectangle.Width;
        }
        //----------------------------------------------------------------------
        // Method: SetVelnonorItem
        public void SetVelnonorItem(VelnonorItem newItem)
        {
            // Multiple mode is not reset here; the caller adds columns again and then calls
            // UpdateList.
            myItem = newItem;
            myFilterStr = "";
            myFilterIndex = "Name";
            mySortIndex = 0;
            mySizeList = new List<int>();
            mySelected = new List<int>();
            myTitles = new List<string>();
            myOnClick = false;
            // The width at this moment is the base for ForceColumnsResize; Clear removes the
            // columns, whose sizes and titles are dropped above with them.
            myStartWidth = ClientRectangle.Width;
            this.Columns.Clear();
        }
        //----------------------------------------------------------------------
        // Method: AddColumn
        public void AddColumn(string newName)
        {
            // The key is also the column's Name, which UpdateList uses to find the matching cell
            // in each source ItemView; the header's default width is recorded as its size.
            ColumnHeader temp = this.Columns.Add(newName,newName);
            if(temp!=null) mySizeList.Add(temp.Width);
            myTitles.Add(newName);
        }

        /// <summary>
        /// Each overload appends one width and one title, so their positions line up with the order
        /// of AddColumn calls.
        /// </summary>
        public void AddColumn(string newName, int newSize)
        {
            this.Columns.Add(newName, newName, newSize);
            mySizeList.Add(newSize);
            myTitles.Add(newName);
        }

        /// <summary>
        /// The name keys the source cells, while newText is the title that header clicks move
        /// between columns.
        /// </summary>
        public void AddColumn(string newName, string newText, int newSize)
        {
            this.Columns.Add(newName, newText, newSize);
            mySizeList.Add(newSize);
            myTitles.Add(newText);
        }

        //----------------------------------------------------------------------
        // Method: DelColumn
        public void DelColumn(int delIndex)
        {
            
        }

        public void DelColumn(string delText)
        {
            
        }
        //----------------------------------------------------------------------
        // Method: UpdateList
        public void UpdateList() 
        {
            // With no source the rows are left as they are.
            if (myItem != null)
            {
                // Rows are rebuilt from scratch so filter and sort column changes take effect; the
                // selection is restored below from mySelected.
                this.Items.Clear();
                bool showItem;
                ListViewItem v, w;
                ListViewItem.ListViewSubItem z;
                for (int i = 0; i< myItem.Count;i++)
                {
                    showItem = true;
                    v = myItem[i].ItemView;
                    
                    // Selected entries skip the filter, and an empty FilterIndex turns it off. A
                    // filter of "ab" keeps a cell "Cab", since "CAB" contains "AB"; an empty
                    // filter string keeps every row, and an entry lacking the key cell is kept.
                    if (!mySelected.Contains(i)&&myFilterIndex.Length>0)
                    {
                        z = v.SubItems[myFilterIndex];
                        if (z != null)
                        {
                            if (!z.Text.ToUpper().Contains(myFilterStr.ToUpper()))
                            {
                                showItem = false;
                            }
                        }
                    }
                    if (showItem)
                    {
                        w = new ListViewItem();
                        w.BackColor = v.BackColor;
                        w.ForeColor = v.ForeColor;
                        w.Font = v.Font;
                       
                        // Cells follow the header layout: the sort column first, then the rest in
                        // column order without it. With columns A, B, C and sort index 2, a row
                        // reads C, A, B.
                        for (int j = 0; j < this.Columns.Count; j++)
                        {
                            z = v.SubItems[this.Columns[j].Name];
                            if (z != null)
                            {
                                if (j == mySortIndex)
                                {
                                    // The first cell takes the source cell's name, so UpdateValues
                                    // can still find it by key.
                                    w.Name = w.SubItems[0].Name = z.Name;
                                    w.Text = z.Text;
                                }
                                else
                                {
                                    w.SubItems.Add(z.Text).Name = this.Columns[j].Name;
                                }
                            }
                            else
                            {
                                // A missing value shows the placeholder "-_"; UpdateValues skips
                                // rows whose "Name" cell holds it.
                                if (j == mySortIndex)
                                {
                                    w.Name = w.SubItems[0].Name = this.Columns[j].Name;
                                    w.Text = "-_";
                                }
                                else
                                {
                                    w.SubItems.Add("-_").Name = this.Columns[j].Name;
                                }
                            }
                            
                        }
                        this.Items.Add(w);
                        // If item is selected, mark it
                        if (mySelected.Contains(i))
                        {
                            // In multiple mode a choice is shown by colours only; in single mode
                            // setting Selected runs the selection handler, which fills mySelected
                            // and the colours again.
                            if (myIsMultiple)
                            {
                                // Set color to highlight
                                w.BackColor = SystemColors.Highlight;
                                w.ForeColor = SystemColors.HighlightText;
                            }
                            else
                            {
                                // Choose the selected
                                w.Selected = true;
                            }
                        }
                    }
                }
            }
        }
        //----------------------------------------------------------------------
        // Method: UpdateValues
        public void UpdateValues()
        {
            // Refreshes cell text and colours of the rows already shown, in place, so order and
            // selection stay; entries added to or dropped from the source only show after
            // UpdateList.
            if (myItem != null)
            {
                VelnonorItem temp;
                ListViewItem w,v;
                ListViewItem.ListViewSubItem y,z;
                for (int i = 0; i < this.Items.Count; i++)
                {
                    w = this.Items[i];
                    // The row's "Name" cell text is the key into myItem; placeholder rows have no
                    // entry and are skipped, as are rows whose key finds none.
                    if ("-_" != w.SubItems["Name"].Text)
                    {
                        temp = myItem[w.SubItems["Name"].Text];

                        if (temp != null)
                        {
                            v = temp.ItemView;
                            // Update colors
                            if (!w.Selected)
                            {
                                if (w.BackColor != v.BackColor) w.BackColor = v.BackColor;
                                if (w.ForeColor != v.ForeColor) w.ForeColor = v.ForeColor;
                            }
                            // Update values
                            for (int j = 0; j < this.Columns.Count; j++)
                            {
                                // Cells are matched by column name, so the lookup holds whichever
                                // column a header click has moved first.
                                y = w.SubItems[this.Columns[j].Name];
                                z = v.SubItems[this.Columns[j].Name];
                                if (z != null)
                                {
                                    if (y.Text != z.Text) y.Text = z.Text;
                                }
                                else
                                {
                                    if (y.Text != "-_") y.Text = "-_";
                                }
                            }
                        }
                    }
                }
            }
        }
        //----------------------------------------------------------------------
        // Method: ClearSelection
        public void ClearSelection()
        {
            // Deselecting fires the selection handler, which empties mySelected only in single
            // mode, so the list is also cleared here for multiple mode.
            this.SelectedItems.Clear();
            mySelected.Clear();
        }
        public void SelectItem(int index)
        {
            // The index is a row position; one at or beyond the row count is ignored.
            if (index >= Items.Count) return;
            ListViewItem item = this.Items[index];
            // Runs the selection handler directly so mySelected and the colours are updated the
            // same way as for a click, and then, in single mode, marks the row as selected. In
            // multiple mode the choice is shown by colours alone, as UpdateList shows it; marking
            // the row would run the handler again and toggle the choice back off.
            ListViewItemSelectionChangedEventArgs e 
                = new ListViewItemSelectionChangedEventArgs(item, index, true);
            VelnonorListView_IndexChanged(this, e);
            if (!myIsMultiple) this.Items[index].Selected = true;
        }
        //----------------------------------------------------------------------
        // Property: FilterIndex
        public string FilterIndex
        {
            get { return myFilterIndex; }
            set { myFilterIndex = value; }
        }
        // Property: FilterString
        public string FilterString
        {
            get { return myFilterStr; }
            set { myFilterStr = value; }
        }
        // Property: SortIndex
        public int SortIndex
        {
            get { return mySortIndex; }
            // Only an index below the column count is taken; headers are not rearranged, and rows
            // change at the next UpdateList.
            set { if (value < this.Columns.Count) mySortIndex = value; }
        }
        // Property: Multiple
        public bool Multiple
        {
            get { return myIsMultiple; }
            set 
            { 
                myIsMultiple = value;
                MultiSelect = value;
            }
        }    
        // Property: Selection
        public int[] Selection
        {
            // Sorts the stored list itself, then returns a copy of the chosen source indices in
            // ascending order.
            get { mySelected.Sort();return mySelected.ToArray(); }
        }
        //----------------------------------------------------------------------
        // Event: VelnonorListView
        private void VelnonorListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            
            // e.Column indexes Columns, and Columns[0] always holds the sort column.
            int newS = e.Column;
            myOnClick = true;
            // Clicking the sort header cycles None, Ascending, Descending, None, marking the title
            // " <" or " >". Back at None, UpdateList rebuilds the rows in source order.
            if (newS == 0)
            {
                switch (Sorting)
                {
                    case SortOrder.None:
                        Sorting = SortOrder.Ascending;
                        Columns[0].Text = myTitles[mySortIndex] + " <";
                        break;
                    case SortOrder.Ascending:
                        Sorting = SortOrder.Descending;
                        Columns[0].Text = myTitles[mySortIndex] + " >";
                        break;
                    default:
                        Sorting = SortOrder.None;
                        Columns[0].Text = myTitles[mySortIndex];
                        UpdateList();
                        break;
                }
            }
            else
            {
                // Maps the clicked header to a title position: header i shows title i - 1 up to
                // the sort index and title i after it. With sort index 2, header 1 shows title 0,
                // so newS becomes 0.
                if (newS <= mySortIndex) newS--;
                Sorting = SortOrder.Ascending;
                // Display positions keep the titles in their added order: with three columns and
                // newS 2, Columns[1] and Columns[2] show first and Columns[0] last.
                Columns[0].DisplayIndex = newS;
                for(int i=1;i<Columns.Count;i++)
                {
                    if(i>newS)Columns[i].DisplayIndex = i;
                        else Columns[i].DisplayIndex = i - 1;
                }
                // Titles and widths are reassigned so each header matches the cell layout
                // UpdateList builds for the new sort column.
                Columns[0].Text = myTitles[newS] + " <";
                Columns[0].Width = mySizeList[newS];
                for (int i = 1; i < Columns.Count; i++)
                {
                    if (i > newS)
                    {
                        Columns[i].Text = myTitles[i];
                        Columns[i].Width = mySizeList[i];
                    }
                    else
                    {
                        Columns[i].Text = myTitles[i - 1];
                        Columns[i].Width = mySizeList[i - 1];
                    }
                }
                // The index is stored before the rebuild so rows put the new column's value first,
                // sorted ascending.
                mySortIndex = newS;
                UpdateList();
            }
            myOnClick = false;
        }

        private void VelnonorListView_ColumnWidthChange(object sender, ColumnWidthChangedEventArgs e)
        {
            
        }

        private void VelnonorListView_IndexChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // i is the entry's index in myItem, found from the row's filter-key cell or, lacking
            // that cell, from the row's text; without a match it stays -1 and window colours are
            // used when restoring.
            int i = 0;
            Color bgc = SystemColors.Window;
            Color fgc = SystemColors.WindowText;
            if (e.Item.SubItems.ContainsKey(myFilterIndex))
            {
                i = myItem.IndexOf(e.Item.SubItems[myFilterIndex]);
            }
            else
            {
                i = myItem.IndexOf(e.Item.Text);
            }

            if (i > -1)
            {
                bgc = myItem[i].ItemView.BackColor;
                fgc = myItem[i].ItemView.ForeColor;
            }

            if (e.IsSelected)
            {
                    // In multiple mode a select event toggles the entry; setting Selected to false
                    // runs this handler again with IsSelected false, which in multiple mode
                    // changes nothing.
                    if (myIsMultiple)
                    {
                        if (!mySelected.Contains(i))
                        {
                            mySelected.Add(i);
                            e.Item.BackColor = SystemColors.Highlight;
                            e.Item.ForeColor = SystemColors.HighlightText;
                        }
                        else
                        {
                            mySelected.Remove(i);
                            e.Item.BackColor = bgc;
                            e.Item.ForeColor = fgc;
                            e.Item.Selected = false;
                        }
                    }
                    else
                    {
                        mySelected.Clear();
                        mySelected.Add(i);
                        e.Item.BackColor = SystemColors.Highlight;
                        e.Item.ForeColor = SystemColors.HighlightText;
                    }
            }
            else
            {
                // In multiple mode deselect events are ignored, so the highlight colours keep
                // earlier choices when the ListView deselects other rows.
                if (!myIsMultiple)
                {
                    mySelected.Clear();
                    e.Item.BackColor = bgc;
                    e.Item.ForeColor = fgc;
                }
            }
        }
        //----------------------------------------------------------------------
        // Method: ForceColumnsResize();
        public void ForceColumnsResize()
        {
            int newWidth = ClientRectangle.Width;
            // Widths scale by the ratio of the current width to the width taken in
            // SetVelnonorItem or the constructor; for example a 600 wide start and a 900 wide view
            // turn a 100 wide column into 150. Each column takes the size of the title it shows,
            // which a header click has moved as in VelnonorListView_ColumnClick.
            float factor = newWidth / ((float)myStartWidth);
            // Title positions map as in VelnonorListView_ColumnClick; the cast truncates, so a 101
            // wide column scaled by 1.5 becomes 151.
            for (int i = 0; i < Columns.Count; i++)
                Columns[i].Width = (int)(mySizeList[i == 0 ? mySortIndex : (i > mySortIndex ? i : i - 1)] * factor);
        }

        //----------------------------------------------------------------------
        // Method: Dispose()
        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only for an explicit Dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    
        //----------------------------------------------------------------------
        // Method: InitializeComponent()
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // VelnonorListView
            // 
            this.FullRowSelect = true;
            this.GridLines = true;
            this.MultiSelect = false;
            this.View = System.Windows.Forms.View.Details;
            this.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.VelnonorListView_ColumnClick);
            this.ColumnWidthChanged += new ColumnWidthChangedEventHandler(this.VelnonorListView_ColumnWidthChange);
            this.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.VelnonorListView_IndexChanged);
            this.ResumeLayout(false);
        }
    }
}
