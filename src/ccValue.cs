/*
 * Shows the value of a named variable as text and tracks an alarm level driven by a second
 * variable. Both variables are looked up by name in FMng's local or global table on LoadProperties
 * and again on RefreshWindow. UpdateGraph reads the value, formats it by format type (plain
 * decimals, a clock already in HHMMSS form, or seconds shown as a clock) into VarStringValue, and
 * sets the alarm level. Blink swaps fore and back colors while an alarm is active, and the swap is
 * undone when the alarm clears or the control closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace LorroZa
{
	public class ccValue : ccItem
	{
		VelnonorVar myVar;
		string myVarName;
		string myVarAlias;
		bool myVarLocal;
		/// <summary>
		/// 0 = decimal number, 1 = HHMMSS/HHMM number shown as a clock, 2 = seconds shown as a
		/// clock.
		/// </summary>
		int myVarFormatType;
		string myDecFormat;
		int myDecNumber;
		double myDoubleValue;
		string myStringValue;

		/// <summary>
		/// 0 = none, 1 = alarm, 2 = alarm with AlarmSnd set; reported through GetAlarm.
		/// </summary>
		int myAlarm;
		VelnonorVar myAlarmVar;
		string myAlarmVarName;
		bool myAlarmVarLocal;
		bool myAlarmSnd;

		/// <summary>
		/// True while fore and back colors are swapped by Blink.
		/// </summary>
		bool myBlinked;

		private ToolStripMenuItem variableMenu;
		private ToolStripMenuItem variableEditMenu;
		private ToolStripSeparator sep2Menu;
		private IContainer components = null;

		public ccValue()
		{
			InitializeComponent();
		}

		public ccValue(VelnonorUC fi, VelnonorItem baseItem) : base(fi, baseItem)
		{
			InitializeComponent();

			myVar      = null;
			myAlarmVar = null;
			myDoubleValue = 0;
			myStringValue = "";

			myAlarm = 0;
			myAlarmSnd = false;

			myBlinked  = false;
		}

	public override void RefreshWindow()
	{
		base.RefreshWindow();

		// Variables are looked up again by name so later updates read the current table entries.
		if (myVarLocal) myVar = (VelnonorVar)FMng.LocalVars[myVarName];
		else            myVar = (VelnonorVar)FMng.VelnonorVars[myVarName];

		if (myAlarmVarLocal) myAlarmVar = (VelnonorVar)FMng.LocalVars[myAlarmVarName];
		else                 myAlarmVar = (VelnonorVar)FMng.VelnonorVars[myAlarmVarName];									
		}

		#region Funciones de Update
		private void UpdateNoFound()
		{
			// Placeholder when the variable is not found; it keeps the shape of the normal text.
			// With two decimals it is "-.--"; clock formats give "--:--".
			myStringValue = "-";

			switch (myVarFormatType)
			{
				case 1:
					myStringValue += "-:--";
					break;
				case 2:
					myStringValue += "-:--";
					break;
				default:					
					if (myDecNumber > 0)
					{
						myStringValue += ".";
						for (int i = 0 ; i < myDecNumber ; i++) myStringValue += "-";															
					}
				break;
			}
		}

		private void UpdateNormal()
		{
			// Uses the pattern built by VarDecNumber, for example "0.00".
			myStringValue = myDoubleValue.ToString(VarDecFormat);
		}

		private void UpdateClockUTC()
		{
			// The value already holds the digits. 123456 becomes "12:34:56" and 945 becomes
			// "09:45".
			if (myDoubleValue >= 10000)
			{
				myStringValue = myDoubleValue.ToString("00:00:00");
			}
			else
			{
				myStringValue = myDoubleValue.ToString("00:00");
			}
		}

		private void UpdateClockSec()
		{
			double d = myDoubleValue;
			int mins, hours, secs;

			// Splits seconds into hours, minutes and seconds, then packs them as digits for the
			// clock pattern. 3725 gives 62 minutes, 1 hour, 5 seconds, then 2 minutes, so 10205
			// becomes "01:02:05"; 125 becomes "02:05".
			mins  = (int)(d / 60);
			hours = (mins   / 60);
			secs  = (int)(d -  (mins * 60));
			mins  -= hours * 60;

			if (hours > 0)
			{
				d = hours * 10000 + mins * 100 + secs;
				myStringValue = d.ToString("00:00:00");
			}
			else
			{
				d = mins * 100 + secs;
				myStringValue = d.ToString("00:00");
			}
		}
		#endregion

		public override void OnClose()
		{
			// An odd number of Blink calls leaves the colors swapped, so one more call restores
			// them before closing.
			if (myBlinked) Blink();
			base.OnClose();
		}

		public override void UpdateGraph()
		{
			base.UpdateGraph();

			if (myVar != null)
			{
				myDoubleValue = myVar.ToDouble();

				switch (myVarFormatType)
				{
					case 1:
						UpdateClockUTC();
						break;
					case 2:
						UpdateClockSec();
						break;
					default:
						UpdateNormal();
						break;
				}				

				if (myAlarmVar != null)
				{
					// Any positive alarm variable raises the alarm. When it drops, the level is
					// cleared and swapped colors are restored.
					if (myAlarmVar.ToInt() > 0)
					{					
						if (myAlarmSnd)
							myAlarm = 2;
						else
							myAlarm = 1;
					}
					else
					{
						myAlarm = 0;
						if (myBlinked) Blink();
					}
				}
				else
				{
					myAlarm = 0;
					if (myBlinked) Blink();                
				}
			}
			else
			{
				UpdateNoFound();
			}
		}

		public override void LoadProperties()
		{
			base.LoadProperties();
						
			myVarName      = UCProperties.GetAttribute("VarName");
			myVarAlias     = UCProperties.GetAttribute("VarAlias");
			myAlarmVarName = UCProperties.GetAttribute("AlarmVar");

			string sFormatType = UCProperties.GetAttribute("VarFormatType");
			string sDecimals   = UCProperties.GetAttribute("VarDecimals");
			string sAlarmSnd   = UCProperties.GetAttribute("AlarmSnd");

			// Parsed without FMng.Format; missing attributes give 0 or false.
			if (sFormatType != "") myVarFormatType = Convert.ToInt32(sFormatType);
			else                   myVarFormatType = 0;

			// Goes through the property so the decimal pattern is rebuilt.
			if (sDecimals != "") VarDecNumber = Convert.ToInt32(sDecimals);
			else                 VarDecNumber = 0;

			if (sAlarmSnd != "") myAlarmSnd = Convert.ToInt32(sAlarmSnd) != 0;
			else                 myAlarmSnd = false;

			// Only the exact text "1" selects the local table.
			myVarLocal       = (UCProperties.GetAttribute("VarLocal") == "1");
			myAlarmVarLocal  = (UCProperties.GetAttribute("AlarmLocal") == "1");

			if (myVarLocal) myVar = (VelnonorVar)FMng.LocalVars[myVarName];
			else            myVar = (VelnonorVar)FMng.VelnonorVars[myVarName];

			if (myAlarmVarLocal) myAlarmVar = (VelnonorVar)FMng.LocalVars[myAlarmVarName];
			else                 myAlarmVar = (VelnonorVar)FMng.VelnonorVars[myAlarmVarName];									
		}

		public override int GetAlarm()
		{
			int iRetAlarm = base.GetAlarm();

			// Reports the higher of this control's level and the base class level.
			if (myAlarm > iRetAlarm) iRetAlarm = myAlarm;

			return iRetAlarm;
		}

		public override void Blink()
		{
			base.Blink();

			// Toggles only while an alarm is active or the colors are still swapped. After the
			// alarm clears, one last call can restore the colors, and then nothing changes.
			if (myAlarm > 0 || myBlinked)
			{
				myBlinked = !myBlinked;
				Color c   = ForeColor;

				ForeColor = BackColor;
				BackColor = c;
			}
		}

		private void variableEditMenu_Click(object sender, EventArgs e)
		{
			// Properties are reloaded only when the dialog returns OK.
			if (FMng.EditValue(this) == DialogResult.OK)
			{
				LoadProperties();
			}
		}

		#region Propiedades
		public VelnonorVar Var
		{
			get { return myVar; }
			set { myVar = value; }
		}

		public string VarName
		{
			get { return myVarName; }
			set { myVarName = value; }
		}

		public bool VarLocal
		{
			get { return myVarLocal; }
			set { myVarLocal = value; }
		}

		public string AlarmVarName
		{
			get { return myAlarmVarName; }
			set { myAlarmVarName = value; }
		}

		public string VarAlias
		{
			get { return myVarAlias; }
			set { myVarAlias = value; }
		}

		public int VarFormatType
		{
			get { return myVarFormatType; }
			set { myVarFormatType = value; }
		}

		public double VarDoubleValue
		{
			get { return myDoubleValue; }
			set { myDoubleValue = value; }
		}

		public string VarStringValue
		{
			get { return myStringValue; }
		}

		public string VarDecFormat
		{
			get { return myDecFormat; }
		}

		public int VarDecNumber
		{
			get { return myDecNumber; }
			set 
			{
				// Builds a format with one "0" per decimal place: 3 gives "0.000", and 0 or less
				// gives "0".
				myDecNumber = value;
				myDecFormat = "0";

				if (myDecNumber > 0)
				{
					myDecFormat += ".";
					for (int i = 0 ; i < myDecNumber ; i++) myDecFormat += "0";															
				}
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.variableMenu     = new ToolStripMenuItem();
			this.variableEditMenu = new ToolStripMenuItem();
			this.sep2Menu         = new ToolStripSeparator();
			this.SuspendLayout();

			this.variableMenu.Name = "variableMenu";
			this.variableMenu.Size = new Size(32, 19);

			this.variableEditMenu.Name  = "variableEditMenu";
			this.variableEditMenu.Size  = new Size(133, 24);
			this.variableEditMenu.Text  = "Variable";
			this.variableEditMenu.Click += new EventHandler(this.variableEditMenu_Click);

			this.sep2Menu.Name = "sep2Menu";
			this.sep2Menu.Size = new Size(149, 6);

			this.AutoScaleMode = AutoScaleMode.None;
			this.Margin        = new Padding(5, 5, 5, 5);
			this.Name          = "ccValue";
			this.Size          = new Size(245, 187);
			this.ResumeLayout(false);
		}
	}
}
