/*
 * Shows time-series data as a stack of grTimePlotPane panes that share one time window of
 * myPaneRange minutes ending at myMaxDate. Each UpdateGraph takes the current time from FMng
 * unless paused, pins the scrollbar to the newest sample, recalculates the panes only when the
 * window has moved, and repaints only when myIsUpdate is set or a mouse selection is active. The
 * mouse handlers switch on SelId to give a point cursor, a two-click zoom, and dragging of the
 * edges of two averaging spans. Span edges are kept as fractions of the plot width so that they
 * survive a resize. The plot area is inset 60 px on the left and right, and 30 px at the bottom
 * hold the time labels drawn in PicPaintAfter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace LorroZa {
public class ccTimePlot : ccGraph {

	/// <summary>
	/// Current mouse mode; it selects the handler in PicMouseDown, PicMouseMove and PicMouseUp, and
	/// while it is not None, UpdateGraph repaints on every call.
	/// </summary>
	private enum SelId {None, Point, Zoom, Avg1, Avg2};
	/// <summary>
	/// Typed copies of the GRList children, filled in LoadChildrens; index 0 serves for
	/// pixel-to-time conversion and for sizing the scrollbar.
	/// </summary>
	private List<grTimePlotPane> myTPPList;
	private XDate myMinDate, myMaxDate;

	/// <summary>
	/// Both are in minutes: myTimeRange is the saved, user-chosen range, and myPaneRange is the
	/// range shown now, which a zoom changes without touching myTimeRange.
	/// </summary>
	private double myTimeRange, myPaneRange;
	/// <summary>
	/// myIsUpdate asks for one repaint on the next UpdateGraph, which then clears it.
	/// </summary>
	private bool myIsPause, myIsUpdate;

	/// <summary>
	/// Pixel positions of the span edges; they stay -1 until PicResize computes them from the
	/// fractions below.
	/// </summary>
	private int myAvg1X1, myAvg1X2, myAvg2X1, myAvg2X2;
	/// <summary>
	/// Span edges as fractions of the inner width PicWidth - 120, persisted by SaveProperties; for
	/// example 0.2 at PicWidth 620 gives 0.2*500+60 = 160 px.
	/// </summary>
	private double myAvg1P1, myAvg1P2, myAvg2P1, myAvg2P2;

	/// <summary>
	/// Line colour and translucent fill (alpha 40) of the selection being dragged.
	/// </summary>
	private Color mySelColor, mySelColor2;
	private SelId mySelId;
	/// <summary>
	/// mySelX1 is the anchor pixel of a selection, or -1 when none is set; only the zoom uses
	/// mySelX2.
	/// </summary>
	private int mySelX1, mySelX2;

	private ToolStripMenuItem editVariablesMenu;
	private Panel panel2;
	private HScrollBar ScrollTime;
	private Button btStop;
	private CheckBox chkAvg2;
	private CheckBox chkAvg1;
	private CheckBox chkZoom;
	private CheckBox chkTime;
	private Button btnEdit;
	private ToolStripMenuItem addEventBarToolStripMenuItem;
	private ToolStripMenuItem addEventBarToolStripMenuItem1;
	private IContainer components = null;


	#region Constructor

	public ccTimePlot() {
		InitializeComponent ();
	}

	/// <summary>
	/// Defaults are a 10-minute window, span 1 at 20–40 % of the plot width and span 2 at 60–80 %.
	/// </summary>
	public ccTimePlot(VelnonorUC fi, VelnonorItem baseItem) : base(fi, baseItem) {
		Frequency = 5;
		myTPPList = new List<grTimePlotPane>();
		myMaxDate = new XDate ();
		myMinDate = new XDate ();
		myTimeRange = 10; myPaneRange = 10;
		myIsPause = false; myIsUpdate = false;

		myAvg1X1 = -1; myAvg1X2 = -1; myAvg2X1 = -1; myAvg2X2 = -1;
		myAvg1P1 = 0.2;
		myAvg1P2 = 0.4;
		myAvg2P1 = 0.6;
		myAvg2P2 = 0.8;

		mySelColor = Color.Blue; mySelColor2 = Color.FromArgb(40, 0, 0, 255);
		mySelId = SelId.None;
		mySelX1 = -1; mySelX2 = -1;

		// InitComponent
		InitializeComponent ();
		// The Variables item goes in at index 2 of the inherited context menu.
		contextMenu.Items.Insert(2, editVariablesMenu);
		AddEnabled = true;
		FontEnabled = false;
		panel2.SendToBack();
	}

	#endregion

	#region Properties

	public DateTime MinDate {
		get { return myMinDate.DateTime; }
	}

	public DateTime MaxDate {
		get {return myMaxDate.DateTime; }
	}

	public double MinXPlot {
		get { return myMinDate.XLDate; }
	}

	public double MaxXPlot {
		get { return myMaxDate.XLDate; }
	}

	#endregion

	#region Childrens Methods

	/// <summary>
	/// panel2 is taken out of Controls while the base loads the children and is added back
	/// afterwards.
	/// </summary>
	protected override void LoadChildrens() {
		Controls.Remove(panel2);
		base.LoadChildrens ();
		Controls.Add (panel2);
		for (int i = 0; i < GRList.Count; i++) {
			// The cast throws if a child is not a grTimePlotPane, and indexing by i requires
			// myTPPList to be empty on entry.
			myTPPList.Add((grTimePlotPane) GRList[i]);
			myTPPList[i].Avg1Visible = chkAvg1.Checked; myTPPList[i].Avg2Visible = chkAvg2.Checked;
		}
		// The x scales are set up before PicResize lays out the pane rectangles.
		InitXScale ();
		PicResize ();
	}

	#endregion

	#region Save And Load Methods

	public override void LoadProperties() {
		base.LoadProperties ();
		string p = UCProperties.GetAttribute ("TimeRange");
		// An empty attribute keeps the current value, and the shown range is reset to the saved
		// one.
		if (p != "") myTimeRange = Convert.ToSingle (p, FMng.Format);
		myPaneRange = myTimeRange;
		chkTime.Text = RangeToString (myTimeRange);
		// Only "1" checks the box; any other value leaves it as it is.
		p = UCProperties.GetAttribute ("IsAvg1"); if (p == "1") chkAvg1.Checked = true;
		p = UCProperties.GetAttribute ("IsAvg2"); if (p == "1") chkAvg2.Checked = true;
		p = UCProperties.GetAttribute ("Avg1P1"); if (p != "") myAvg1P1 = Convert.ToDouble (p, FMng.Format);
		p = UCProperties.GetAttribute ("Avg1P2"); if (p != "") myAvg1P2 = Convert.ToDouble (p, FMng.Format);
		p = UCProperties.GetAttribute ("Avg2P1"); if (p != "") myAvg2P1 = Convert.ToDouble (p, FMng.Format);
		p = UCProperties.GetAttribute ("Avg2P2"); if (p != "") myAvg2P2 = Convert.ToDouble (p, FMng.Format);
	}

	public override void SaveProperties() {
		UCProperties.SetAttribute ("TimeRange", Convert.ToString (myTimeRange, FMng.Format));
		UCProperties.SetAttribute ("Avg1P1", Convert.ToString (myAvg1P1, FMng.Format));
		UCProperties.SetAttribute ("Avg1P2", Convert.ToString (myAvg1P2, FMng.Format));
		UCProperties.SetAttribute ("Avg2P1", Convert.ToString (myAvg2P1, FMng.Format));
		UCProperties.SetAttribute ("Avg2P2", Convert.ToString (myAvg2P2, FMng.Format));
		if (chkAvg1.Checked) UCProperties.SetAttribute ("IsAvg1", "1"); else UCProperties.SetAttribute ("IsAvg1", "0");
		if (chkAvg2.Checked) UCProperties.SetAttribute ("IsAvg2", "1"); else UCProperties.SetAttribute ("IsAvg2", "0");
		base.SaveProperties ();
	}

	#endregion

	#region Task Methods

	/// <summary>
	/// Only the last (bottom) pane shows time labels on its axis.
	/// </summary>
	private void InitXScale() {
		for (int i = 0; i < myTPPList.Count; i++) {
			myTPPList[i].InitXScale (myPaneRange);
			if (i == myTPPList.Count - 1) myTPPList [i].TimeVisible = true;
		}
	}

	private void UpdateTime() {
		// While paused, the window end stays fixed and only the start is derived again.
		if (!myIsPause) myMaxDate = FMng.TimePlotTime;
		myMinDate = myMaxDate;
		myMinDate.AddMinutes (-myPaneRange);
	}

	private void UpdateScroll() {
		if (myTPPList.Count > 0) {
			// The bar counts the samples in the first pane, and LargeChange is the visible sample
			// count, so the thumb spans the view; the bar is pinned to the end only while live and
			// when there are at least a view's worth of samples.
			ScrollTime.Maximum = myTPPList[0].MainList.Count;
			ScrollTime.LargeChange = myTPPList[0].ViewList.Count;
			if (!myIsPause && (ScrollTime.Maximum >= ScrollTime.LargeChange)) {
				ScrollTime.Value = ScrollTime.Maximum - ScrollTime.LargeChange;
			}
		}
	}

	private void UpdatePanes() {
		for (int i = 0; i < myTPPList.Count; i++) {
			myTPPList[i].UpdateXAxis ((double)myMinDate, (double)myMaxDate);
			myTPPList[i].Calcule (); myTPPList[i].UpdateYAxis ();
		}
		myIsUpdate = true;
	}

	/// <summary>
	/// Clears any anchor; Point mode changes only the line colour and keeps the last fill colour.
	/// </summary>
	private void InitSelect(SelId newId) {
		mySelId = newId;
		mySelX1 = -1; mySelX2 = -1;
		switch (mySelId) {
		case SelId.Point:
			Cursor = Cursors.Cross;
			mySelColor = Color.Blue;
			break;
		case SelId.Zoom:
			Cursor = Cursors.NoMoveHoriz;
			mySelColor = Color.Blue;
			mySelColor2 = Color.FromArgb(40, 0, 0, 255);
			break;
		case SelId.Avg1:
			Cursor = Cursors.VSplit;
			mySelColor = Color.Green;
			mySelColor2 = Color.FromArgb(40, 0, 255, 0);
			break;
		case SelId.Avg2:
			Cursor = Cursors.VSplit;
			mySelColor = Color.Red;
			mySelColor2 = Color.FromArgb(40, 255, 0, 0);
			break;
		}
	}

	private void ResetSelect() {
		mySelId = SelId.None;
		mySelX1 = -1; mySelX2 = -1; chkZoom.Checked = false;
		Cursor = Cursors.Arrow;
	}

	private void OnPointUp() {
		ResetSelect ();
		for (int i = 0; i < myTPPList.Count; i++) {
			myTPPList[i].MouseVisible = false;
		}
	}

	/// <summary>
	/// The first click stores the anchor; the second orders the two pixels, turns them into times
	/// through pane 0 and makes that interval the new window.
	/// </summary>
	private void OnZoomUp(int newX) {
		if (mySelX1 < 0) {
			mySelX1 = newX;
		} else if (mySelX2 < 0) {
			if (newX < mySelX1) {
				mySelX2 = mySelX1; mySelX1 = newX;
			} else {
				mySelX2 = newX;
			}
			if (myTPPList.Count > 0) {
				myMinDate.XLDate = myTPPList[0].XLDateFromX(mySelX1);
				myMaxDate.XLDate = myTPPList[0].XLDateFromX(mySelX2);
				XDate t = new XDate((double)myMaxDate - (double)myMinDate);
				// The span is taken from the hours, minutes and seconds of the difference; for
				// example 0:12:30 gives 720+... no, 0*60+12+30/60 = 12.5 minutes.
				myPaneRange = (t.DateTime.Hour * 60) + t.DateTime.Minute + (t.DateTime.Second / 60.0);
				InitXScale ();
				UpdatePanes ();
				UpdateScroll ();
			}
			ResetSelect ();
		}
	}

	/// <summary>
	/// The span edges were already updated during the drag, so the mouse-up only ends the mode.
	/// </summary>
	private void OnAvg1Up(int newX) {
		ResetSelect ();
	}

	private void OnAvg2Up(int newX) {
		ResetSelect ();
	}

	private void OnNoneMove() {
		// Hit zone of 4 px on each side of an edge, tested in the same order as in PicMouseDown,
		// so the first match wins when edges overlap.
		if (chkAvg1.Checked && PicMouseX > myAvg1X1 - 4 && PicMouseX < myAvg1X1 + 4) {
			Cursor = Cursors.VSplit;
		} else if (chkAvg1.Checked && PicMouseX > myAvg1X2 - 4 && PicMouseX < myAvg1X2 + 4) {
			Cursor = Cursors.VSplit;
		} else if (chkAvg2.Checked && PicMouseX > myAvg2X1 - 4 && PicMouseX < myAvg2X1 + 4) {
			Cursor = Cursors.VSplit;
		} else if (chkAvg2.Checked && PicMouseX > myAvg2X2 - 4 && PicMouseX < myAvg2X2 + 4) {
			Cursor = Cursors.VSplit;
		} else if (Cursor == Cursors.VSplit) {
			Cursor = Cursors.Arrow;
		}
	}

	private void OnPointMove(int newX) {
		for (int i = 0; i < myTPPList.Count; i++) {
			myTPPList[i].MouseX = newX;
		}
	}

	private void OnAvg1Move(int newX) {
		// The anchor is the edge that was not grabbed, and the order is kept so that X1 <= X2.
		if (newX >= mySelX1) {
			myAvg1X1 = mySelX1; myAvg1X2 = newX;
		} else {
			myAvg1X1 = newX; myAvg1X2 = mySelX1;
		}
		// Inverse of the PicResize mapping; for example x 310 at PicWidth 620 gives (310-60)/500 =
		// 0.5.
		myAvg1P1 = (myAvg1X1 - 60) / (double)(PicWidth - 120);
		myAvg1P2 = (myAvg1X2 - 60) / (double)(PicWidth - 120);
		for (int i = 0; i < myTPPList.Count; i++) {
			myTPPList[i].UpdateAvg1(myAvg1X1, myAvg1X2);
		}
	}

	private void OnAvg2Move(int newX) {
		if (newX >= mySelX1) {
			myAvg2X1 = mySelX1; myAvg2X2 = newX;
		} else {
			myAvg2X1 = newX; myAvg2X2 = mySelX1;
		}
		myAvg2P1 = (myAvg2X1 - 60) / (double)(PicWidth - 120);
		myAvg2P2 = (myAvg2X2 - 60) / (double)(PicWidth - 120);
		for (int i = 0; i < myTPPList.Count; i++) {
			myTPPList[i].UpdateAvg2(myAvg2X1, myAvg2X2);
		}
	}

	private void PaintRectString(Graphics gr, Brush br, string str, int iX, int iY) {
		// The label box is 60 px wide, or 30 px for strings shorter than 4 characters.
		int t = 60;
		if (str.Length < 4) t = 30;
		using (SolidBrush brBox = new SolidBrush(Color.FromArgb(200, 255, 255, 255))) gr.FillRectangle(brBox, iX, iY, t, Font.Height);
		using (Pen penBox = new Pen(br)) gr.DrawRectangle(penBox, iX, iY, t, Font.Height);
		gr.DrawString(str, Font, br, new PointF(iX, iY));
	}

	private void PaintAvg1(Graphics gr) {
		// Labels sit in the 30 px strip below the panes; the start time is shown at X1 and the
		// span length at X2.
		int iH = PicHeight - 30;
		XDate dt1 = new XDate(myTPPList[0].XLDateFromX(myAvg1X1));
		XDate dt2 = new XDate(myTPPList[0].XLDateFromX(myAvg1X2));
		XDate dt = new XDate(dt2.XLDate - dt1.XLDate);
		string s1 = dt1.ToString("HH:mm:ss");
		string s2 = RangeToString(dt.DateTime.Hour * 60 + dt.DateTime.Minute + dt.DateTime.Second / 60.0);
		gr.DrawLine(new Pen(Color.Green, 3), myAvg1X1, 0, myAvg1X1, iH);
		gr.DrawLine(new Pen(Color.Green, 3), myAvg1X2, 0, myAvg1X2, iH);
		PaintRectString (gr, Brushes.Green, s1, myAvg1X1, iH);
		PaintRectString (gr, Brushes.Green, s2, myAvg1X2, iH);
	}

	private void PaintAvg2(Graphics gr) {
		int iH = PicHeight - 30;
		XDate dt1 = new XDate(myTPPList[0].XLDateFromX(myAvg2X1));
		XDate dt2 = new XDate(myTPPList[0].XLDateFromX(myAvg2X2));
		XDate dt = new XDate(dt2.XLDate - dt1.XLDate);
		string s1 = dt1.ToString("HH:mm:ss");
		string s2 = RangeToString(dt.DateTime.Hour * 60 + dt.DateTime.Minute + dt.DateTime.Second / 60.0);
		gr.DrawLine(new Pen(Color.Red, 3), myAvg2X1, 0, myAvg2X1, iH);
		gr.DrawLine(new Pen(Color.Red, 3), myAvg2X2, 0, myAvg2X2, iH);
		PaintRectString (gr, Brushes.Red, s1, myAvg2X1, iH);
		PaintRectString (gr, Brushes.Red, s2, myAvg2X2, iH);
	}

	private void PaintRange(Graphics gr) {
		string sMin = myMinDate.ToString("HH:mm:ss");
		string sMax = myMaxDate.ToString("HH:mm:ss");
		PaintRectString (gr, Brushes.Black, sMin, 0, PicHeight - 30);
		PaintRectString (gr, Brushes.Black, sMax, PicWidth - 60, PicHeight - 30);
	}

	private void PaintSelect(Graphics gr) {
		// Draws the clamped mouse line and, once an anchor exists, a shaded band between the
		// anchor and the mouse.
		if (mySelId != SelId.None) {
			int iX = PicMouseX; int iH = PicHeight - 30;
			if (iX < 60) iX = 60; if (iX > PicWidth - 60) iX = PicWidth - 60;
			gr.DrawLine(new Pen(mySelColor, 3), iX, 0, iX, iH);
			if (mySelX1 > -1) {
				if (iX > mySelX1) {
					gr.FillRectangle(new SolidBrush(mySelColor2), mySelX1, 0, iX - mySelX1, iH);
				} else {
					gr.FillRectangle(new SolidBrush(mySelColor2), iX, 0, mySelX1 - iX, iH);
				}
				gr.DrawLine(new Pen(mySelColor, 3), mySelX1, 0, mySelX1, iH);
			}
		}
	}

	/// <summary>
	/// The input is in minutes; 10.5 gives "10m 30s", 90 gives "1h 30m" and 0.25 gives "15s".
	/// Seconds are shown only when the hours are 0, where newRange - iM is just the fractional
	/// minute.
	/// </summary>
	private string RangeToString(double newRange) {
		string sReturn;
		int iH = (int) newRange / 60;
		int iM = (int) newRange - (iH * 60);
		int iS = (int) ((newRange - iM) * 60);
		if (iH > 0) {
			sReturn = iH.ToString () + "h";
			if (iM > 0) sReturn += " " + iM.ToString () + "m";
		} else if (iM > 0) {
			sReturn = iM.ToString () + "m";
			if (iS > 0) sReturn += " " + iS.ToString () + "s";
		} else {
			sReturn = iS.ToString () + "s";
		}
		return sReturn;
	}

	#endregion

	#region Override Methods

	public override void UpdateGraph() {
		// The old end is kept so that the panes are recalculated only when the window has actually
		// moved.
		XDate oldMax = myMaxDate;
		UpdateTime ();
		UpdateScroll ();
		if (oldMax.XLDate != myMaxDate.XLDate) {
			UpdatePanes ();
		}
		if ((myIsUpdate) || (mySelId != SelId.None)) {
			base.UpdateGraph();
			myIsUpdate = false;
		}
	}

	public override void PicPaintAfter(Graphics gr) {
		// The paint helpers read myTPPList[0], so nothing is drawn without panes.
		if (myTPPList.Count > 0) {
			if (chkAvg1.Checked) PaintAvg1 (gr);
			if (chkAvg2.Checked) PaintAvg2 (gr);
			PaintRange (gr);
			PaintSelect (gr);
		}
	}

	public override void PicMouseDown() {
		base.PicMouseDown ();
		if (mySelId == SelId.None) {
			if (chkAvg1.Checked && PicMouseX > myAvg1X1 - 4 && PicMouseX < myAvg1X1 + 4) {
				InitSelect (SelId.Avg1);
				// Grabbing one edge anchors the opposite edge, so the drag resizes the span from
				// that side.
				mySelX1 = myAvg1X2;
			} else if (chkAvg1.Checked && PicMouseX > myAvg1X2 - 4 && PicMouseX < myAvg1X2 + 4) {
				InitSelect (SelId.Avg1);
				mySelX1 = myAvg1X1;
			} else if (chkAvg2.Checked && PicMouseX > myAvg2X1 - 4 && PicMouseX < myAvg2X1 + 4) {
				InitSelect (SelId.Avg2);
				mySelX1 = myAvg2X2;
			} else if (chkAvg2.Checked && PicMouseX > myAvg2X2 - 4 && PicMouseX < myAvg2X2 + 4) {
				InitSelect (SelId.Avg2);
				mySelX1 = myAvg2X1;
			} else {
				InitSelect (SelId.Point);
				// Any other press starts the point cursor, clamped to the inner plot area on every
				// pane.
				int x = PicMouseX;
				if (x < 60) x = 60;
				if (x > PicWidth - 60) x = PicWidth - 60;
				for (int i = 0; i < myTPPList.Count; i++) {
					myTPPList[i].MouseVisible = true;
					myTPPList[i].MouseX = x;
				}
			}
		}
	}

	public override void PicMouseUp() {
		base.PicMouseUp ();
		int x = PicMouseX;
		if (x < 60) x = 60; if (x > PicWidth - 60) x = PicWidth - 60;
		switch (mySelId) {
		case SelId.Point:
			OnPointUp(); break;
		case SelId.Zoom:
			OnZoomUp(x); break;
		case SelId.Avg1:
			OnAvg1Up(x); break;
		case SelId.Avg2:
			OnAvg2Up(x); break;
		}
		myIsUpdate = true;
	}

	public override void PicMouseMove() {
		base.PicMouseMove ();
		int x = PicMouseX;
		if (x < 60) x = 60; if (x > PicWidth - 60) x = PicWidth - 60;
		switch (mySelId) {
		// Zoom has no move handler; its preview is drawn by PaintSelect because UpdateGraph
		// repaints while a mode is active.
		case SelId.None:
			OnNoneMove(); break;
		case SelId.Point:
			OnPointMove(x); break;
		case SelId.Avg1:
			OnAvg1Move(x); break;
		case SelId.Avg2:
			OnAvg2Move(x); break;
		}
	}

	public override void PicResize() {
		base.PicResize ();
		if (PicHeight > 30 && myTPPList.Count > 0) {
			if (PicWidth > 120) {
				// Pixel edges are computed again from the stored fractions only when the inner
				// width is positive.
				myAvg1X1 = (int)((PicWidth - 120) * myAvg1P1 + 60);
				myAvg1X2 = (int)((PicWidth - 120) * myAvg1P2 + 60);
				myAvg2X1 = (int)((PicWidth - 120) * myAvg2P1 + 60);
				myAvg2X2 = (int)((PicWidth - 120) * myAvg2P2 + 60);
			}
			// Panes split the height above the label strip evenly; for example PicHeight 330 with
			// 3 panes gives 100 px each.
			int h = (PicHeight - 30) / myTPPList.Count;
			for (int i = 0; i < myTPPList.Count; i++) {
				myTPPList[i].UpdateRectangle(i, h, PicWidth);
				myTPPList[i].UpdateAvg1(myAvg1X1, myAvg1X2);
				myTPPList[i].UpdateAvg2(myAvg2X1, myAvg2X2);
			}
		}
		myIsUpdate = true;
	}

	#endregion

	#region Events
 
	/// <summary>
	/// Lets the user choose the pane variables from FMng.VelnonorVars, with the current pane names
	/// preselected, and on OK rebuilds the child list in the chosen order.
	/// </summary>
	private void editVariablesMenu_Click(object sender, EventArgs e) {
		ResetSelect ();
		VelnonorLog fl = new VelnonorLog ("VelnonorLog", UCName, UCParent);
		for(int i = 0; i < myTPPList.Count; i++) {
			fl.AddComment(new VelnonorItem("#comment", myTPPList[i].GRProperties.ItemName, UCParent));
		}
		string[] sCols = {"Name", "Type"};
		int[] colW = {200, 100};
		if (FMng.ChooseLog (FMng.VelnonorVars, fl, sCols, colW) == DialogResult.OK) {
			UCProperties.ClearChilds();
			for (int i =0; i < myTPPList.Count; i++) {
				myTPPList[i].RemoveLabel();
			}
			for (int i = 0; i < fl.Comments.Count; i++) {
				grItem ti = null;
				int j = 0;
				while (j < myTPPList.Count) {
					// An existing pane with a matching name keeps its properties; unmatched names
					// get a new pane.
					if (fl.Comments[i].ItemName == myTPPList[j].GRProperties.ItemName) {
						ti = myTPPList[j];
						myTPPList.RemoveAt(j);
					}
					j++;
				}
				if (ti == null) {
					ti = new grTimePlotPane(this, new VelnonorItem("grTimePlotPane", fl.Comments[i].ItemName, UCProperties));
				}
				UCProperties.AddChild(ti.GRProperties);
			}
			// Both lists are emptied because LoadChildrens appends to myTPPList by index.
			GRList.Clear();
			myTPPList.Clear();
			LoadChildrens();
			PicResize();
			myIsUpdate = true;
		}
	}

	private void chkTime_Click(object sender, System.EventArgs e) {
		ResetSelect();

		// If the button reads unchecked here, the keypad asks for a new range; otherwise, as after
		// a zoom cleared it, the saved range is simply restored.
		if (!chkTime.Checked) {
			string sNewValue = FMng.GetKeypadValue("Time Range", myTimeRange.ToString (), TextBoxNum.TextNumType.Float);
			if (sNewValue != "") myTimeRange = Convert.ToSingle (sNewValue, FMng.Format);
		}
		// A zero range becomes 1 minute and a negative one is made positive.
		if (myTimeRange == 0) myTimeRange = 1; else if (myTimeRange < 0) myTimeRange *= -1;
		myPaneRange = myTimeRange;
		InitXScale ();
		chkTime.Text = RangeToString (myTimeRange);
		UpdateTime ();
		UpdatePanes ();
		UpdateScroll ();
		chkTime.Checked = true;
	}

	/// <summary>
	/// Toggles live and paused; the button text is a glyph in the button's symbol font.
	/// </summary>
	private void btStop_Click(object sender, System.EventArgs e) {
		ResetSelect ();
		if (myIsPause) {
			myIsPause = false;
			btStop.Text = ";";
		} else {
			myIsPause = true;
			btStop.Text = "4";
		}
	}

	private void ScrollTime_ValueChanged(object sender, System.EventArgs e) {
		// Only a paused plot follows the bar: the sample at the bar position sets the window
		// start, and the end is the start plus myPaneRange.
		if (myIsPause) {
			if (myTPPList.Count > 0) {
				if (ScrollTime.Value < myTPPList[0].MainList.Count) {
					myMinDate.XLDate = myTPPList[0].MainList[ScrollTime.Value].X;
					myMaxDate = myMinDate;
					myMaxDate.AddMinutes(myPaneRange);
					UpdatePanes();
				}
			}
		}
	}

	private void chkAvg1_Click(object sender, EventArgs e) {
		ResetSelect ();
		for (int i = 0; i < myTPPList.Count; i++) {
			myTPPList[i].Avg1Visible = chkAvg1.Checked;
		}
		myIsUpdate = true;
	}

	private void chkAvg2_Click(object sender, EventArgs e) {
		ResetSelect ();
		for (int i = 0; i < myTPPList.Count; i++) {
			myTPPList[i].Avg2Visible = chkAvg2.Checked;
		}
		myIsUpdate = true;
	}

	private void chkZoom_Click(object sender, EventArgs e) {
		// Zoom unchecks the time button because the shown range will differ from the saved one,
		// and it pauses so that the window stays still between the two clicks.
		if (chkZoom.Checked) {
			InitSelect (SelId.Zoom);
			chkTime.Checked = false;
			if (! myIsPause) {
				myIsPause = true; btStop.Text = "4";
			}
		} else {
			ResetSelect ();
		}
		myIsUpdate = true;
	}

	private void btnEdit_Click(object sender, System.EventArgs e) {
		// Opens the inherited context menu at the screen cursor position.
		contextMenu.Show(Cursor.Position.X, Cursor.Position.Y);
	}

	#endregion

	protected override void Dispose(bool disposing) {
		if (disposing && (components != null)) {
			components.Dispose();
		}
		base.Dispose (disposing);
	}

	/// <summary>
	/// Designer layout: panel2 is docked at the bottom, 32 px high, with the range, zoom and edit
	/// buttons on the left, the scrollbar stretching across, and the stop and span buttons anchored
	/// right.
	/// </summary>
	private void InitializeComponent() {
		this.editVariablesMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.panel2 = new System.Windows.Forms.Panel();
		this.btnEdit = new System.Windows.Forms.Button();
		this.chkTime = new System.Windows.Forms.CheckBox();
		this.chkZoom = new System.Windows.Forms.CheckBox();
		this.chkAvg2 = new System.Windows.Forms.CheckBox();
		this.chkAvg1 = new System.Windows.Forms.CheckBox();
		this.btStop = new System.Windows.Forms.Button();
		this.ScrollTime = new System.Windows.Forms.HScrollBar();
		this.addEventBarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.addEventBarToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
		this.panel2.SuspendLayout();
		this.SuspendLayout();
		// 
		// editVariablesMenu
		// 
		this.editVariablesMenu.Name = "editVariablesMenu";
		this.editVariablesMenu.Size = new System.Drawing.Size(144, 22);
		this.editVariablesMenu.Text = "Variables";
		this.editVariablesMenu.Click += new System.EventHandler(this.editVariablesMenu_Click);
		// 
		// panel2
		// 
		this.panel2.Controls.Add(this.btnEdit);
		this.panel2.Controls.Add(this.chkTime);
		this.panel2.Controls.Add(this.chkZoom);
		this.panel2.Controls.Add(this.chkAvg2);
		this.panel2.Controls.Add(this.chkAvg1);
		this.panel2.Controls.Add(this.btStop);
		this.panel2.Controls.Add(this.ScrollTime);
		this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.panel2.Location = new System.Drawing.Point(0, 226);
		this.panel2.Name = "panel2";
		this.panel2.Size = new System.Drawing.Size(528, 32);
		this.panel2.TabIndex = 8;
		// 
		// btnEdit
		// 
		this.btnEdit.Font = new System.Drawing.Font("Webdings", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
		this.btnEdit.Image = global::LorroZa.Properties.Resources.Edit;
		this.btnEdit.Location = new System.Drawing.Point(108, 1);
		this.btnEdit.Name = "btnEdit";
		this.btnEdit.Size = new System.Drawing.Size(30, 30);
		this.btnEdit.TabIndex = 17;
		this.btnEdit.UseVisualStyleBackColor = true;
		this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
		// 
		// chkTime
		// 
		this.chkTime.Appearance = System.Windows.Forms.Appearance.Button;
		this.chkTime.Checked = true;
		this.chkTime.CheckState = System.Windows.Forms.CheckState.Checked;
		this.chkTime.Location = new System.Drawing.Point(3, 1);
		this.chkTime.Name = "chkTime";
		this.chkTime.Size = new System.Drawing.Size(75, 30);
		this.chkTime.TabIndex = 16;
		this.chkTime.Text = "10m 30s";
		this.chkTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		this.chkTime.UseVisualStyleBackColor = true;
		this.chkTime.Click += new System.EventHandler(this.chkTime_Click);
		// 
		// chkZoom
		// 
		this.chkZoom.Appearance = System.Windows.Forms.Appearance.Button;
		this.chkZoom.BackgroundImage = global::LorroZa.Properties.Resources.Search;
		this.chkZoom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
		this.chkZoom.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.chkZoom.ForeColor = System.Drawing.SystemColors.ControlText;
		this.chkZoom.Location = new System.Drawing.Point(78, 1);
		this.chkZoom.Name = "chkZoom";
		this.chkZoom.Size = new System.Drawing.Size(30, 30);
		this.chkZoom.TabIndex = 15;
		this.chkZoom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		this.chkZoom.UseVisualStyleBackColor = true;
		this.chkZoom.Click += new System.EventHandler(this.chkZoom_Click);
		// 
		// chkAvg2
		// 
		this.chkAvg2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.chkAvg2.Appearance = System.Windows.Forms.Appearance.Button;
		this.chkAvg2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.chkAvg2.ForeColor = System.Drawing.Color.Red;
		this.chkAvg2.Location = new System.Drawing.Point(495, 1);
		this.chkAvg2.Name = "chkAvg2";
		this.chkAvg2.Size = new System.Drawing.Size(30, 30);
		this.chkAvg2.TabIndex = 14;
		this.chkAvg2.Text = "2";
		this.chkAvg2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		this.chkAvg2.UseVisualStyleBackColor = true;
		this.chkAvg2.Click += new System.EventHandler(this.chkAvg2_Click);
		// 
		// chkAvg1
		// 
		this.chkAvg1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.chkAvg1.Appearance = System.Windows.Forms.Appearance.Button;
		this.chkAvg1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.chkAvg1.ForeColor = System.Drawing.Color.Green;
		this.chkAvg1.Location = new System.Drawing.Point(465, 1);
		this.chkAvg1.Name = "chkAvg1";
		this.chkAvg1.Size = new System.Drawing.Size(30, 30);
		this.chkAvg1.TabIndex = 13;
		this.chkAvg1.Text = "1";
		this.chkAvg1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		this.chkAvg1.UseVisualStyleBackColor = true;
		this.chkAvg1.Click += new System.EventHandler(this.chkAvg1_Click);
		// 
		// btStop
		// 
		this.btStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btStop.Font = new System.Drawing.Font("Webdings", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
		this.btStop.Location = new System.Drawing.Point(435, 1);
		this.btStop.Name = "btStop";
		this.btStop.Size = new System.Drawing.Size(30, 30);
		this.btStop.TabIndex = 9;
		this.btStop.Text = ";";
		this.btStop.UseVisualStyleBackColor = true;
		this.btStop.Click += new System.EventHandler(this.btStop_Click);
		// 
		// ScrollTime
		// 
		this.ScrollTime.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.ScrollTime.LargeChange = 2;
		this.ScrollTime.Location = new System.Drawing.Point(141, 1);
		this.ScrollTime.Maximum = 1;
		this.ScrollTime.Name = "ScrollTime";
		this.ScrollTime.Size = new System.Drawing.Size(291, 30);
		this.ScrollTime.TabIndex = 7;
		this.ScrollTime.Value = 1;
		this.ScrollTime.ValueChanged += new System.EventHandler(this.ScrollTime_ValueChanged);
		// 
		// addEventBarToolStripMenuItem
		// 
		this.addEventBarToolStripMenuItem.Name = "addEventBarToolStripMenuItem";
		this.addEventBarToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
		this.addEventBarToolStripMenuItem.Text = "Add Event Bar";
		// 
		// addEventBarToolStripMenuItem1
		// 
		this.addEventBarToolStripMenuItem1.Name = "addEventBarToolStripMenuItem1";
		this.addEventBarToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
		this.addEventBarToolStripMenuItem1.Text = "Add Event Bar";
		// 
		// ccTimePlot
		// 
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.Controls.Add(this.panel2);
		this.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.Name = "ccTimePlot";
		this.Size = new System.Drawing.Size(528, 258);
		this.Controls.SetChildIndex(this.panel2, 0);
		this.panel2.ResumeLayout(false);
		this.ResumeLayout(false);

	}
}

}
