/*
 * Keeps one node of a tree that is at once an XML element, a ListView row and an object on the
 * server. Its ListViewItem holds the name as subitem 0, the type as subitem 1 and every other
 * attribute as a named subitem; children sit in a list, and comments sit under a separate holder
 * item named "Comments". Trees are built from a file, a server reply or an XmlNode, where
 * NewXmlItem walks the nodes and builds each child through the manager when there is one. Items
 * share their parent's manager. SaveXml writes the tree back into the same XmlDocument, and the
 * Send methods turn an item into "VELNONOR.0..." commands. Items made by the copy constructor
 * share all state but never clear it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace LorroZa
{
    public class VelnonorItem
    {
        // adapter to real data format
        // and to each control

        private ListViewItem myName;
        /// <summary>
        /// myName is both the row shown in list views and the attribute store: subitem 0 (keyed
        /// "Name") holds the item name, myType is subitem 1 (keyed "Type"), and later subitems are
        /// attributes keyed by their own names.
        /// </summary>
        private ListViewItem.ListViewSubItem myType;

        /// <summary>
        /// Children, null until the first AddChild; it may hold items whose ItemParent is another
        /// item, which Clear and DelChild only unlist, never delete.
        /// </summary>
        private List<VelnonorItem> myList;
        /// <summary>
        /// Holder item whose children are this item's comments, each with an "Id" attribute equal
        /// to its position; created on first need.
        /// </summary>
        private VelnonorItem myComments;

        private VelnonorItem myParent;
        /// <summary>
        /// Passed from parent to child by every constructor that takes a parent; null for items
        /// built from an XmlNode without a parent.
        /// </summary>
        private VelnonorMngrs myFMng;
        /// <summary>
        /// Element this item was loaded from or last saved to; SaveXml swaps in a fresh element
        /// each time.
        /// </summary>
        private XmlNode myXmlNode;
        /// <summary>
        /// Read by SaveXml only when myXmlNode is null; set true by the name-and-type constructor
        /// and by a failed file load, and left at the default false by NewXmlItem.
        /// </summary>
        private bool mySaveInXml;
        /// <summary>
        /// True only for items from the copy constructor; Clear, ClearChilds and ClearComments then
        /// do nothing, so a view sharing another item's lists cannot empty them.
        /// </summary>
        private bool myIsCopy;





        /// <summary>
        /// Builds an item with no XmlNode; SaveXml later creates its element under the parent's.
        /// CheckName runs before myFMng is set, so renamings made here are never reported.
        /// </summary>
        public VelnonorItem(string newType, string newName, VelnonorItem newParent)
        {
            // CheckName for comment introduce '_' for the purpose
            if (newType != "#comment") newName = CheckName(newName);
            myName = new ListViewItem();
            myType = new ListViewItem.ListViewSubItem();
            myName.SubItems.Add(myType);
            // Subitem 0 is keyed "Name", so GetAttribute("Name") returns the item name.
            myName.Name = myName.SubItems[0].Name = "Name";
            myName.Text = newName;
            myType.Name = "Type";
            myType.Text = newType;
            myList = null;
            myComments = null;
            myXmlNode = null;
            mySaveInXml = true;
            if (newParent != null)
            {
                myParent = newParent;
                myFMng = myParent.FMng;
            }
            else
            {
                myParent = null;
                myFMng = null;
            }
            myIsCopy = false;
        }

        /// <summary>
        /// Builds the item and its whole subtree from pNode; with a null parent there is no
        /// manager, so every descendant is built as a plain VelnonorItem.
        /// </summary>
        public VelnonorItem(XmlNode pNode, VelnonorItem newParent)
        {
            NewXmlItem(pNode, newParent, false);
        }

        /// <summary>
        /// Every field is shared by reference, so children, comments and the ListViewItem are the
        /// same objects, and a change made through either item shows in both.
        /// </summary>
        public VelnonorItem(VelnonorItem newItem)
        {
            // only one VelnonorItem in two Contents
            // usefull for use/show same item in UCs
            // if used as parent in AddChild/Add Comment IsCopy is reseted
            myName = newItem.myName;
            myType = newItem.myType;
            myList = newItem.myList;
            myComments = newItem.myComments;
            myXmlNode = newItem.myXmlNode;
            mySaveInXml = newItem.mySaveInXml;
            myParent = newItem.myParent;
            myFMng = newItem.myFMng;
            myIsCopy = true;
        }
        //I don't say VelnonorItem(FMng,VelnonorResponse),
        //because there is not always a VelnonorResponse.
        public VelnonorItem(string strVelnonorResponse, VelnonorItem newParent)
        {
            // IsCopy to avoid recursive Delete
            myIsCopy = false;
            // newParent must not be null: its manager is read here, and LoadXmlStream reports
            // parse errors through it.
            myParent = newParent;
            myFMng = newParent.myFMng;
            // An empty view first, so an item whose response does not parse still has one.
            myName = new ListViewItem();
            myType = new ListViewItem.ListViewSubItem();
            myName.SubItems.Add(myType);
            // On success NewXmlItem rebuilds the view and marks the item "#root" unless the
            // reply's element has a Type attribute; on failure the item keeps the empty view, an
            // empty name and no XmlNode.
            LoadXmlStream(strVelnonorResponse);
        }


        //I don't say VelnonorItem(FMng,FileName), because there always is a FileName.
        public VelnonorItem(string strFileName, VelnonorMngrs newFMng)
        {
            // The manager is set first so that NewXmlItem builds children through it and the catch
            // can report through FMng.
            myFMng = newFMng;
            XmlDocument doc = new XmlDocument();
            XmlElement root = null;
            try
            {
                doc.Load(strFileName);
                root = doc.DocumentElement;
                XmlNode = root;
                // The document element becomes a parentless "#root" item; any exception while
                // loading or building falls to the catch, which rebuilds this item as an empty
                // "Root".
                NewXmlItem(doc.DocumentElement, null, true);
            }
            catch (Exception e)
            {
                myName = new ListViewItem();
                myType = new ListViewItem.ListViewSubItem();
                myName.Name = myName.SubItems[0].Name = "Name";
                myName.Text = "Root";
                myType.Name = "Type";
                myType.Text = "";
                myName.SubItems.Add(myType);
                myList = null;
                myComments = null;
                // The replacement tree is a new document holding a declaration and an empty Root
                // element.
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");
                doc.AppendChild(xmldecl);
                myXmlNode = doc.CreateElement("Root");
                doc.AppendChild(myXmlNode);

                mySaveInXml = true;
                // Only a missing file with a non-empty path is created on disk; other errors, such
                // as malformed XML, leave the new document in memory and are reported.
                if (e is System.IO.FileNotFoundException && strFileName != "")
                {
                    doc.Save(strFileName);
                    // Loaded back, so the document knows its file and SaveXmlToFile can find it.
                    doc.Load(strFileName);
                    myXmlNode = doc.DocumentElement;
                }
                else
                {
                    FMng.StatusMsg(ItemName, e.Message);
                }
            }
            myFMng = newFMng;
        }

        /// <summary>
        /// The finalizer does not run Delete: an item that is collected is in no list any more,
        /// and Delete works on the lists and windows of the UI thread.
        /// </summary>
        ~VelnonorItem()
        {
        }

        // check newName to be Xml Name compatible
        // return newName
        public string CheckName(string newName)
        {
            // Empty names and the literal "#comment" pass unchanged. Example: "1a b" becomes "_1a
            // b", then the space is replaced, giving "_1a_b".
            if (newName != "#comment" && newName != "")
            {
                // replace all '123' char in names with '_123' to avoid Xml Expection
                if(newName[0]>='0' && newName[0]<='9')
                {
                    newName = newName.Insert(0, "_");
                    if (FMng != null) FMng.StatusMsg(newName, "A name cannot start with a number");
                }
                // replace all Invalid chars in names with '_' to avoid Xml Expection
                for (int i = 0; i < newName.Length; i++)
                {
                    // Only ASCII letters, digits, '-' and '_' are kept, so letters such as 'é' are
                    // replaced too; Replace changes every occurrence of the offending character at
                    // once, so each distinct character is reported only once.
                    if (!(newName[i] == '-' || newName[i] == '_' ||
                        (newName[i] >= '0' && newName[i] <= '9') ||
                        (newName[i] >= 'A' && newName[i] <= 'Z') ||
                        (newName[i] >= 'a' && newName[i] <= 'z')))
                    {
                        if (FMng != null) FMng.StatusMsg(newName, "Invalid char:" + newName[i]);
                        newName = newName.Replace(newName[i], '_');
                    }
                }
            }
            return newName;
        }

        /// <summary>
        /// Rebuilds this item from a server reply, dropping the old child list without deleting its
        /// items; if LoadXml fails nothing is rebuilt and the message goes to FMng, so a manager is
        /// required.
        /// </summary>
        public void LoadXmlStream(string strVelnonorResponse)
        {
            // Parse a string (of the server response) into XML doc
            // The strings can have errors
            try
            {
                XmlDocument doc = new XmlDocument();
                // With pos > 0, a reply whose only newline is its first character is left whole.
                int pos = strVelnonorResponse.LastIndexOf('\n');
                // silently discard complementary status ON VELNONOR (string before \n)
                if (pos > 0)
                {
                    // Substring(pos) keeps the newline itself, so the tail tested for "VELNONOR" is
                    // the last line only; when it matches, the response is cut before that
                    // newline.
                    string myStr = strVelnonorResponse.Substring(pos);
                    if (myStr.Contains("VELNONOR")) strVelnonorResponse = strVelnonorResponse.Substring(0, pos);
                }
                // fix ini strings
                strVelnonorResponse = strVelnonorResponse.Replace("\t", ""); // un ini correcto no tiene tabs
                strVelnonorResponse = strVelnonorResponse.Replace("\0", "");// el ini puede tener NULL
                // Tabs and NUL characters are removed before parsing; XmlDocument.LoadXml rejects
                // a NUL, and a reply of only "a\nVELNONOR x" is reduced to "a".
                doc.LoadXml(strVelnonorResponse);
                // The element is taken whether or not the reply starts with a declaration.
                NewXmlItem(doc.DocumentElement, myParent, true);
            }
            catch (Exception e)
            {
                // if Xml is not OK don't send it to Velnonor, notify user
                FMng.StatusMsg(ItemName, e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the view and fields from pNode and recurses into its children. It does not set
        /// mySaveInXml, and with a null newParent it leaves myFMng as the caller set it.
        /// </summary>
        private void NewXmlItem(XmlNode pNode, VelnonorItem newParent, bool isRoot)
        {
            myName = new ListViewItem();
            myType = new ListViewItem.ListViewSubItem();
            myName.SubItems.Add(myType);
            myName.Name = myName.SubItems[0].Name = "Name";
            myName.Text = pNode.Name;
            myType.Name = "Type";
            myType.Text = "";
            if (pNode.Name == "#comment")
            {
                myName.Text = pNode.Value;
                myType.Text = "#comment";
            }
            // The root mark is set before attributes are read, so a Type attribute on the root
            // element replaces "#root".
            if (isRoot)
            {
                myType.Text = "#root";
            }
            myList = null;
            myComments = null;
            myXmlNode = pNode;
            myIsCopy = false;
            if (newParent != null)
            {
                myParent = newParent;
                myFMng = myParent.FMng;
            }
            else
            {
                // A root keeps the manager its constructor gave, so its children are built by it.
                myParent = null;
            }
            // Comment nodes have no Attributes collection, so they must not reach the loops below.
            if (pNode.Name == "#comment") return;  // no childs for comments

            // big CS for ini files
            // <Root xmlns="SE:VELNONOR.ParamFile.Document.1">
            for (int i = 0; i < pNode.Attributes.Count; i++)
            {
                if (pNode.Attributes[i].Name == "Type")
                {
                    myType.Text = pNode.Attributes[i].Value; // Type is only on myType (not ListView)
                }
                else
                {
                    // Attributes become subitems after Name and Type, in document order; SaveXml
                    // writes them back from subitem 1 on.
                    ListViewItem.ListViewSubItem subi = new ListViewItem.ListViewSubItem();
                    subi.Name = pNode.Attributes[i].Name;
                    subi.Text = pNode.Attributes[i].Value;
                    myName.SubItems.Add(subi);
                    if (pNode.Attributes[i].Name == "Name") subi.Name = "#Name";// Name matches the own Name (item Name)
                }
            }
            // Example: for <Cam><Gain>5</Gain><Roi><X>1</X></Roi></Cam>, Gain becomes the
            // attribute Gain="5" of Cam, and Roi becomes a child item with the attribute X="1".
            for (int i = 0; i < pNode.ChildNodes.Count; i++)
            {
                if (pNode.ChildNodes[i].Name != "#comment")
                {
                    // A child element with text alone becomes an attribute of this item; an element
                    // with no text or with elements of its own becomes a child item, built by the
                    // manager when there is one.
                    if (pNode.ChildNodes[i].InnerText != "" && pNode.ChildNodes[i].SelectSingleNode("*") == null)
                        SetAttribute(pNode.ChildNodes[i].Name, pNode.ChildNodes[i].InnerText);
                    else
                    {
                        // The manager's NewItem can return a subclass for the element; a null
                        // result is dropped by AddChild, so that element gets no item.
                        if (myFMng != null)
                            AddChild(myFMng.NewItem(pNode.ChildNodes[i], this));
                        else // no myFMng at this point has to be a copied Array item
                            AddChild(new VelnonorItem(pNode.ChildNodes[i], this));
                    }
                }
                else
                {
                    // The comment's Id comes from AddComment.
                    AddComment(new VelnonorItem(pNode.ChildNodes[i], this));
                }
            }
        }

        /// <summary>
        /// Copies item's children, comments and attributes into this item, which callers first
        /// build with item's type and name. Existing content is kept. Children are rebuilt as plain
        /// VelnonorItems without XmlNodes, and comments keep only their text.
        /// </summary>
        public void Clone(VelnonorItem item)
        {
            // childrens
            VelnonorItem newItem = null;
            for (int i = 0; i < item.Count; i++)
            {
                // Built with this item as parent, so the copies are owned here and a later Clear
                // or DelChild deletes them.
                newItem = new VelnonorItem(item[i].ItemType, item[i].ItemName, this);
                newItem.Clone(item[i]);
                AddChild(newItem);
            }
            // comments
            if (item.Comments != null)
            {
                // Reading Comments creates an empty holder on the source item when it had none.
                for (int i = 0; i < item.Comments.Count; i++)
                {
                    AddComment(new VelnonorItem("#comment", item.Comments[i].ItemName, this));
                }
            }
            // attributes
            for (int i = 1; i < item.AttributesCount; i++)
            { // i = 1, because Attribute 0 (Name) is already set
                // Subitem 1 is the type, keyed "Type", and is skipped together with any "Name"
                // key; a "#Name" attribute is copied under its own key.
                if (item.GetAttributeName(i) != "Name" && item.GetAttributeName(i) != "Type")
                { // Name is set and Type de not reset, so clone
                    SetAttribute(item.GetAttributeName(i), item.GetAttribute(i));
                }
            }
        }

        /// <summary>
        /// Clears the subtree, unregisters from the manager, then leaves the parent. The parent's
        /// DelChild unlists this item and, being its parent, calls Delete again; that second run
        /// repeats Clear and DelItem and stops because the item is no longer in the list.
        /// </summary>
        public virtual void Delete()
        {
            Clear();
            if (myFMng != null) myFMng.DelItem(this);
            if (myParent != null) myParent.DelChild(this);
        }
        //remove childs in UC list
        public void Clear()
        {
            if (!myIsCopy)
            {
                if (myList != null)
                {
                    // Walks backwards because each owned child's Delete calls this DelChild, which
                    // removes it from myList; removing index p only shifts later entries. Children
                    // owned elsewhere are then dropped by myList.Clear without being deleted.
                    for (int p = myList.Count - 1; p > -1; p--)
                    {
                        if (myList[p].ItemParent == this) myList[p].Delete();
                    }
                    myList.Clear();
                }
                if (myComments != null)
                {
                    // Comment items made in NewXmlItem and Clone have this item as parent, not the
                    // holder, so the holder's Clear only empties its list.
                    myComments.Clear();
                }
            }

        }

        /// <summary>
        /// Same as the child part of Clear; comments stay.
        /// </summary>
        public void ClearChilds()
        {
            if (!myIsCopy && myList != null)
            {
                for (int p = myList.Count - 1; p > -1; p--)
                {
                    if (myList[p].ItemParent == this) myList[p].Delete();
                }
                myList.Clear();
            }

        }

        /// <summary>
        /// Empties the comment list without deleting the comment items.
        /// </summary>
        public virtual void ClearComments()
        {
            if (!myIsCopy && myComments != null)
            {
                myComments.Clear();
            }
        }

        /// <summary>
        /// Appends without setting newItem's parent or checking for duplicates, and returns
        /// newItem's first position, so an item added twice reports its earlier index; null adds
        /// nothing and gives -1.
        /// </summary>
        public virtual int AddChild(VelnonorItem newItem)
        {
            if (newItem != null)
            {
                if (myList == null) myList = new List<VelnonorItem>();
                myList.Add(newItem);
                return myList.IndexOf(newItem);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// An item already present is moved: it is removed first, and index then counts in the
        /// shortened list. Example: [A, B, C] with InsertChild(0, C) gives [C, A, B] and returns 3,
        /// the count, not the position. An index past the end appends; a negative one makes Insert
        /// throw.
        /// </summary>
        public virtual int InsertChild(int index, VelnonorItem newItem)
        {
            if (newItem != null)
            {
                if (myList == null) myList = new List<VelnonorItem>();
                myList.Remove(newItem);                  // Make shure not duplicated
                if (index > myList.Count)
                {
                    myList.Add(newItem);
                }
                else
                {
                    myList.Insert(index, newItem);
                }
                return myList.Count;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Puts newItem after the first child whose name equals strAfter exactly, or at the front
        /// when strAfter is empty.
        /// </summary>
        public virtual int InsertChild(string strAfter, VelnonorItem newItem)
        {
            if (newItem != null)
            {
                if (strAfter == "") return InsertChild(0, newItem);
                else
                {
                    int i = -1;
                    do
                    {
                        i++;
                        // The new item goes just after the matching sibling.
                        if (this[i] != null && strAfter == this[i].ItemName) return InsertChild(i + 1, newItem);
                    }
                    while (i < Count);
                    // this[i] returns null once i reaches Count, so the loop looks one past the
                    // last child. Example: with children A and B and strAfter "X", i runs 0, 1, 2,
                    // and InsertChild(2) appends.
                    return InsertChild(i, newItem);
                }
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// The Id is the holder's count before adding, so Ids run 0, 1, 2 in order; the comment
        /// item's own parent stays as the caller set it.
        /// </summary>
        public virtual int AddComment(VelnonorItem newItem)
        {
            if (newItem != null)
            {
                if (myComments == null) myComments = new VelnonorItem("VelnonorItem", "Comments", this);
                newItem.SetAttribute("Id", myComments.Count.ToString());
                myComments.AddChild(newItem);
                return myComments.IndexOf(newItem);
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Returns true whenever the item was listed, but calls Delete only when this item is its
        /// parent; a merely shared item is just unlisted.
        /// </summary>
        public bool DelChild(VelnonorItem fiItem)
        {
            if (fiItem != null)
            {
                if (myList != null)
                {
                    if (myList.Remove(fiItem))
                    {
                        if (fiItem.ItemParent == this) fiItem.Delete();
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// iPos must not be negative, because the list indexer would throw.
        /// </summary>
        public bool DelChild(int iPos)
        {
            if (myList != null)
            {
                if (iPos < myList.Count)
                {
                    VelnonorItem velnonor = myList[iPos];
                    if (myList.Remove(velnonor))
                    {
                        if (velnonor.ItemParent == this) velnonor.Delete();
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Removes every child with exactly this name, deleting those owned here, and returns true
        /// if any went. The comparison is exact, unlike IndexOf(string), which trims trailing NULs.
        /// </summary>
        public bool DelChild(string strName)
        {
            bool resp = false;
            if (myList != null)
            {
                for (int i = myList.Count - 1; i > -1; i--)
                {
                    VelnonorItem velnonor = myList[i];
                    if (velnonor.ItemName == strName)
                    {
                        if (myList.Remove(velnonor))
                        {
                            if (velnonor.ItemParent == this) velnonor.Delete();
                            resp = true;
                        }
                    }
                }
            }
            return resp;
        }
        /// <summary>
        /// The holder's DelChild only unlists the comment, since the holder is not its parent;
        /// OrderComments then renumbers the rest, and Delete runs here when this item is the
        /// comment's parent.
        /// </summary>
        public virtual bool DelComment(VelnonorItem fiItem)
        {
            if (myComments != null)
            {
                int i = myComments.IndexOf(fiItem);
                if (i > -1)
                {
                    myComments.DelChild(i);
                    OrderComments(i);
                    if (fiItem.ItemParent == this) fiItem.Delete();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same steps as DelComment(item); a position out of range gives false.
        /// </summary>
        public virtual bool DelComment(int iPos)
        {
            if (myComments != null)
            {
                if (iPos > -1 && iPos < myComments.Count)
                {
                    VelnonorItem velnonor = myComments[iPos];
                    if (myComments.DelChild(velnonor))
                    {
                        OrderComments(iPos);
                        if (velnonor.ItemParent == this) velnonor.Delete();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matches the comment text through IndexOf(string), so trailing NULs in the stored text
        /// are ignored.
        /// </summary>
        public virtual bool DelComment(string strName)
        {
            if (myComments != null)
            {
                int i = myComments.IndexOf(strName);
                if (i > -1)
                {
                    VelnonorItem velnonor = myComments[i];
                    myComments.DelChild(i);
                    OrderComments(i);
                    if (velnonor.ItemParent == this) velnonor.Delete();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites Ids from pos on to match positions. Example: with Ids 0, 1, 2, deleting
        /// position 1 moves the last comment to position 1, and its Id becomes "1".
        /// </summary>
        private void OrderComments(int pos)
        {
            if (myComments != null)
            {
                for (int i = pos; i < myComments.Count; i++)
                {
                    myComments[i].SetAttribute("Id", i.ToString());
                }
            }
        }

        /// <summary>
        /// Steps through direct children of one type: iStart is moved past each match, so calls
        /// that reuse one variable return successive matches. Example: for types A, B, A and iStart
        /// 0, the calls give child 0 (iStart 1), then child 2 (iStart 3), then null with iStart
        /// still 3.
        /// </summary>
        public VelnonorItem GetNextChildByType(string strType, ref int iStart)
        {
            if (myList != null)
            {
                for (int i = iStart; i < myList.Count; i++)
                {
                    if (myList[i].ItemType == strType)
                    {
                        iStart = i + 1;
                        return myList[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search in document order, starting with this item; each child's type is
        /// tested before its subtree is searched, and the first match wins.
        /// </summary>
        public VelnonorItem FindSubChildByType(string strType)
        {
            if (strType == ItemType) return this;
            else
            {
                if (myList != null)
                {
                    for (int i = 0; i < myList.Count; i++)
                    {
                        if (myList[i].ItemType == strType)
                        {
                            return myList[i];
                        }
                        VelnonorItem velnonor = myList[i].FindSubChildByType(strType);
                        if (velnonor != null) return velnonor;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same search, by exact name.
        /// </summary>
        public VelnonorItem FindSubChild(string strName)
        {   // I think search text in all childs is better than same Type
            if (strName == ItemName) return this;
            else
            {
                if (myList != null)
                {
                    for (int i = 0; i < myList.Count; i++)
                    {
                        if (myList[i].ItemName == strName)
                        {
                            return myList[i];
                        }
                        VelnonorItem velnonor = myList[i].FindSubChild(strName);
                        if (velnonor != null) return velnonor;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Lists the names of all descendants depth-first, each after a newline, without this
        /// item's own name. Example: children A (with child B) and C give "\nA\nB\nC"; no children
        /// give "".
        /// </summary>
        public string ListAllChildren()
        {
            string strOut = "";
            for (int i = 0; i < Count; i++)
            {
                strOut += "\n" + this[i].ItemName;
                strOut += this[i].ListAllChildren();
            }
            return strOut;
        }

        /// <summary>
        /// Descends through every child, matching or not, and lists only the names of the given
        /// type, in the same format.
        /// </summary>
        public string ListAllChildrenByType(string strType)
        {
            string strOut = "";
            for (int i = 0; i < Count; i++)
            {
                if (this[i].ItemType == strType)
                {
                    strOut += "\n" + this[i].ItemName;
                }
                strOut += this[i].ListAllChildrenByType(strType);
            }
            return strOut;
        }


        public int IndexOf(VelnonorItem fiItem)
        {
            if (myList != null)
            {
                return myList.IndexOf(fiItem);
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// new char[1] holds one NUL, so trailing NULs are trimmed from each child's name before
        /// the exact comparison, while strName is not trimmed; a child named "Cam\0" matches "Cam".
        /// </summary>
        public int IndexOf(string strName)
        {
            if (myList != null)
            {
                for (int i = 0; i < myList.Count; i++)
                {
                    if (myList[i].ItemName.TrimEnd(new char[1]) == strName)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Finds the first child with an attribute under newSub's key and the same text; the key
        /// lookup ignores case, the text comparison does not.
        /// </summary>
        public int IndexOf(ListViewItem.ListViewSubItem newSub)
        {
            if (myList != null)
            {
                ListViewItem.ListViewSubItem sub = null;
                for (int i = 0; i < myList.Count; i++)
                {
                    sub = myList[i].ItemView.SubItems[newSub.Name];
                    if (sub != null)
                    {
                        if (sub.Text == newSub.Text)
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        // L1 = myName = Name attribute list = ListView
        // sometimes we need acces Node Attributes from item (we are here)
        public string GetAttribute(string strAttrName)
        {
            string strResp = "";
            // The key lookup returns the first subitem with that key, ignoring case, or null; a
            // missing attribute and an empty one both give "".
            ListViewItem.ListViewSubItem subi = myName.SubItems[strAttrName];
            if (subi != null) strResp = subi.Text;
            return strResp;
        }

        /// <summary>
        /// Index 0 is the item name and 1 its type; an index past the end gives "", and a negative
        /// one throws.
        /// </summary>
        public string GetAttribute(int i)
        {
            string strResp = "";
            if (i >= myName.SubItems.Count) return strResp;
            ListViewItem.ListViewSubItem subi = myName.SubItems[i];
            strResp = subi.Text;
            return strResp;
        }

        public string GetAttributeName(int i)
        {
            string strResp = "";
            if (i >= myName.SubItems.Count) return strResp;
            ListViewItem.ListViewSubItem subi = myName.SubItems[i];
            strResp = subi.Name;
            return strResp;
        }

        public void DelAttribute(string strAttrName)
        {
            ListViewItem.ListViewSubItem subi = myName.SubItems[strAttrName];
            if (subi != null) myName.SubItems.Remove(subi);
        }

        /// <summary>
        /// Updates the first subitem with that key or appends a new one. Since the name and type
        /// are subitems keyed "Name" and "Type", setting those keys changes the name without
        /// CheckName, or changes the type.
        /// </summary>
        public void SetAttribute(string strAttrName, string strAttrText)
        {
            ListViewItem.ListViewSubItem subi = myName.SubItems[strAttrName];
            if (subi != null)
            {
                subi.Text = strAttrText;
            }
            else
            {
                myName.SubItems.Add(strAttrText).Name = strAttrName;
            }
        }

        /// <summary>
        /// Sorts the children by name, recursively. For each sorted name, this[name] finds the
        /// first remaining child with that name; it is ordered, cloned into a fresh item and then
        /// deleted, so a second child with the same name is found on the next pass. The clones are
        /// plain VelnonorItems without XmlNodes and are appended only after all old children are
        /// gone.
        /// </summary>
        public void OrderChildren()
        {
            // Método para ordenar alfabéticamente los items
            List<string> l = new List<string>();
            for (int i = 0; i < Count; i++) l.Add(this[i].ItemName);
            // The default string comparer sorts by the current culture.
            l.Sort();

            List<VelnonorItem> ll = new List<VelnonorItem>();
            for (int i = 0; i < l.Count; i++)
            {
                VelnonorItem velnonor = this[l[i]];
                velnonor.OrderChildren();
                VelnonorItem newf = new VelnonorItem(velnonor.ItemType, velnonor.ItemName, velnonor.ItemParent);
                newf.Clone(velnonor);
                DelChild(velnonor); // frees item memory
                ll.Add(newf); // so keep a copy
            }
            for (int i = 0; i < ll.Count; i++)
                AddChild(ll[i]);
        }

        /// <summary>
        /// Writes this item into its XmlDocument as a new element named ItemName and returns it:
        /// children first when asked for, then comments as XML comments, then attributes.
        /// </summary>
        public virtual XmlNode SaveXml(bool withChildren)
        {
            XmlDocument doc;
            if (myXmlNode != null)
            {
                doc = myXmlNode.OwnerDocument;
                XmlElement myNewNode = doc.CreateElement(ItemName);
                if (withChildren)
                {
                    for (int i = 0; i < Count; i++)
                    {
                        // Each child's SaveXml first places its element under the child's current
                        // parent node; AppendChild then moves it from there into myNewNode.
                        myNewNode.AppendChild(this[i].SaveXml(true));
                    }
                }
                if (myComments != null)
                {
                    for (int i = 0; i < myComments.Count; i++)
                    {
                        myNewNode.AppendChild(doc.CreateComment(myComments[i].ItemName));
                    }
                }
                for (int i = 1; i < myName.SubItems.Count; i++)
                { // i = 1, because Attribute 0 (Name) is already set
                    // The type is skipped only when it is the root mark: a type "Camera" is
                    // written as Type="Camera", while "#root" is left out.
                    if (myName.SubItems[i].Name != "Type" || myName.SubItems[i].Text != "#root")
                    {
                        string AttName = myName.SubItems[i].Name;
                        if (myName.SubItems[i].Name == "#Name") AttName = "Name";
                        XmlAttribute newatt = doc.CreateAttribute(AttName);
                        newatt.Value = myName.SubItems[i].Text;
                        myNewNode.Attributes.Append(newatt);
                    }
                }
                XmlNode parent = myXmlNode.ParentNode;
                // An element still in a tree is replaced where it stands, keeping sibling order; a
                // detached one is appended under the parent item's node, or, when that parent has
                // no node, swapped at document level.
                if (parent != null)
                {
                    parent.ReplaceChild(myNewNode, myXmlNode);
                }
                else
                {
                    parent = myParent.XmlNode;
                    if (parent != null)
                    {
                        parent.AppendChild(myNewNode);
                    }
                    else doc.ReplaceChild(myNewNode, myXmlNode);
                }
                myXmlNode.RemoveAll();
                myXmlNode = myNewNode;
            }
            else
            {
                // An item without an element needs a parent item. With a parent element and
                // SaveInXml, it gets an empty element appended there, otherwise one in a new
                // document of its own; the recursive call then fills it through the branch above.
                if (myParent.XmlNode != null && mySaveInXml)
                { // Is and Array or has a parent (SaveInXml
                    doc = myParent.XmlNode.OwnerDocument;
                    myXmlNode = doc.CreateElement(ItemName);
                    myParent.XmlNode.AppendChild(myXmlNode);
                }
                else
                {
                    doc = new XmlDocument();
                    myXmlNode = doc.CreateElement(ItemName);
                    doc.AppendChild(myXmlNode);
                }
                SaveXml(withChildren);
            }
            return myXmlNode;
        }

        /// <summary>
        /// Returns the saved element's markup; as a side effect the item gets or refreshes its
        /// XmlNode.
        /// </summary>
        public string SaveXmlToStream(bool withChildren)
        {
            return SaveXml(withChildren).OuterXml;
        }

        /// <summary>
        /// Saves the whole owning document, not just this subtree, to the path in BaseURI. Only
        /// documents read with Load have one; for others BaseURI is empty and new Uri throws.
        /// </summary>
        public void SaveXmlToFile()
        {
            SaveXml(true);
            XmlDocument doc = XmlNode.OwnerDocument;
            doc.Save(new Uri(doc.BaseURI).LocalPath);
        }

        /// <summary>
        /// Does nothing here; VelnonorUC passes the response to its control.
        /// </summary>
        public virtual void DecodeResponse(string strId, string strResponse)
        {
        }
        public void SendCommand(string cId, string strCommand)
        {
            // Commands have the form "VELNONOR.0.<name>.<command>", e.g. "VELNONOR.0.Cam1.save".
            string strCom = "VELNONOR.0." + myName.Text + "." + strCommand;
            // The name goes out as stored; cId tags the command, as "reload" and "save" do below.
            myFMng.FComm.SendCommand(myName.Text, cId, strCom);
        }

        /// <summary>
        /// Example: type "Camera" and name "Cam1" under "Root" give "VELNONOR.0.Root.new Camera
        /// Cam1" with id "create". Needs a parent and a manager.
        /// </summary>
        public void SendCreate()
        {
            FMng.FComm.SendCommand(ItemName, "create", "VELNONOR.0." + ItemParent.ItemName + ".new " + ItemType + " " + ItemName);
        }
        /// <summary>
        /// An item with no element is created on the server first. Then, when the Save attribute is
        /// missing or empty, the whole subtree is sent as "reload.buffer &lt;xml&gt;"; an item with
        /// a Save value sends nothing more.
        /// </summary>
        public void SendChanges()
        { // OBJECT CHANGE FROM XML
            if (myXmlNode == null) SendCreate();
            if (GetAttribute("Save") == "")
            { // is an array element or comment that don't have config XML
                SendCommand("reload", "reload.buffer " + SaveXmlToStream(true));
            }
        }

        /// <summary>
        /// A non-empty Save attribute hands saving to the manager's SaveConfig; otherwise the
        /// server gets "VELNONOR.0.&lt;name&gt;.save".
        /// </summary>
        public void SendSave()
        { // save the server config into it's file
            if (GetAttribute("Save") != "")
            { // is config item (@Save = object.RootConfig in XML)
                FMng.SaveConfig();
            }
            else
            {
                SendCommand("save", "save");
            }
        }

        /// <summary>
        /// A position out of range gives null instead of throwing, which InsertChild(string) relies
        /// on.
        /// </summary>
        public VelnonorItem this[int index]
        {
            get
            {
                if (myList != null)
                {
                    if (index > -1 && myList.Count > index)
                    {
                        return myList[index];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// First child whose NUL-trimmed name equals findStr, or null.
        /// </summary>
        public VelnonorItem this[string findStr]
        {
            get
            {
                if (myList != null)
                {
                    int i = IndexOf(findStr);
                    if (i > -1)
                    {
                        return myList[i];
                    }
                }
                return null;
            }
        }

        // quick read only properties
        public int Count
        {
            get
            {
                if (myList != null)
                {
                    return myList.Count;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Creates the holder when it is missing, so it never returns null.
        /// </summary>
        public VelnonorItem Comments
        {
            get
            {
                if (myComments == null) myComments = new VelnonorItem("VelnonorItem", "Comments", this);
                return myComments;
            }
        }
        /// <summary>
        /// Counts the name and type subitems too, so a plain item reports 2, and its attributes
        /// start at index 2.
        /// </summary>
        public int AttributesCount
        {
            get
            {
                if (myName != null)
                {
                    return myName.SubItems.Count;
                }
                else
                {
                    return 0;
                }
            }
        }
        public VelnonorMngrs FMng {
            get { return myFMng; }
            set { myFMng = value; }
        }
        public string ItemName
        {
            get
            {
                string strResp = "";
                if (myName != null) strResp = myName.Text;
                return strResp;
            }
            set
            {
                // Names of non-comment items go through CheckName, so setting "1a" stores "_1a".
                if (myType.Text == "#comment")
                    myName.Text = value;
                else
                    myName.Text = CheckName(value);
            }
        }
        public string ItemType
        {
            get
            {
                return myType.Text;
            }
            set
            {
                myType.Text = value;
            }
        }
        /// <summary>
        /// Setting the parent does not move the item between child lists, but the ownership checks
        /// in Clear and DelChild follow this value.
        /// </summary>
        public VelnonorItem ItemParent
        {
            get
            {
                return myParent;
            }
            set
            {
                myParent = value;
            }
        }
        /// <summary>
        /// Changing this row's subitems changes the item's attributes.
        /// </summary>
        public ListViewItem ItemView
        {
            get
            {
                return myName;
            }
        }
        public XmlNode XmlNode
        {
            get { return myXmlNode; }
            set { myXmlNode = value; }
        }
        public bool HasXmlNode
        {
            get { return myXmlNode != null; }
        }
        public bool SaveInXml
        {
            get { return mySaveInXml; }
            set { mySaveInXml = value; }
        }
    }

}
