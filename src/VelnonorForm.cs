/*
 * Gives a VelnonorUC item its own window. Each constructor builds the base item first and then a
 * frmContainer around itself; the window is reached through Form and titled through
 * SetWindowTitle.
 */
using System.Windows.Forms;

namespace LorroZa
{
	public class VelnonorForm:VelnonorUC
	{
		/// <summary>
		/// Set in every constructor, only after the base constructor has run.
		/// </summary>
		private frmContainer myForm;

		public VelnonorForm(string strType,string strName, VelnonorItem fi):base(strType,strName,fi)
		{
			myForm=new frmContainer(this,false);
		}
		public VelnonorForm(string strType, VelnonorItem newParent, VelnonorItem baseItem) :base(strType,newParent,baseItem)
		{
			myForm=new frmContainer(this,false);
		}
		public VelnonorForm(VelnonorUC newItem):base(newItem)
		{
			// Only a wrapped VelnonorUC passes true to the container.
			myForm=new frmContainer(this,true);
		}
		public void SetWindowTitle(string strTitle)
		{
			if (myForm!=null) myForm.Text=strTitle;
		}
		public frmContainer Form
		{
			get {return myForm;}
		}
    }
}
