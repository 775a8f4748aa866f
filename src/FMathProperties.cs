/*
 * Holds an editable copy of one calculation item's properties. InitProperties must run first. It
 * fills the working fields from the item, splits the item's attributes into parameters and inputs,
 * and copies its comments into MultiList. Edits go to that copy through the properties.
 * EnableApply compares the copy with the item to tell whether anything differs, and CheckChanges
 * writes the copy back and reports what kind of change it made. The comment text lives on a
 * separate entry under FMng.CalcPos, keyed by the item name.
 */
using System;
using System.Windows.Forms;

namespace LorroZa
{
	public class FMathProperties : VelnonorItem
	{
		private string		myItemName;
		private string		myFileName;
		/// <summary>
		/// The item being edited; it stays unchanged until CheckChanges writes the copy back to it.
		/// </summary>
		private	VelnonorItem	myItem;
		private	VelnonorItem	myInputs;
		private	VelnonorLog		myMultiList;
		private	VelnonorItem	myParameters;
		private	VelnonorItem	myPosItem;
		private string		myComment;
		
		
		public FMathProperties(string strName, VelnonorItem fiParent) 
			: base("MathProperties", strName, fiParent) 
		{
			myItemName = "";
			myFileName = "";
			myComment = "";
			
			myInputs = new VelnonorItem("VelnonorItem", "Inputs", this);
			myParameters = new VelnonorItem("VelnonorItem", "Parameters", this);
			myMultiList = new VelnonorLog("VelnonorLog", "MultiList", this);
		}
		
		public void InitProperties(VelnonorItem newItem)
		{
			myInputs.Clear();
			myParameters.Clear();
			myMultiList.Clear();
			myComment = "";
			
			myItem = newItem;
			myItemName = newItem.ItemName;
			myFileName = newItem.GetAttribute("XMLFile");
			
			myMultiList.Comments.Clone(myItem.Comments);
			myMultiList.LoadVarsIndex();
			
			// Attributes whose names start with an underscore become parameters, and all others
			// except Name, Type and XMLFile become inputs, each as a VelnonorVar holding the
			// current value.
			for(int i=0; i<myItem.AttributesCount; i++) {
				if(myItem.GetAttributeName(i) == "Name" || myItem.GetAttributeName(i) == "Type" 
				   || myItem.GetAttributeName(i) == "XMLFile") { // Not interesting
					continue;
				}
				if(myItem.GetAttributeName(i).StartsWith("_")) { // Is a Parameter!
					VelnonorVar par = new VelnonorVar("VelnonorVar", myItem.GetAttributeName(i), myParameters);
					par.SetValue(myItem.GetAttribute(i));
					myParameters.AddChild(par);
				} else { // Is an input
					VelnonorVar inp = new VelnonorVar("VelnonorVar", myItem.GetAttributeName(i), myInputs);
					inp.SetValue(myItem.GetAttribute(i));
					myInputs.AddChild(inp);
				}
			}
			
			// The comment text comes from the first comment of the CalcPos entry with the same
			// name, so myComment stays empty if there is no such entry or it has no comments.
			if(FMng.CalcPos != null) {
				myPosItem = FMng.CalcPos[myItemName];
				if(myPosItem != null) { // There exists an comment object for the calculation object
					if(myPosItem.Comments.Count > 0) {
						myComment = myPosItem.Comments[0].ItemName;
					}
				}
			}
		}
		
