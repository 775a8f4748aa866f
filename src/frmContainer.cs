/*
 * Hosts the UC control of one VelnonorUC in its own resizable window, with the control kept
 * filling the client area. The constructor sizes and places the window from the control's stored
 * Width, Height, Top and Left attributes. It also turns the control's minimum and maximum sizes
 * into window limits. Load runs the control's OnLoad and then either sizes or maximizes the
 * window. Closing runs OnClose, records size, position and maximized state, and then either
 * detaches the item or deletes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
	public class frmContainer : Form
	{
		private VelnonorUC myItem = null ;
		/// <summary>
		/// On close, true removes the control and passes the item to FMng.DelItem; false calls the
		/// item's Delete instead.
		/// </summary>
		public  bool   myReleaseControl = false;

		private System.ComponentModel.IContainer components = null;

		public frmContainer(VelnonorUC item, System.Boolean ReleaseControl)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			myItem = item;
			myReleaseControl = ReleaseControl;
			if(myItem != null) 
			   {
				Int32 xw, xh;
				// These are the border and title-bar sizes: a Width of 400 with a ClientSize.Width
				// of 379 gives an xw of 21, which is added to the control's limits to get window
				// limits.
				xw = this.Width  - ClientSize.Width;
				xh = this.Height - ClientSize.Height;
				if(myItem.UC.UCProperties != null)
				  {
					// An empty attribute means no stored value; Convert.ToInt16 throws on text
					// that is not a number or is above 32767.
					if(myItem.UC.UCProperties.GetAttribute("Width")  != "") myItem.UC.Width  = Convert.ToInt16(myItem.UC.UCProperties.GetAttribute("Width"));
					if(myItem.UC.UCProperties.GetAttribute("Height") != "") myItem.UC.Height = Convert.ToInt16(myItem.UC.UCProperties.GetAttribute("Height"));
					// Only a stored Top switches StartPosition to Manual; a stored Left alone
					// leaves it unchanged.
					if(myItem.UC.UCProperties.GetAttribute("Top")    != "") { this.Top    = Convert.ToInt16(myItem.UC.UCProperties.GetAttribute("Top")); StartPosition = FormStartPosition.Manual;}
					if(myItem.UC.UCProperties.GetAttribute("Left")   != "") this.Left   = Convert.ToInt16(myItem.UC.UCProperties.GetAttribute("Left"));
				  }
				ClientSize = new Size(myItem.UC.Width, myItem.UC.Height);
				this.MinimumSize = new System.Drawing.Size(myItem.UC.MinimumSize.Width  + xw,
				                                           myItem.UC.MinimumSize.Height + xh);
				// A zero in either maximum dimension means no limit, so the window maximum is set
				// only when both are nonzero.
				if(myItem.UC.MaximumSize.Width != 0 && myItem.UC.MaximumSize.Height != 0)
				  {
					this.MaximumSize = new System.Drawing.Size(myItem.UC.MaximumSize.Width  + xw,
					                                           myItem.UC.MaximumSize.Height + xh);
				  }
				this.Controls.Add(myItem.UC);
			   }
			}

		private void frmContainer_Load(object sender, EventArgs e)
		{
			if(myItem != null)
			  {
				try
				{
					myItem.UC.OnLoad();
					Int32 iMaximized = 0;
					// A missing or non-numeric Maximized value leaves iMaximized at 0, so the
					// window takes the control's size.
					if(myItem.UC.UCProperties != null) Int32.TryParse(myItem.UC.UCProperties.GetAttribute("Maximized"), out iMaximized);
					if(iMaximized != 1) 
					  {
						ClientSize = new Size(myItem.UC.Width, myItem.UC.Height);
					   }
					else
					  {
						WindowState = FormWindowState.Maximized;
					   }
				}
				catch(Exception exc)
				  {
					// Errors from OnLoad are shown here and not rethrown.
					MessageBox.Show(exc.Message, "Error Loading " + myItem.ItemName);
				  }
			  }
		}

		private void frmContainer_Resize(object sender, EventArgs e)
		{
			if(myItem != null) 
			   {
					myItem.UC.Width  = this.ClientRectangle.Width;
					myItem.UC.Height = this.ClientRectangle.Height;
			    }
		}

		private void frmContainer_FormClosing(object sender, FormClosingEventArgs e)
		{
			if(myItem == null) return;
			// The panel stores its last state first, so the save below holds it.
			myItem.UC.OnClose();
			if(myItem.UC.UCProperties != null)
			  {
				// Bounds are recorded only in the Normal state; when maximized, only the flag is
				// updated, so the last normal bounds are kept, and when minimized nothing is
				// written.
				if(WindowState == FormWindowState.Normal)
				  {
					myItem.UC.UCProperties.SetAttribute("Width",  myItem.UC.Width.ToString());
					myItem.UC.UCProperties.SetAttribute("Height", myItem.UC.Height.ToString());
					myItem.UC.UCProperties.SetAttribute("Top",    this.Top.ToString());
					myItem.UC.UCProperties.SetAttribute("Left",   this.Left.ToString());
					myItem.UC.UCProperties.SetAttribute("Maximized", "0");
				   }
				else if(WindowState == FormWindowState.Maximized)
				  {
					myItem.UC.UCProperties.SetAttribute("Maximized", "1");
				   }
				// SaveXml and SendSave run only when Save is "LocalXml".
				if(myItem.UC.UCProperties.GetAttribute("Save") == "LocalXml") 
				  {
					myItem.UC.UCProperties.SaveXml(true);
					myItem.UC.UCProperties.SendSave();
				  }
			  }
			if(e.CloseReason == CloseReason.MdiFormClosing) myItem.TabDelete = false;
			if(myItem != null)
			   {
				if(myReleaseControl)
				  {
					this.Controls.Remove(myItem.UC);
					myItem.FMng.DelItem(myItem);
				   }
				else
				   {
					myItem.Delete();
				   }
			    }
		}

		private void frmContainer_Click(object sender, EventArgs e)
		{
		}

		private void frmContainer_Activated(object sender, EventArgs e)
		{
			if(myItem != null && myItem.FMng != null && myItem.FMng.TabWindows != null) 
			   {
				myItem.FMng.WinMain.TabWindowsIndex = myItem.FMng.TabWindows.IndexOf(myItem.ItemName);
			    }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmContainer));
			this.SuspendLayout();
			// 
			// frmContainer
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(379, 322);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "frmContainer";
			this.Text = "frmContainer";
			this.Load += new System.EventHandler(this.frmContainer_Load);
			this.Activated += new System.EventHandler(this.frmContainer_Activated);
			this.Click += new System.EventHandler(this.frmContainer_Click);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmContainer_FormClosing);
			this.Resize += new System.EventHandler(this.frmContainer_Resize);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
