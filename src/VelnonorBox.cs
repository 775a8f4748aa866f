/*
 * Builds a box variable from a configuration item. It looks up a template under "Boxes" by the
 * item's "#Name" attribute and copies that template's Points, Label and Inputs parts in as
 * children. It then fills each input's DisplayName and InOut from matching FMng.TCatInputs
 * entries. DisplayBox creates the control only when a template was found. SetStatus stores the
 * value and repaints that control if it exists.
 */
using System;


namespace LorroZa
{
	public class VelnonorBox:VelnonorVar
	{
		private VelnonorItem myLabel,myPoints,myInputs;
		private ucBox myBox=null;
		private VelnonorItem boxTemplate=null;

		public VelnonorBox(VelnonorItem boxItem,VelnonorItem fiParent):base(boxItem.ItemType,boxItem.ItemName,fiParent)
		{
			string tName=boxItem.GetAttribute("#Name");
			VelnonorItem boxTypes=FMng.Templates["Boxes"];
			if(boxTypes!=null) boxTemplate=boxTypes[tName];
			if(boxTemplate!=null)ReadTemplate(boxTemplate);
			// Must run after ReadTemplate: without a template Inputs part, boxInputs stays null
			// and this returns at once.
			SetInputNames();
		}

		private void ReadTemplate(VelnonorItem tType)
		{
			VelnonorItem templatePart=tType["Points"];
			if (templatePart!=null)
			{
				myPoints=new VelnonorItem("tPoints",templatePart.ItemName,this);
				myPoints.Clone(templatePart);
				this.AddChild(myPoints);
			}
			templatePart=tType["Label"];
			if (templatePart!=null)
			{
				myLabel=new VelnonorItem("tLabel",templatePart.ItemName,this);
				myLabel.Clone(templatePart);
				this.AddChild(myLabel);
			}
			templatePart=tType["Inputs"];
			if (templatePart!=null)
			{
				myInputs=new VelnonorItem("tInputs",templatePart.ItemName,this);
				myInputs.Clone(templatePart);
				this.AddChild(myInputs);
			}
		}

		public bool DisplayBox()
		{
			if(boxTemplate!=null)
			{
				myBox=new ucBox(this);
				myBox.Visible=true;
				return true;
			}
			else
			{
				return false;
			}
		}

		public void SetInputNames()
		{
			if (boxInputs==null) return;
			for (int i=0;i<boxInputs.Count;i++)
			{
				for (int j=0;j<FMng.TCatInputs.Count;j++)
				{
					string boxName=FMng.TCatInputs[j].GetAttribute("BoxName");
					string chanName=FMng.TCatInputs[j].GetAttribute("InputChannel");
					// A match needs BoxName equal to this item's name and InputChannel equal to
					// the input's TcatName; if several entries match, the last one wins.
					if (boxName==this.ItemName && chanName==boxInputs[i].GetAttribute("TcatName"))
					{
						boxInputs[i].SetAttribute("DisplayName", FMng.TCatInputs[j].ItemName);
						boxInputs[i].SetAttribute("InOut", FMng.TCatInputs[j].GetAttribute("InOut"));
					}
				}
			}
		}

		public void SetStatus(Int64 i)
		{
			base.SetValue((float)i);
			// The value is stored above even without a control, which exists only after DisplayBox
			// returned true.
			if(myBox==null)return;
			myBox.status=i;
			myBox.Invalidate();
		}

		public ucBox Box{get{return myBox;}}
		public VelnonorItem boxPoints{get{return myPoints;}}
		public VelnonorItem boxLabel{get{return myLabel;}}
		public VelnonorItem boxInputs{get{return myInputs;}}

	}
}