		public bool EnableApply()
		{
			if(myItemName == "") return false; // Nothing initialized: disable apply
			if(myItemName != myItem.ItemName) return true;
			if(myFileName != myItem.GetAttribute("XMLFile")) return true;
			// Comparing the counts first lets the comment loop below index both lists up to
			// myItem.Comments.Count without running past the end of MultiList.
			if(myItem.Comments.Count != myMultiList.Comments.Count) return true;
			
			bool changed = false;
			
			int i=0;
			while(!changed && i<myParameters.Count) {
				if(((VelnonorVar)myParameters[i]).Value != myItem.GetAttribute(myParameters[i].ItemName)) {
					changed = true;
				}
				i++;
			}
			
			i=0;
			while(!changed && i<Inputs.Count) {
				if(((VelnonorVar)Inputs[i]).Value != myItem.GetAttribute(Inputs[i].ItemName)) {
					changed = true;
				}
				i++;
			}
			
			i=0;
			while(!changed && i<myItem.Comments.Count) {
				if(myMultiList.Comments[i].ItemName != myItem.Comments[i].ItemName) {
					changed = true;
				}
				i++;
			}	
			return changed;
		}
		
		public int CheckChanges()
		{
			// Return codes: 0 means the new name clashes and nothing is written; 1 means an
			// existing item kept its name; 3 means it was renamed; 2 means a new item. For
			// example, an item with an empty name that is given a name gets 3 and then 2.
			int ret = 1; // Nothing changed
			string oldName = myItem.ItemName;
			
			if(myItemName != oldName) {
				if(FMng.VelnonorVars[myItemName] != null) {
					MessageBox.Show(myItemName + " - Name already in use!");
					return 0; // ERROR! New name already in use: Do not apply any changes and stop working
				}
				
				// The CalcPos entry is found by the old name, so it is renamed along with the item
				// to stay linked to it.
				VelnonorItem comment = FMng.CalcPos[oldName];
				if(comment != null) {
					comment.ItemName = myItemName;
				}
				
				myItem.ItemName = myItemName;
				// myItemName takes the name as the item holds it, so a second call finds them equal.
				myItemName = myItem.ItemName;
				ret = 3; // Name changed
			}
			
			// An empty old name marks an item not yet placed in its parent, so it is added here.
			if(oldName == "") { // New Element: Add it to VelnonorItems in the right place
				myItem.ItemParent.AddChild(myItem);
				ret = 2; // New element
			}
			
			// Write the new values to the object
			for(int i=0; i<myParameters.Count; i++) {
				myItem.SetAttribute(myParameters[i].ItemName, ((VelnonorVar)myParameters[i]).Value);
			}
			for(int i=0; i<Inputs.Count; i++) {
				myItem.SetAttribute(Inputs[i].ItemName, ((VelnonorVar)Inputs[i]).Value);
			}
			// The comments are replaced as a whole by the edited list rather than merged.
			myItem.ClearComments();
			myItem.Comments.Clone(myMultiList.Comments);
			
			return ret;
		}
		
		public string		MathItemType	{get {return myItem.ItemType;}}
		public string		MathItemName	{get {return myItemName;} set {myItemName = value;}}
		public string		MathFileName 	{get {return myFileName;} set {myFileName = value;}}
		public VelnonorItem		Parameters		{get {return myParameters;}}
		public VelnonorItem		Inputs			{get {return myInputs;}}
		public VelnonorItem		MultiList		{get {return myMultiList;}}
		public VelnonorItem		PosItem			{get {return myPosItem; }}
		public VelnonorItem     Item            {get {return myItem;}}
		

		
		public string MathComment         {
			get {return myComment;} 
			set {
					myComment = value;
					
					// Setting a comment on an item with no CalcPos entry creates one at scale 10
					// and position 10,10, named after the current edited name.
					if(myPosItem == null) { // New comment object
						myPosItem = new VelnonorItem(myItem.ItemType, myItemName, FMng.CalcPos);
						myPosItem.SetAttribute("Scale", "10");
						myPosItem.SetAttribute("xPos", "10");
						myPosItem.SetAttribute("yPos", "10");
						FMng.CalcPos.AddChild(myPosItem);
					}
					
					if(myPosItem.Comments.Count == 0) {
						myPosItem.AddComment(new VelnonorItem("#comment", myComment, myPosItem));
					}
					// This runs even right after AddComment, which already set the same text, so
					// an existing first comment is always overwritten.
					myPosItem.Comments[0].ItemName = myComment;
				}
		}
	
	}
}
