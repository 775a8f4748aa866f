/*
 * Wraps a named item as a list-view row with "Index" and "Value" columns, and keeps the value both
 * as displayed text and as a double. Writes go through the Value setter or the SetValue overloads,
 * which keep the text and the number in step. Each numeric read, and each read of Value, first
 * calls CheckUDP. CheckUDP counts elapsed seconds from FMng and, once the count passes 10, asks
 * FMng.UdpConn to fetch this variable by name. Local items skip that request.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;

namespace LorroZa
{
	public class VelnonorVar:VelnonorItem
	{		
		private ListViewItem.ListViewSubItem	myIndex;
		private ListViewItem.ListViewSubItem	myValue;
		private double							myDval;
		private int								myStatus;
		private uint							myOldSec;
		private bool							myLocal;
		/// <summary>
		/// Fixed "." decimal separator so text written by SetValue parses back in the Value setter
		/// whatever the current culture.
		/// </summary>
		private	System.Globalization.NumberFormatInfo myFormat;

		public VelnonorVar(string strFrmType, string strName, VelnonorItem fiParent):
			base(strFrmType, strName, fiParent)
		{
			myIndex	= new ListViewItem.ListViewSubItem();
			myValue	= new ListViewItem.ListViewSubItem();
			
			myIndex.Name	= "Index";
			myValue.Name	= "Value";

			ItemView.SubItems.Add(myIndex);
			ItemView.SubItems.Add(myValue);

			myFormat = new NumberFormatInfo();
			myFormat.NumberDecimalSeparator = ".";
			myFormat.NumberGroupSeparator = ",";

			myStatus	= 5;
			myOldSec	= 0;
			myDval		= 0;
			myLocal		= false;
		}

		public VelnonorVar(XmlNode pNode, VelnonorItem fiParent):
		base(pNode, fiParent)
		{
			myIndex	= new ListViewItem.ListViewSubItem();
			myValue	= new ListViewItem.ListViewSubItem();
			
			myIndex.Name	= "Index";
			myValue.Name	= "Value";

			ItemView.SubItems.Add(myIndex);
			ItemView.SubItems.Add(myValue);

			myFormat = new NumberFormatInfo();
			myFormat.NumberDecimalSeparator = ".";
			myFormat.NumberGroupSeparator = ",";

			myStatus	= 5;
			myOldSec	= 0;
			myDval		= 0;
			myLocal		= false;
		}

		private void CheckUDP()
		{
			if(!myLocal)
				if(FMng != null)
					if(FMng.UdpConn != null)
					{
						// myOldSec starts at 0, so the first read counts all of FMng.Seconds.
						// Example: status 5, Seconds 3 gives 8; a read at 6 gives 11, sends the
						// request and resets to 0.
						uint DifSec = FMng.Seconds - myOldSec; 
						if( DifSec != 0)
						{
							myOldSec = FMng.Seconds;
							// A negative status, set through UDPStatus, is only brought back to 0
							// here, without a request.
							if(myStatus < 0)
								myStatus = 0;
							else
								myStatus += (int)DifSec;
							if(myStatus > 10)
							{
								FMng.UdpConn.AddVarToUDP(ItemName);
								myStatus = 0;
							}
						}
					}

		}

		public void SetValue(string s)
		{
			Value = s;
		}

		public void SetValue(int i)
		{
			Value = Convert.ToString(i);
			myDval = i;
		}

		public void SetValue(float f)
		{
			Value = Convert.ToString(f, myFormat);
			myDval = f;
		}

		public void SetValue(double d)
		{
			Value = Convert.ToString(d, myFormat);
			myDval = d;
		}

		public int ToInt()
		{
			CheckUDP();
			return (int)myDval;
		}

		public float ToFloat()
		{
			CheckUDP();
			return Convert.ToSingle(myDval);	
		}

		public double ToDouble()
		{
			CheckUDP();
			return myDval;		
		}
		
		public string Id
		{
			get
			{
				return myIndex.Text;
			}
			set
			{
				myIndex.Text = value;
			}
		}

		public string Value
		{
			get
			{
				CheckUDP();
				return myValue.Text;
			}
			set
			{
				myValue.Text = value;
				// If the text does not parse, the shown text still changes but myDval keeps its
				// previous number.
				try
				{
					myDval = Convert.ToDouble(value, myFormat);
				}
				catch{}

			}
		}

		public int UDPStatus
		{
			get
			{
				return myStatus;
			}
			set
			{
				myStatus = value;
			}
		}
		public bool IsLocal
		{
			get
			{
				return myLocal;
			}
			set
			{
				myLocal = value;
			}
		}
	}
}
