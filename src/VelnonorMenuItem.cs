/*
 * Keeps a ToolStripMenuItem in step with a menu node in the VelnonorItem tree. An item is built
 * from a type, name and text, copied from another item, or read from an XML node; items with a
 * VelnonorType attribute open a window through FMng when clicked. AddChild and InsertChild put
 * each StaticMenu child's entry or separator into this drop-down, and Delete takes it out again.
 * GetParentByVelnonorType searches the item's XML for a given type.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace LorroZa
{
	public class VelnonorMenuItem:VelnonorItem
	{
		/// <summary>
		/// The XML constructor uses this initial instance, while the other two constructors replace
		/// it with a new one.
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem myMenuItem = new System.Windows.Forms.ToolStripMenuItem();

		public VelnonorMenuItem(string strFrmType, string strName,VelnonorItem fiParent, string strText):base("StaticMenu",strName,fiParent)
		{
			myMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			myMenuItem.Name = strName;
			// The base item type is always "StaticMenu", so any other type survives only as the
			// VelnonorType attribute that the click handler reads.
			if (strFrmType != "StaticMenu") SetAttribute("VelnonorType", strFrmType);
			SetAttribute("MenuText", strText);
			// The leading ampersand makes the first character the keyboard mnemonic;
			// MenuItem_Click strips it again, so "&Reports" opens a window titled "Reports".
			myMenuItem.Text = "&" + strText;
			// Without a VelnonorType the entry only holds children and does nothing when clicked.
			if (GetAttribute("VelnonorType") != "")
			{
				myMenuItem.Click += new EventHandler(MenuItem_Click);
			}
		}

		public VelnonorMenuItem(VelnonorItem baseItem, VelnonorItem fiParent):base("StaticMenu",baseItem.ItemName,fiParent)
		{
			myMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			myMenuItem.Name = baseItem.ItemName;
			if (baseItem.ItemType != "StaticMenu") SetAttribute("VelnonorType", baseItem.ItemType);
			string strMenuText = baseItem.GetAttribute("MenuText");
			SetAttribute("MenuText", strMenuText);
			myMenuItem.Text = "&" + strMenuText;
			if (baseItem.GetAttribute("DynLocals") == "1") SetAttribute("DynLocals", "1");
			if (GetAttribute("VelnonorType") != "")
			{
				myMenuItem.Click += new EventHandler(MenuItem_Click);
			}
		}
        
		public VelnonorMenuItem(XmlNode pNode, VelnonorItem fiParent):base(pNode,fiParent)
		{
			myMenuItem.Name = ItemName;
			string strMenuText = GetAttribute("MenuText");
			if (strMenuText == "") strMenuText = ItemName;
			// A "-" entry is returned before its Click handler or Text is set, because AddChild
			// and InsertChild show a ToolStripSeparator in its place.
			if (strMenuText == "-") return;
			if (GetAttribute("VelnonorType") != "")
			{
				myMenuItem.Click += new EventHandler(MenuItem_Click);
			}
			myMenuItem.Text = "&" + strMenuText;
		}

        private void MenuItem_Click(object sender, EventArgs e)
        {
            // A DynLocals item is looked up by name under FMng.DynLocals and opened with its
            // MenuText as title; if it is not found, the click does nothing.
            if (GetAttribute("DynLocals") == "1")
            {
                VelnonorItem fi = FMng.DynLocals.FindSubChild(ItemName);
                if (fi != null) FMng.NewWindow(fi, false, GetAttribute("MenuText"));
            }
            else
            {
                FMng.NewWindow(GetAttribute("VelnonorType"), ItemName, 
                    false, ((ToolStripMenuItem)sender).Text.Substring(1));
            }
        }

		public override int AddChild(VelnonorItem newItem)
		{
			int iRes = -1;
            // Only exact VelnonorMenuItem instances are accepted; subclasses and other items return -1
            // without touching the tree.
            if (newItem.GetType() != typeof(VelnonorMenuItem)) return iRes;
            VelnonorMenuItem fmNew = (VelnonorMenuItem)newItem;
			iRes = base.AddChild(newItem);
			// A negative result from the base call means the child was not added, so no entry is
			// made; children whose ItemType is not StaticMenu stay out of the drop-down.
			if (iRes >-1 && newItem.ItemType == "StaticMenu") 
			{
				if (newItem.GetAttribute("MenuText") == "-")
				{
					ToolStripSeparator mSep = new ToolStripSeparator();
					myMenuItem.DropDownItems.Add(mSep);
					// The separator is kept in the child's Tag so that Delete can find and remove
					// it.
					fmNew.MenuItem.Tag = mSep;
				}
				else myMenuItem.DropDownItems.Add(fmNew.MenuItem);
			}
			return iRes;
		}

		public override int InsertChild(int iPos, VelnonorItem newItem)
		{
			int iRes = -1;
            if (newItem.GetType() != typeof(VelnonorMenuItem)) return iRes;
            VelnonorMenuItem fmNew = (VelnonorMenuItem)newItem;
			iRes = base.InsertChild(iPos, newItem);
			if (iRes > -1 && newItem.ItemType == "StaticMenu") 
			{
				// Only StaticMenu children have an entry, so the entry goes after those that come
				// before it in the tree.
				int iEntry = 0;
				// Example: with StaticMenu A at 0, a non-menu X at 1 and the new item at 2, iEntry
				// becomes 1, so the entry goes after A.
				for (int i = 0; i < iPos && i < Count; i++)
					if (this[i].ItemType == "StaticMenu") iEntry++;
				iPos = iEntry;
				if (newItem.GetAttribute("MenuText") == "-")
				{
					ToolStripSeparator mSep = new ToolStripSeparator();
					myMenuItem.DropDownItems.Insert(iPos, mSep);
					fmNew.MenuItem.Tag = mSep;
				}
				else
				{
					// The text "&Menu" marks the root item, whose entry list is the main window's
					// top menu.
					if (myMenuItem.Text != "&Menu") myMenuItem.DropDownItems.Insert(iPos, fmNew.MenuItem);
                    else FMng.WinMain.InsertTopMenu(iPos, fmNew.MenuItem);
				}
			}
			return iRes;
		}

		public void RenameMenu(string strNewText)
		{
			SetAttribute("MenuText", strNewText);
			// Both must change, because clicks read the title from the text and DynLocals clicks
			// read it from the attribute.
			MenuItem.Text = "&" + strNewText;
		}
		public override void Delete()
		{
			if (ItemParent != null) 
			{
				try
				{
                    // The entry is the separator made for a "-" child, and it is removed from where
                    // it sits: a child of the root has its entry in the main window's top menu.
                    ToolStripItem tsEntry = (myMenuItem.Tag as ToolStripSeparator) ?? (ToolStripItem)myMenuItem;
                    // Any exception while removing the entry is swallowed, so base.Delete still
                    // runs.
                    if (ItemParent.GetType() == typeof(VelnonorMenuItem) && tsEntry.Owner != null) 
                        tsEntry.Owner.Items.Remove(tsEntry);
				}
				catch{}
			}
			base.Delete();
		}

		public VelnonorMenuItem GetParentByVelnonorType(string strType)
		{
			// The found node is the parent of the matching element, and it is then resolved to a
			// tree item by its Name.
			XmlNode xnParent = SearchVelnonorType(XmlNode, strType);
			if (xnParent == null) 
			{
				return null;
			}
			return (VelnonorMenuItem)FindSubChild(xnParent.Name);
		}

		private XmlNode SearchVelnonorType(XmlNode parentNode, string strType)
		{
			// Depth-first: each child's attribute is checked before its subtree, and the subtree
			// is searched before the next sibling.
			for (int iI=0; iI < parentNode.ChildNodes.Count; iI++)
			{
				// Comments and text have no attributes and no children to search.
				if (parentNode.ChildNodes[iI].Attributes == null) continue;
				XmlAttribute xaType = parentNode.ChildNodes[iI].Attributes["VelnonorType"];
				if (xaType != null) 
				{
					if (xaType.Value == strType) return parentNode;
				}
				XmlNode xnRes = SearchVelnonorType(parentNode.ChildNodes[iI], strType);
				if (xnRes != null) return xnRes;
			}
			return null;
		}

		public System.Windows.Forms.ToolStripMenuItem MenuItem
		{
			get {return myMenuItem;}
		}
	}
}
