/*
 * Draws a chart control that places boats and marks, given in degrees of longitude and latitude,
 * on a map you can pan, zoom and rotate, with a coastline and an optional grid. ccRaceMap
 * overrides hooks of ccGraph. LoadProperties and SaveProperties keep the centre, zoom, modes and
 * course variable. OnLoad finds the boat, other boat and marks and applies the saved modes.
 * UpdateGraph turns the map to the course, and PicPaintBefore picks a scale level from the view
 * diagonal before painting coast and grid. That scale level also selects the projection used by
 * GlobalToBase, IsVisiblePoint and IsVisibleArea, so those three must keep matching formulas.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace LorroZa
{
    /// <summary>
    /// Base coordinates are metres measured from the view centre (X0 longitude, Y0 latitude, both
    /// in degrees), with Y pointing north. The projection used depends on myScaleLevel and on
    /// myCoastDebug.
    /// </summary>
    public class ccRaceMap : ccGraph
    {
        /// <summary>
        /// Half of pi in radians. The orthographic branches use it to reject latitudes more than 90
        /// degrees from the centre latitude.
        /// </summary>
        const double PI_2 = 1.5707963267948966;

        private MouseState myMouseState;
        private AngleMode myAngleMode;
        private ViewMode myViewMode;
        private GridMode myGridMode;
        /// <summary>
        /// Map rotation in degrees used in Custom angle mode; Ang0 is set to its negative.
        /// </summary>
        private float myCustomAngle;
        /// <summary>
        /// Custom zoom radius in nautical miles; myCustomZoom_m is always kept at 1852 times this
        /// value.
        /// </summary>
        private float myCustomZoom_NM;
        private float myCustomZoom_m;

        /// <summary>
        /// Fires every 200 ms while a zoom button is held, so holding the button repeats the zoom.
        /// </summary>
        private Timer myZoomTimer;
        /// <summary>
        /// Number of timer ticks since the current zoom button was pressed; the MouseUp handlers
        /// and OnZoomTimer compare it with 5.
        /// </summary>
        private int myZoomCount;
        private bool myZoomIn;

        /// <summary>
        /// Name of the variable that gives the course; it is resolved into myCseVar on load and on
        /// every RefreshWindow.
        /// </summary>
        private string myCseStr;
        private VelnonorVar myCseVar;
        private bool myCseLocal;
        /// <summary>
        /// Items found by ItemName in OnLoad; they stay null when no item has that name, and the
        /// view initialisers check for that.
        /// </summary>
        private grItem myBoat, myOBoat;
        private List<grItem> myMarks;

        /// <summary>
        /// Last mouse position in picture pixels during a drag; each move pans by the difference
        /// and then updates it.
        /// </summary>
        private float myMoveX;
        private float myMoveY;

        private VelnonorCoast myCoast;
        /// <summary>
        /// Debug mode, toggled by double-clicking pbDebug, uses a plain equirectangular projection
        /// and a hand-set scale level.
        /// </summary>
        private bool myCoastDebug;
        /// <summary>
        /// Coast detail level from 1 (whole globe) to 6 (closest). PicPaintBefore sets it from
        /// BaseDiag unless debug mode is on.
        /// </summary>
        private int myScaleLevel;

        private VelnonorMapGrid myGrid;

        /// <summary>
        /// View centre in radians, refreshed whenever X0 or Y0 changes, so the projection code does
        /// not convert on every point.
        /// </summary>
        private double myX0Rad;
        private double myY0Rad;

        private Image myImage;

        /// <summary>
        /// Parameterless constructor. Both constructors set the same defaults: north-up, free view,
        /// grid off, and a custom zoom of 1 NM (1852 m).
        /// </summary>
        public ccRaceMap()
        {
            myMouseState = MouseState.None;
            myAngleMode = AngleMode.North;
            myViewMode = ViewMode.Free;
            myGridMode = GridMode.Disabled;

            myCustomAngle = 0f;
            myCustomZoom_NM = 1f;
            myCustomZoom_m = 1852f;

            myZoomTimer = new Timer();
            myZoomTimer.Interval = 200;
            myZoomTimer.Enabled = false;
            // Each tick goes to OnZoomTimer; the timer stays disabled until a zoom button is
            // pressed.
            myZoomTimer.Tick += new EventHandler(OnZoomTimer);
            myZoomCount = 0;
            myZoomIn = false;

            myCseStr = "";
            myCseVar = null;
            myCseLocal = false;
            myBoat = null;
            myOBoat = null;
            myMarks = new List<grItem>();

            myMoveX = 0f;
            myMoveY = 0f;

            // Coastline data is read from Coast.dat in the executable's folder and drawn through
            // this control.
            myCoast = new VelnonorCoast(0, System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\Coast.dat", this, VelnonorCoast.Type.Coast);

            myCoastDebug = false;
            myScaleLevel = 1;

            myGrid = new VelnonorMapGrid(this);

            myX0Rad = 0;
            myY0Rad = 0;

            InitializeComponent();

            this.BackColor = Color.LightCyan;

            // 111120 equals 60 × 1852, so one degree is taken as 60 nautical miles of metres;
            // MoveAt and UpdateMaxMin divide by it to turn metres into degrees.
            GlobalPosScale = 111120.0;
            Frequency = 10;

            myImage = null;
        }
        /// <summary>
        /// Same setup as the parameterless constructor, attached to the given host and base item
        /// via ccGraph.
        /// </summary>
        public ccRaceMap(VelnonorUC fi, VelnonorItem baseItem) : base(fi, baseItem)
        {
            myMouseState = MouseState.None;
            myAngleMode = AngleMode.North;
            myViewMode = ViewMode.Free;
            myGridMode = GridMode.Disabled;

            myCustomAngle = 0f;
            myCustomZoom_NM = 1f;
            myCustomZoom_m = 1852f;

            myZoomTimer = new Timer();
            myZoomTimer.Interval = 200;
            myZoomTimer.Enabled = false;
            myZoomTimer.Tick += new EventHandler(OnZoomTimer);
            myZoomCount = 0;
            myZoomIn = false;

            myCseStr = "";
            myCseVar = null;
            myCseLocal = false;
            myBoat = null;
            myOBoat = null;
            myMarks = new List<grItem>();

            myMoveX = 0f;
            myMoveY = 0f;

            myCoast = new VelnonorCoast(0, System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\Coast.dat", this, VelnonorCoast.Type.Coast);

            myCoastDebug = false;
            myScaleLevel = 1;

            myGrid = new VelnonorMapGrid(this);

            InitializeComponent();

            this.BackColor = Color.LightCyan;

            GlobalPosScale = 111120.0;
            Frequency = 10;

            myImage = null;
        }

        /// <summary>
        /// Parses the names written by SaveProperties (the enum's ToString). Any other string,
        /// including null or empty, gives North.
        /// </summary>
        private AngleMode StringToAngleMode(string sValue)
        {
            switch (sValue)
            {
                case "Course":
                    return AngleMode.Course;
                case "Custom":
                    return AngleMode.Custom;
                default:
                    return AngleMode.North;
            }
        }
        /// <summary>
        /// Unknown or missing text falls back to Free, the mode with no automatic centring.
        /// </summary>
        private ViewMode StringToViewMode(string sValue)
        {
            switch (sValue)
            {
                case "Boat":
                    return ViewMode.Boat;
                case "Boat_Mark":
                    return ViewMode.Boat_Mark;
                case "Boat_Boat":
                    return ViewMode.Boat_Boat;
                case "All":
                    return ViewMode.All;
                default:
                    return ViewMode.Free;
            }
        }
        /// <summary>
        /// Anything other than "Enabled" gives Disabled.
        /// </summary>
        private GridMode StringToGridMode(string sValue)
        {
            switch (sValue)
            {
                case "Disabled":
                    return GridMode.Disabled;
                case "Enabled":
                    return GridMode.Enabled;
                default:
                    return GridMode.Disabled;
            }
        }

        /// <summary>
        /// Centres on the boat alone at a fixed zoom. All items lose UseToCenter first, so no item
        /// from an earlier mode stays part of the centring.
        /// </summary>
        private void InitViewBoat()
        {
            for (int i = 0; i < GRList.Count; i++)
            {
                GRList[i].UseToCenter = false;
            }
            if (myBoat != null) myBoat.UseToCenter = true;

            AutoCenter = true;
            // With AutoZoom off the user keeps the zoom, so the zoom popup stays reachable through
            // chkZoom.
            AutoZoom = false;
            UpdateZoom();

            chkView.Text = btViewBoat.Text;
            chkZoom.Visible = true;

            PicCursor = Cursors.Default;
            // Ends any drag that was running in Free mode.
            myMouseState = MouseState.None;
        }
        /// <summary>
        /// Centres and auto-zooms so the boat and every mark stay in view; manual zoom is hidden
        /// because AutoZoom would override it.
        /// </summary>
        private void InitViewBoatMark()
        {
            for (int i = 0; i < GRList.Count; i++)
            {
                GRList[i].UseToCenter = false;
            }
            if (myBoat != null) myBoat.UseToCenter = true;
            for (int i = 0; i < myMarks.Count; i++)
            {
                myMarks[i].UseToCenter = true;
            }

            AutoCenter = true;
            AutoZoom = true;

            chkView.Text = btViewBM.Text;
            chkZoom.Visible = false;

            PicCursor = Cursors.Default;
            myMouseState = MouseState.None;
        }
        /// <summary>
        /// Auto-centres and auto-zooms to keep both the boat and the other boat in view.
        /// </summary>
        private void InitViewBoatBoat()
        {
            for (int i = 0; i < GRList.Count; i++)
            {
                GRList[i].UseToCenter = false;
            }
            if (myBoat != null) myBoat.UseToCenter = true;
            if (myOBoat != null) myOBoat.UseToCenter = true;

            AutoCenter = true;
            AutoZoom = true;

            chkView.Text = btViewBB.Text;
            chkZoom.Visible = false;

            PicCursor = Cursors.Default;
            myMouseState = MouseState.None;
        }
        /// <summary>
        /// Every item takes part in centring and zoom.
        /// </summary>
        private void InitViewAll()
        {
            for (int i = 0; i < GRList.Count; i++)
            {
                GRList[i].UseToCenter = true;
            }

            AutoCenter = true;
            AutoZoom = true;

            chkView.Text = btViewAll.Text;
            chkZoom.Visible = false;

            PicCursor = Cursors.Default;
            myMouseState = MouseState.None;
        }
        /// <summary>
        /// Turns off auto-centring and auto-zoom. The NoMove2D cursor is the signal PicMouseDown
        /// checks before starting a drag.
        /// </summary>
        private void InitViewFree()
        {
            for (int i = 0; i < GRList.Count; i++)
            {
                GRList[i].UseToCenter = false;
            }

            AutoCenter = false;
            AutoZoom = false;

            chkView.Text = btViewFree.Text;
            chkZoom.Visible = true;

            PicCursor = Cursors.NoMove2D;
        }

        /// <summary>
        /// Sets the grid button label from GridSize, using the text of the hidden En/Dis buttons: a
        /// positive size shows En, zero or less shows Dis.
        /// </summary>
        private void InitGrid()
        {
            if (myGrid.GridSize > 0.0)
            {
                chkGrid.Text = btGridEnable.Text;
            }
            else
            {
                chkGrid.Text = btGridDisable.Text;
            }
        }

        /// <summary>
        /// Repaints the chkAng icon, rotated by newAngle degrees about the point (16,16), so a
        /// 32-pixel icon turns in place.
        /// </summary>
        private void PaintAngleMode(Image newImage, float newAngle)
        {
            Graphics g = Graphics.FromImage(chkAng.BackgroundImage);

            g.Clear(Color.White);
            g.ResetTransform();
            if (newAngle != 0f)
            {
                double cos = Math.Cos(newAngle * VelnonorCoast.DEG_TO_RAD);
                double sin = Math.Sin(newAngle * VelnonorCoast.DEG_TO_RAD);

                g.RotateTransform(newAngle);
                // The offsets undo the shift that rotating about the origin causes. For 90
                // degrees, cos 0 and sin 1 give (0,-32); after rotation the image covers 0..32 on
                // both axes again.
                g.DrawImage(newImage, (float)((cos - 1.0) * 16.0 + sin * 16.0), (float)((cos - 1.0) * 16.0 - sin * 16.0));
            }
            else
            {
                g.DrawImage(newImage, 0, 0);
            }
            // The Graphics is drawn straight into chkAng's background bitmap and released at once;
            // Refresh then shows the change.
            g.Dispose();

            chkAng.Refresh();
        }

        public override void RefreshWindow()
        {
            // Resolves the course variable again, because the variable object behind the name can
            // change when the window is refreshed.
            myCseVar = StringToVariable(myCseStr, myCseLocal);

            base.RefreshWindow();
        }

        public override void LoadProperties()
        {
            base.LoadProperties();

            // Loads the centre, base size, modes, grid size, custom angle and custom zoom, then
            // the course variable. UpdateZoom runs last so the loaded size is clamped and applied.
            X0 = StringToDouble(UCProperties.GetAttribute("X0"));
            Y0 = StringToDouble(UCProperties.GetAttribute("Y0"));
            myX0Rad = X0 * VelnonorCoast.DEG_TO_RAD;
            myY0Rad = Y0 * VelnonorCoast.DEG_TO_RAD;
            BaseHeight = StringToDouble(UCProperties.GetAttribute("ZoomHeight"));
            BaseWidth = StringToDouble(UCProperties.GetAttribute("ZoomWidth"));
            myAngleMode = StringToAngleMode(UCProperties.GetAttribute("AngleMode"));
            myViewMode = StringToViewMode(UCProperties.GetAttribute("ViewMode"));
            myGridMode = StringToGridMode(UCProperties.GetAttribute("GridMode"));
            myGrid.GridSize = StringToInt(UCProperties.GetAttribute("GridSize"));
            myCustomAngle = StringToSingle(UCProperties.GetAttribute("CustomAngle"));
            myCustomZoom_NM = StringToSingle(UCProperties.GetAttribute("CustomZoom"));
            // Example: a stored CustomZoom of 2 gives 3704 m.
            myCustomZoom_m = 1852f * myCustomZoom_NM;

            myCseStr = UCProperties.GetAttribute("CseVar");
            myCseLocal = StringToBool(UCProperties.GetAttribute("CseLocal"));
            myCseVar = StringToVariable(myCseStr, myCseLocal);

            UpdateZoom();
        }
        /// <summary>
        /// Writes every value LoadProperties reads. Enum modes are stored by name, which the
        /// StringTo* parsers read back.
        /// </summary>
        public override void SaveProperties()
        {
            UCProperties.SetAttribute("X0", X0.ToString(FMng.Format));
            UCProperties.SetAttribute("Y0", Y0.ToString(FMng.Format));
            UCProperties.SetAttribute("ZoomHeight", BaseHeight.ToString(FMng.Format));
            UCProperties.SetAttribute("ZoomWidth", BaseWidth.ToString(FMng.Format));
            UCProperties.SetAttribute("AngleMode", myAngleMode.ToString());
            UCProperties.SetAttribute("ViewMode", myViewMode.ToString());
            UCProperties.SetAttribute("GridMode", myGridMode.ToString());
            UCProperties.SetAttribute("GridSize", myGrid.GridSize.ToString(FMng.Format));
            UCProperties.SetAttribute("CustomAngle", myCustomAngle.ToString(FMng.Format));
            UCProperties.SetAttribute("CustomZoom", myCustomZoom_NM.ToString(FMng.Format));

            UCProperties.SetAttribute("CseVar", myCseStr);
            UCProperties.SetAttribute("CseLocal", BoolToString(myCseLocal));

            base.SaveProperties();
        }

        /// <summary>
        /// After the base load, sorts items by ItemName. With two "Boat" items the later one wins,
        /// and every "Mark" is added to myMarks.
        /// </summary>
        public override void OnLoad()
        {
            base.OnLoad();

            for (int i = 0; i < GRList.Count; i++)
            {
                switch (GRList[i].GRProperties.ItemName)
                {
                    case "Boat":
                        myBoat = GRList[i];
                        break;
                    case "OtherBoat":
                        myOBoat = GRList[i];
                        break;
                    case "Mark":
                        myMarks.Add(GRList[i]);
                        break;
                }
            }

            // Course mode paints the icon unrotated here; UpdateGraph turns it once the course is
            // known. North mode does not touch Ang0.
            switch (myAngleMode)
            {
                case AngleMode.Course:
                    PaintAngleMode(btAngBoat.BackgroundImage, 0f);
                    break;
                case AngleMode.Custom:
                    // The map angle is the negative of the custom angle, so a custom angle of 30
                    // turns the drawing by -30 degrees.
                    Ang0 = -myCustomAngle;
                    PaintAngleMode(btAngCustom.BackgroundImage, Ang0);
                    chkAng.Text = ((int)myCustomAngle).ToString(FMng.Format);
                    break;
                default:
                    PaintAngleMode(btAng0.BackgroundImage, 0f);
                    break;
            }

            switch (myViewMode)
            {
                case ViewMode.Boat:
                    InitViewBoat();
                    break;
                case ViewMode.Boat_Mark:
                    InitViewBoatMark();
                    break;
                case ViewMode.Boat_Boat:
                    InitViewBoatBoat();
                    break;
                case ViewMode.All:
                    InitViewAll();
                    break;
                default:
                    InitViewFree();
                    break;
            }

            // Only the grid button label is set here; grid drawing depends on myGridMode, which
            // chkGrid changes.
            InitGrid();
        }

        public override void UpdateZoom()
        {
            // Limits both view sizes to the Earth's diameter, so zooming out cannot go past the
            // whole globe.
            if (BaseWidth > VelnonorCoast.EARTH_D) BaseWidth = VelnonorCoast.EARTH_D;
            if (BaseHeight > VelnonorCoast.EARTH_D) BaseHeight = VelnonorCoast.EARTH_D;

            base.UpdateZoom();
        }
        /// <summary>
        /// In Course mode, sets Ang0 to minus the current course on every update so the boat's
        /// heading points up, and turns the icon to match.
        /// </summary>
        public override void UpdateGraph()
        {
            if (myAngleMode == AngleMode.Course && myCseVar != null)
            {
                Ang0 = -myCseVar.ToFloat();
                PaintAngleMode(btAngBoat.BackgroundImage, Ang0);
            }

            base.UpdateGraph();
        }

        /// <summary>
        /// Paints the background layers before the base class draws the items. Exceptions are
        /// swallowed so a coast or grid failure does not stop the rest of the picture.
        /// </summary>
        public override void PicPaintBefore(Graphics gr)
        {   
            base.PicPaintBefore(gr);

            try
            {
                int sr = 0;

                if (!myCoastDebug)
                {
                    // Thresholds in metres are 12, 30, 300, 900 and 2700 nautical miles. Example:
                    // BaseDiag 40000 falls below 55560 but not below 22224, so level 5.
                    if (BaseDiag < 22224.0) myScaleLevel = 6;
                    else if (BaseDiag < 55560.0) myScaleLevel = 5;
                    else if (BaseDiag < 555600.0) myScaleLevel = 4;
                    else if (BaseDiag < 1666800.0) myScaleLevel = 3;
                    else if (BaseDiag < 5000400.0) myScaleLevel = 2;
                    else myScaleLevel = 1;

                    // At the widest level, space is painted black and the globe is a LightCyan
                    // disk of Earth radius around the centre, matching the rim clamp in
                    // GlobalToBase.
                    if (myScaleLevel == 1)
                    {
                        gr.Clear(Color.Black);
                        gr.FillEllipse(Brushes.LightCyan, BaseToPicX(-VelnonorCoast.EARTH_R), BaseToPicY(VelnonorCoast.EARTH_R), BaseToPic(VelnonorCoast.EARTH_D), BaseToPic(VelnonorCoast.EARTH_D));
                    }

                    sr = myCoast.Paint(myScaleLevel, gr, false);
                }
                else
                {
                    // Debug mode keeps the hand-set scale level and writes the value returned by
                    // Paint near the bottom-right corner.
                    sr = myCoast.Paint(myScaleLevel, gr, true);
                    gr.DrawString(sr.ToString(), this.Font, Brushes.Black, PicWidth - 50, PicHeight - 50);
                }

                if(myGridMode == GridMode.Enabled)
                {
                    myGrid.PaintOnMap(myScaleLevel, gr, myCoastDebug);
                }
            }
            catch
            {
            }
        }

        public override void PicPaintAfter(Graphics gr)
        {
            base.PicPaintAfter(gr);
            try
            {
                // Copies the map pixels under pbDebug into its background so the small box shows
                // the chart. A failure here, such as Image not being a Bitmap, is ignored and the
                // old background stays; a replaced one is released.
                Image imgOld = pbDebug.BackgroundImage;
                pbDebug.BackgroundImage = ((Bitmap)Image).Clone(new Rectangle(pbDebug.Location, pbDebug.Size), ((Bitmap)Image).PixelFormat);
                if (imgOld != null) imgOld.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// A drag starts only while the cursor is NoMove2D, which only InitViewFree and
        /// btViewFree_Click set.
        /// </summary>
        public override void PicMouseDown()
        {
            base.PicMouseDown();

            if (PicCursor == Cursors.NoMove2D)
            {
                myMouseState = MouseState.Moving;
                myMoveX = PicMouseX;
                myMoveY = PicMouseY;
            }
        }
        /// <summary>
        /// Pans the view opposite to the mouse, so the map follows the pointer.
        /// </summary>
        public override void PicMouseMove()
        {
            base.PicMouseMove();

            if (myMouseState == MouseState.Moving)
            {
                double sin = Math.Sin(Ang0 * VelnonorCoast.DEG_TO_RAD);
                double cos = Math.Cos(Ang0 * VelnonorCoast.DEG_TO_RAD);

                // Pixel deltas become metres. They are reversed because the centre moves against
                // the drag.
                double dX = (myMoveX - PicMouseX) * PicToBaseScale;
                double dY = (myMoveY - PicMouseY) * PicToBaseScale;

                // Rotates by Ang0 so panning follows the screen on a rotated map, and flips Y
                // because screen Y grows downward. At Ang0 0, dragging 10 px right gives
                // MoveAt(-10×scale, 0), so the centre moves west.
                MoveAt(dX * cos + dY * sin, -dY * cos + dX * sin);

                myMoveX = PicMouseX;
                myMoveY = PicMouseY;
            }
        }
        public override void PicMouseUp()
        {
            base.PicMouseUp();
            // Ends the drag even if the base class did not; the next move does nothing.
            myMouseState = MouseState.None;
        }

        /// <summary>
        /// Sets the degree bounds of the view from half the base diagonal. Example: BaseDiag 222240
        /// m gives 1 degree of latitude; at Y0 60, cos is 0.5, so 2 degrees of longitude.
        /// </summary>
        public override void UpdateMaxMin()
        {
            double lChange = BaseDiag / 2.0 / GlobalPosScale;

            double ltemp = lChange;
            // Caps the latitude extent at 90 degrees and the longitude extent at 180, since near
            // the poles the division by cos(Y0) grows without bound.
            if (ltemp > 90.0) ltemp = 90.0;
            MaxY = Y0 + ltemp;
            MinY = Y0 - ltemp;
            lChange = lChange / Math.Cos(Y0 * VelnonorCoast.DEG_TO_RAD);
            if (lChange > 180.0) lChange = 180.0;
            MaxX = X0 + lChange;
            MinX = X0 - lChange;

            myX0Rad = X0 * VelnonorCoast.DEG_TO_RAD;
            myY0Rad = Y0 * VelnonorCoast.DEG_TO_RAD;
        }

        /// <summary>
        /// Moves the centre by metres east (dX) and north (dY), converted at 111120 m per degree
        /// with no cos(latitude) factor.
        /// </summary>
        public override void MoveAt(double dX, double dY)
        {
            X0 += (dX / GlobalPosScale);
            Y0 += (dY / GlobalPosScale);

            // Longitude wraps and latitude is clamped. Example: X0 179.5 moved 111120 m east
            // becomes 180.5, then -179.5.
            if (X0 > 180.0) X0 -= 360.0;
            else if (X0 < -180.0) X0 += 360.0;
            if (Y0 > 90.0) Y0 = 90.0;
            else if (Y0 < -90.0) Y0 = -90.0;
            myX0Rad = X0 * VelnonorCoast.DEG_TO_RAD;
            myY0Rad = Y0 * VelnonorCoast.DEG_TO_RAD;

            // Recomputes the bounds, which also refreshes the radian centre.
            UpdateMaxMin();
        }

        /// <summary>
        /// Tests a degree position against the visible rectangle using the same projection
        /// GlobalToBase would use at the current scale level.
        /// </summary>
        public override bool IsVisiblePoint(double dGX, double dGY)
        {
            dGX *= VelnonorCoast.DEG_TO_RAD; dGY *= VelnonorCoast.DEG_TO_RAD;

            if (myCoastDebug)
            {
                double oY = (dGY - myY0Rad) * VelnonorCoast.EARTH_R;
                double oX = (dGX - myX0Rad) * VelnonorCoast.EARTH_R;

                if (oX > VisibleRight || oX < VisibleLeft || oY > VisibleTop || oY < VisibleDown) return false;
                else return true;
            }
            else
            {
                // Levels 5 and 6 (zoomed in) use equirectangular metres, with longitude scaled by
                // the cosine of the point's own latitude.
                if (myScaleLevel > 4)
                {
                    double oY = (dGY - myY0Rad) * VelnonorCoast.EARTH_R;
                    double oX = (dGX - myX0Rad) * VelnonorCoast.EARTH_R * Math.Cos(dGY);

                    if (oX > VisibleRight || oX < VisibleLeft || oY > VisibleTop || oY < VisibleDown) return false;
                    else return true;
                }
                else
                {
                    // At levels 1 to 4 the map is orthographic, centred on the view centre. Points
                    // more than 90 degrees of latitude away, or with a negative cosine of angular
                    // distance (the far hemisphere), are hidden before being projected.
                    if (dGY < myY0Rad - PI_2 || dGY > myY0Rad + PI_2) return false;
                    else
                    {
                        double dX = dGX - myX0Rad;
                        if (0.0 > Math.Sin(myY0Rad) * Math.Sin(dGY) + Math.Cos(myY0Rad) * Math.Cos(dGY) * Math.Cos(dX)) return false;
                        else
                        {
                            double oY = VelnonorCoast.EARTH_R * (Math.Cos(myY0Rad) * Math.Sin(dGY) - Math.Sin(myY0Rad) * Math.Cos(dGY) * Math.Cos(dX));
                            double oX = VelnonorCoast.EARTH_R * Math.Cos(dGY) * Math.Sin(dX);

                            if (oX > VisibleRight || oX < VisibleLeft || oY > VisibleTop || oY < VisibleDown) return false;
                            else return true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Conservative box test: the area is hidden only when both corners, or at orthographic
        /// levels all four corner combinations, lie beyond the same edge. It can return true for an
        /// area that is not actually visible.
        /// </summary>
        public override bool IsVisibleArea(double dGX1, double dGY1, double dGX2, double dGY2)
        {
            dGX1 *= VelnonorCoast.DEG_TO_RAD; dGY1 *= VelnonorCoast.DEG_TO_RAD;
            dGX2 *= VelnonorCoast.DEG_TO_RAD; dGY2 *= VelnonorCoast.DEG_TO_RAD;

            if (myCoastDebug)
            {
                double oX1 = (dGX1 - myX0Rad) * VelnonorCoast.EARTH_R;
                double oY1 = (dGY1 - myY0Rad) * VelnonorCoast.EARTH_R;
                double oX2 = (dGX2 - myX0Rad) * VelnonorCoast.EARTH_R;
                double oY2 = (dGY2 - myY0Rad) * VelnonorCoast.EARTH_R;

                if (((oX1 > VisibleRight && oX2 > VisibleRight) ||
                    (oX1 < VisibleLeft && oX2 < VisibleLeft)) ||
                    ((oY1 > VisibleTop && oY2 > VisibleTop) ||
                    (oY1 < VisibleDown && oY2 < VisibleDown))) return false;
                else return true;
            }
            else
            {
                if (myScaleLevel > 4)
                {
                    double oX1 = (dGX1 - myX0Rad) * VelnonorCoast.EARTH_R * Math.Cos(dGY1);
                    double oY1 = (dGY1 - myY0Rad) * VelnonorCoast.EARTH_R;
                    double oX2 = (dGX2 - myX0Rad) * VelnonorCoast.EARTH_R * Math.Cos(dGY2);
                    double oY2 = (dGY2 - myY0Rad) * VelnonorCoast.EARTH_R;

                    if (((oX1 > VisibleRight && oX2 > VisibleRight) ||
                        (oX1 < VisibleLeft && oX2 < VisibleLeft)) ||
                        ((oY1 > VisibleTop && oY2 > VisibleTop) ||
                        (oY1 < VisibleDown && oY2 < VisibleDown)))
                        return false;
                    else return true;
                }
                else
                {
                    // Rejects the box only when both latitudes are more than 90 degrees from the
                    // centre on the same side.
                    if (dGY1 < myY0Rad - PI_2 && dGY2 < myY0Rad - PI_2 || dGY1 > myY0Rad + PI_2 && dGY2 > myY0Rad + PI_2) return false;
                    else
                    {
                        double dX1 = dGX1 - myX0Rad;
                        double dX2 = dGX2 - myX0Rad;
                        // Each flag tests one corner (latitude 1 or 2 with longitude 1 or 2) for
                        // being on the far hemisphere; the box is dropped only if all four are.
                        bool v11 = 0.0 > Math.Sin(myY0Rad) * Math.Sin(dGY1) + Math.Cos(myY0Rad) * Math.Cos(dGY1) * Math.Cos(dX1);
                        bool v12 = 0.0 > Math.Sin(myY0Rad) * Math.Sin(dGY2) + Math.Cos(myY0Rad) * Math.Cos(dGY2) * Math.Cos(dX1);
                        bool v21 = 0.0 > Math.Sin(myY0Rad) * Math.Sin(dGY1) + Math.Cos(myY0Rad) * Math.Cos(dGY1) * Math.Cos(dX2);
                        bool v22 = 0.0 > Math.Sin(myY0Rad) * Math.Sin(dGY2) + Math.Cos(myY0Rad) * Math.Cos(dGY2) * Math.Cos(dX2);

                        if (v11 && v12 && v21 && v22) return false;
                        else
                        {
                            double oX11 = VelnonorCoast.EARTH_R * Math.Cos(dGY1) * Math.Sin(dX1);
                            double oY11 = VelnonorCoast.EARTH_R * (Math.Cos(myY0Rad) * Math.Sin(dGY1) - Math.Sin(myY0Rad) * Math.Cos(dGY1) * Math.Cos(dX1));
                            double oX12 = VelnonorCoast.EARTH_R * Math.Cos(dGY2) * Math.Sin(dX1);
                            double oY12 = VelnonorCoast.EARTH_R * (Math.Cos(myY0Rad) * Math.Sin(dGY2) - Math.Sin(myY0Rad) * Math.Cos(dGY2) * Math.Cos(dX1));
                            double oX21 = VelnonorCoast.EARTH_R * Math.Cos(dGY1) * Math.Sin(dX2);
                            double oY21 = VelnonorCoast.EARTH_R * (Math.Cos(myY0Rad) * Math.Sin(dGY1) - Math.Sin(myY0Rad) * Math.Cos(dGY1) * Math.Cos(dX2));
                            double oX22 = VelnonorCoast.EARTH_R * Math.Cos(dGY2) * Math.Sin(dX2);
                            double oY22 = VelnonorCoast.EARTH_R * (Math.Cos(myY0Rad) * Math.Sin(dGY2) - Math.Sin(myY0Rad) * Math.Cos(dGY2) * Math.Cos(dX2));

                            if (((oX11 > VisibleRight && oX12 > VisibleRight && oX21 > VisibleRight && oX22 > VisibleRight) ||
                                (oX11 < VisibleLeft && oX12 < VisibleLeft && oX21 < VisibleLeft && oX22 < VisibleLeft)) ||
                                ((oY11 > VisibleTop && oY12 > VisibleTop && oY21 > VisibleTop && oY22 > VisibleTop) ||
                                (oY11 < VisibleDown && oY12 < VisibleDown && oY21 < VisibleDown && oY22 < VisibleDown))) return false;
                            else return true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Projects degrees to base metres. Debug mode uses plain equirectangular, levels 5 and 6
        /// use equirectangular with cos(latitude), and levels 1 to 4 use orthographic around the
        /// view centre.
        /// </summary>
        public override void GlobalToBase(double dGX, double dGY, ref double dBX, ref double dBY)
        {
            dGX *= VelnonorCoast.DEG_TO_RAD; dGY *= VelnonorCoast.DEG_TO_RAD;

            if (myCoastDebug)
            {
                dBY = (dGY - myY0Rad) * VelnonorCoast.EARTH_R;
                dBX = (dGX - myX0Rad) * VelnonorCoast.EARTH_R;
            }
            else
            {
                if (myScaleLevel > 4)
                {
                    dBY = (dGY - myY0Rad) * VelnonorCoast.EARTH_R;
                    dBX = (dGX - myX0Rad) * VelnonorCoast.EARTH_R * Math.Cos(dGY);
                }
                else
                {
                    double dX = dGX - myX0Rad;

                    dBX = VelnonorCoast.EARTH_R * Math.Cos(dGY) * Math.Sin(dX);
                    dBY = VelnonorCoast.EARTH_R * (Math.Cos(myY0Rad) * Math.Sin(dGY) - Math.Sin(myY0Rad) * Math.Cos(dGY) * Math.Cos(dX));

                    // At the globe level, points on the far hemisphere are moved onto the disk rim
                    // in the direction of their projection, so shapes crossing the horizon end at
                    // the edge. Example: a hidden point projecting to (0,-1000) goes to
                    // (0,-EARTH_R).
                    if (myScaleLevel == 1)
                    {
                        if (0.0 > Math.Sin(myY0Rad) * Math.Sin(dGY) + Math.Cos(myY0Rad) * Math.Cos(dGY) * Math.Cos(dX))
                        {
                            double angle = Math.Atan2(dBY, dBX);

                            dBX = VelnonorCoast.EARTH_R * Math.Cos(angle);
                            dBY = VelnonorCoast.EARTH_R * Math.Sin(angle);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Corrects a bearing fA for the projection's meridian tilt by subtracting (longitude
        /// offset × sin(centre latitude)) degrees. Example: 10 degrees east of the centre at
        /// latitude 30 removes 5 degrees. Debug mode returns fA unchanged.
        /// </summary>
        public override float GlobalToBaseAngle(double dGX, double dGY, float fA)
        {
            if (myCoastDebug)
            {
                return fA;
            }
            else
            {
                return fA - (float)((dGX - X0) * Math.Sin(Y0 * VelnonorCoast.DEG_TO_RAD));
            }
        }

        #region Buttons

        /// <summary>
        /// Opens or closes the angle choices. Opening it unchecks the View and Zoom toggles, whose
        /// handlers hide their own buttons, so only one group is shown at a time.
        /// </summary>
        private void chkAng_CheckedChanged(object sender, EventArgs e)
        {
            if (chkAng.Checked)
            {
                btAng0.Visible = true;
                btAngBoat.Visible = true;
                btAngCustom.Visible = true;

                chkView.Checked = false;
                chkZoom.Checked = false;
            }
            else
            {
                btAng0.Visible = false;
                btAngBoat.Visible = false;
                btAngCustom.Visible = false;
            }
        }
        /// <summary>
        /// North up: no rotation, plain label, and the popup closes.
        /// </summary>
        private void btAng0_Click(object sender, EventArgs e)
        {
            myAngleMode = AngleMode.North;
            Ang0 = 0f;
            PaintAngleMode(btAng0.BackgroundImage, Ang0);
            chkAng.Text = "";
            chkAng.Checked = false;
        }
        /// <summary>
        /// Course up, using the current course at once, or 0 if the variable is not resolved;
        /// UpdateGraph keeps it updated afterwards.
        /// </summary>
        private void btAngBoat_Click(object sender, EventArgs e)
        {
            myAngleMode = AngleMode.Course;
            if (myCseVar != null) Ang0 = -myCseVar.ToFloat();
            else Ang0 = 0f;
            PaintAngleMode(btAngBoat.BackgroundImage, Ang0);
            chkAng.Text = "";
            chkAng.Checked = false;
        }
        /// <summary>
        /// Asks for an angle on the keypad, starting from the current one. The label shows the
        /// whole degrees: 45.7 shows "45".
        /// </summary>
        private void btAngCustom_Click(object sender, EventArgs e)
        {
            myAngleMode = AngleMode.Custom;
            myCustomAngle = StringToSingle(FMng.GetKeypadValue("Custom Angle", myCustomAngle.ToString(FMng.Format), TextBoxNum.TextNumType.Float));
            Ang0 = -myCustomAngle;
            PaintAngleMode(btAngCustom.BackgroundImage, Ang0);
            chkAng.Text = ((int)myCustomAngle).ToString(FMng.Format);
            chkAng.Checked = false;
        }

        /// <summary>
        /// Opens or closes the view choices and closes the other two groups.
        /// </summary>
        private void chkView_CheckedChanged(object sender, EventArgs e)
        {
            if (chkView.Checked)
            {
                btViewBoat.Visible = true;
                btViewBM.Visible = true;
                btViewBB.Visible = true;
                btViewAll.Visible = true;
                btViewFree.Visible = true;

                chkAng.Checked = false;
                chkZoom.Checked = false;
            }
            else
            {
                btViewBoat.Visible = false;
                btViewBM.Visible = false;
                btViewBB.Visible = false;
                btViewAll.Visible = false;
                btViewFree.Visible = false;
            }
        }
        /// <summary>
        /// Each view button stores the mode for SaveProperties, applies it, and closes the popup.
        /// </summary>
        private void btViewBoat_Click(object sender, EventArgs e)
        {
            myViewMode = ViewMode.Boat;
            InitViewBoat();
            chkView.Checked = false;
        }
        private void btViewBM_Click(object sender, EventArgs e)
        {
            myViewMode = ViewMode.Boat_Mark;
            InitViewBoatMark();
            chkView.Checked = false;
        }
        private void btViewBB_Click(object sender, EventArgs e)
        {
            myViewMode = ViewMode.Boat_Boat;
            InitViewBoatBoat();
            chkView.Checked = false;
        }
        private void btViewAll_Click(object sender, EventArgs e)
        {
            myViewMode = ViewMode.All;
            InitViewAll();
            chkView.Checked = false;
        }
        private void btViewFree_Click(object sender, EventArgs e)
        {
            myViewMode = ViewMode.Free;
            InitViewFree();
            chkView.Checked = false;
            PicCursor = Cursors.NoMove2D;
        }

        /// <summary>
        /// Enabling the grid shows the +/- size buttons; PicPaintBefore draws the grid only while
        /// the mode is Enabled.
        /// </summary>
        private void chkGrid_CheckedChanged(object sender, EventArgs e)
        {
            if(chkGrid.Checked)
            {
                myGridMode = GridMode.Enabled;
            }
            else
            {
                myGridMode = GridMode.Disabled;
            }

            btGridAdd.Visible = chkGrid.Checked;
            btGridDel.Visible = chkGrid.Checked;
        }
        /// <summary>
        /// Changes the grid size by one step with no limits here; InitGrid and the grid painter
        /// interpret the value.
        /// </summary>
        private void btGridDel_Click(object sender, EventArgs e)
        {
            myGrid.GridSize--;
        }
        private void btGridAdd_Click(object sender, EventArgs e)
        {
            myGrid.GridSize++;
        }
        
        /// <summary>
        /// Opens or closes the zoom buttons and closes the other two groups.
        /// </summary>
        private void chkZoom_CheckedChanged(object sender, EventArgs e)
        {
            if (chkZoom.Checked)
            {
                btZoomIn.Visible = true;
                btZoomOut.Visible = true;
                btZoomCustom.Visible = true;

                chkAng.Checked = false;
                chkView.Checked = false;
            }
            else
            {
                btZoomIn.Visible = false;
                btZoomOut.Visible = false;
                btZoomCustom.Visible = false;
            }
        }
        /// <summary>
        /// Starts the repeat timer. A short press is handled in MouseUp, a long one by OnZoomTimer.
        /// </summary>
        private void btZoomIn_MouseDown(object sender, MouseEventArgs e)
        {
            myZoomCount = 0;
            myZoomIn = true;
            myZoomTimer.Enabled = true;
        }
        private void btZoomIn_MouseUp(object sender, MouseEventArgs e)
        {
            myZoomTimer.Enabled = false;
            // Released before 5 ticks (under about one second), a press zooms in one step of 0.9.
            // After a longer hold the timer has already zoomed, so no extra step is added.
            if (myZoomCount < 5)
            {
                BaseHeight *= 0.9;
                BaseWidth *= 0.9;
                UpdateZoom();
            }
        }
        private void btZoomOut_MouseDown(object sender, MouseEventArgs e)
        {
            myZoomCount = 0;
            myZoomIn = false;
            myZoomTimer.Enabled = true;
        }
        private void btZoomOut_MouseUp(object sender, MouseEventArgs e)
        {
            myZoomTimer.Enabled = false;
            if (myZoomCount < 5)
            {
                // One zoom-out step of 1.1. It is not the exact inverse of 0.9 (0.9 × 1.1 = 0.99).
                BaseHeight *= 1.1;
                BaseWidth *= 1.1;
                UpdateZoom();
            }
        }
        /// <summary>
        /// Asks for a radius in nautical miles and shows that many miles on each side of the
        /// centre. Example: 2 NM gives 3704 m, so width and height are 7408 m. The label shows
        /// whole miles only.
        /// </summary>
        private void btZoomCustom_Click(object sender, EventArgs e)
        {
            myCustomZoom_NM = StringToSingle(FMng.GetKeypadValue("Custom Zoom", myCustomZoom_NM.ToString(FMng.Format), TextBoxNum.TextNumType.Float));
            myCustomZoom_m = myCustomZoom_NM * 1852f;
            BaseHeight = myCustomZoom_m * 2.0f;
            BaseWidth = myCustomZoom_m * 2.0f;
            UpdateZoom();
            btZoomCustom.Text = ((int)myCustomZoom_NM).ToString(FMng.Format);
            chkZoom.Checked = false;
        }
        /// <summary>
        /// From the fifth tick on (about one second of holding), each tick applies one zoom step in
        /// the stored direction.
        /// </summary>
        private void OnZoomTimer(object sender, EventArgs e)
        {
            myZoomCount++;
            if (myZoomCount > 4)
            {
                if (myZoomIn)
                {
                    BaseHeight *= 0.9;
                    BaseWidth *= 0.9;
                }
                else
                {
                    BaseHeight *= 1.1;
                    BaseWidth *= 1.1;
                }
                UpdateZoom();
            }
        }

        /// <summary>
        /// Double-clicking the small box toggles debug mode, which switches to the equirectangular
        /// projection and shows the scale buttons.
        /// </summary>
        private void pbDebug_DoubleClick(object sender, EventArgs e)
        {
            myCoastDebug = !myCoastDebug;
            btScaleDown.Visible = myCoastDebug;
            btScaleUp.Visible = myCoastDebug;
        }
        private void btScaleDown_Click(object sender, EventArgs e)
        {
            // The scale level stays at 1 or above; the up button has no upper limit.
            if (myScaleLevel > 1) myScaleLevel--;
        }
        private void btScaleUp_Click(object sender, EventArgs e)
        {
            myScaleLevel++;
        }

        #endregion

        private System.Windows.Forms.CheckBox chkZoom;
        private System.Windows.Forms.Button btAng0;
        private System.Windows.Forms.Button btAngBoat;
        private System.Windows.Forms.Button btAngCustom;
        private System.Windows.Forms.Button btViewAll;
        private System.Windows.Forms.Button btViewBM;
        private System.Windows.Forms.Button btViewBoat;
        private System.Windows.Forms.Button btZoomCustom;
        private System.Windows.Forms.Button btZoomOut;
        private System.Windows.Forms.Button btZoomIn;
        private System.Windows.Forms.CheckBox chkAng;
        private System.Windows.Forms.CheckBox chkView;
        private System.Windows.Forms.Button btViewFree;
        private System.Windows.Forms.Button btScaleUp;
        private System.Windows.Forms.Button btScaleDown;
        private System.Windows.Forms.Button btViewBB;
        private System.Windows.Forms.CheckBox chkGrid;
        private System.Windows.Forms.Button btGridAdd;
        private System.Windows.Forms.Button btGridDel;
        /// <summary>
        /// These two buttons are never shown and have no click handler; InitGrid only reads their
        /// Text.
        /// </summary>
        private System.Windows.Forms.Button btGridDisable;
        private System.Windows.Forms.Button btGridEnable;
        /// <summary>
        /// Small transparent box at the bottom-right; PicPaintAfter fills its background with the
        /// chart beneath it, and a double-click toggles debug mode.
        /// </summary>
        private System.Windows.Forms.PictureBox pbDebug;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes designer components, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: 40-pixel buttons in rows for angle, view, grid and zoom, each opened by
        /// the toggle in the left column, plus the debug box and scale buttons anchored at the
        /// bottom-right.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkZoom = new System.Windows.Forms.CheckBox();
            this.btAng0 = new System.Windows.Forms.Button();
            this.btAngBoat = new System.Windows.Forms.Button();
            this.btAngCustom = new System.Windows.Forms.Button();
            this.btViewAll = new System.Windows.Forms.Button();
            this.btViewBM = new System.Windows.Forms.Button();
            this.btViewBoat = new System.Windows.Forms.Button();
            this.btZoomCustom = new System.Windows.Forms.Button();
            this.btZoomOut = new System.Windows.Forms.Button();
            this.btZoomIn = new System.Windows.Forms.Button();
            this.chkAng = new System.Windows.Forms.CheckBox();
            this.chkView = new System.Windows.Forms.CheckBox();
            this.btViewFree = new System.Windows.Forms.Button();
            this.btScaleUp = new System.Windows.Forms.Button();
            this.btScaleDown = new System.Windows.Forms.Button();
            this.btViewBB = new System.Windows.Forms.Button();
            this.chkGrid = new System.Windows.Forms.CheckBox();
            this.btGridAdd = new System.Windows.Forms.Button();
            this.btGridDel = new System.Windows.Forms.Button();
            this.btGridDisable = new System.Windows.Forms.Button();
            this.btGridEnable = new System.Windows.Forms.Button();
            this.pbDebug = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbDebug)).BeginInit();
            this.SuspendLayout();
            // 
            // chkZoom
            // 
            this.chkZoom.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkZoom.BackColor = System.Drawing.Color.White;
            this.chkZoom.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.chkZoom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkZoom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkZoom.Location = new System.Drawing.Point(1, 127);
            this.chkZoom.Margin = new System.Windows.Forms.Padding(1);
            this.chkZoom.Name = "chkZoom";
            this.chkZoom.Size = new System.Drawing.Size(40, 40);
            this.chkZoom.TabIndex = 4;
            this.chkZoom.Text = "Zoom";
            this.chkZoom.UseVisualStyleBackColor = false;
            this.chkZoom.Visible = false;
            this.chkZoom.CheckedChanged += new System.EventHandler(this.chkZoom_CheckedChanged);
            // 
            // btAng0
            // 
            this.btAng0.BackColor = System.Drawing.Color.White;
            this.btAng0.BackgroundImage = global::LorroZa.Properties.Resources.MapAngNorth;
            this.btAng0.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btAng0.FlatAppearance.CheckedBackColor = System.Drawing.Color.Silver;
            this.btAng0.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btAng0.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btAng0.Location = new System.Drawing.Point(43, 1);
            this.btAng0.Margin = new System.Windows.Forms.Padding(1);
            this.btAng0.Name = "btAng0";
            this.btAng0.Size = new System.Drawing.Size(40, 40);
            this.btAng0.TabIndex = 7;
            this.btAng0.UseVisualStyleBackColor = false;
            this.btAng0.Visible = false;
            this.btAng0.Click += new System.EventHandler(this.btAng0_Click);
            // 
            // btAngBoat
            // 
            this.btAngBoat.BackColor = System.Drawing.Color.White;
            this.btAngBoat.BackgroundImage = global::LorroZa.Properties.Resources.MapAngCourse;
            this.btAngBoat.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btAngBoat.FlatAppearance.CheckedBackColor = System.Drawing.Color.Silver;
            this.btAngBoat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btAngBoat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btAngBoat.Location = new System.Drawing.Point(85, 1);
            this.btAngBoat.Margin = new System.Windows.Forms.Padding(1);
            this.btAngBoat.Name = "btAngBoat";
            this.btAngBoat.Size = new System.Drawing.Size(40, 40);
            this.btAngBoat.TabIndex = 8;
            this.btAngBoat.UseVisualStyleBackColor = false;
            this.btAngBoat.Visible = false;
            this.btAngBoat.Click += new System.EventHandler(this.btAngBoat_Click);
            // 
            // btAngCustom
            // 
            this.btAngCustom.BackColor = System.Drawing.Color.White;
            this.btAngCustom.BackgroundImage = global::LorroZa.Properties.Resources.MapAngFixed;
            this.btAngCustom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btAngCustom.FlatAppearance.CheckedBackColor = System.Drawing.Color.Silver;
            this.btAngCustom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btAngCustom.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btAngCustom.Location = new System.Drawing.Point(127, 1);
            this.btAngCustom.Margin = new System.Windows.Forms.Padding(1);
            this.btAngCustom.Name = "btAngCustom";
            this.btAngCustom.Size = new System.Drawing.Size(40, 40);
            this.btAngCustom.TabIndex = 9;
            this.btAngCustom.Text = "Fixed";
            this.btAngCustom.UseVisualStyleBackColor = false;
            this.btAngCustom.Visible = false;
            this.btAngCustom.Click += new System.EventHandler(this.btAngCustom_Click);
            // 
            // btViewAll
            // 
            this.btViewAll.BackColor = System.Drawing.Color.White;
            this.btViewAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btViewAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btViewAll.Location = new System.Drawing.Point(169, 43);
            this.btViewAll.Margin = new System.Windows.Forms.Padding(1);
            this.btViewAll.Name = "btViewAll";
            this.btViewAll.Size = new System.Drawing.Size(40, 40);
            this.btViewAll.TabIndex = 13;
            this.btViewAll.Text = "All";
            this.btViewAll.UseVisualStyleBackColor = false;
            this.btViewAll.Visible = false;
            this.btViewAll.Click += new System.EventHandler(this.btViewAll_Click);
            // 
            // btViewBM
            // 
            this.btViewBM.BackColor = System.Drawing.Color.White;
            this.btViewBM.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btViewBM.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btViewBM.Location = new System.Drawing.Point(85, 43);
            this.btViewBM.Margin = new System.Windows.Forms.Padding(1);
            this.btViewBM.Name = "btViewBM";
            this.btViewBM.Size = new System.Drawing.Size(40, 40);
            this.btViewBM.TabIndex = 12;
            this.btViewBM.Text = "BM";
            this.btViewBM.UseVisualStyleBackColor = false;
            this.btViewBM.Visible = false;
            this.btViewBM.Click += new System.EventHandler(this.btViewBM_Click);
            // 
            // btViewBoat
            // 
            this.btViewBoat.BackColor = System.Drawing.Color.White;
            this.btViewBoat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btViewBoat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btViewBoat.Location = new System.Drawing.Point(43, 43);
            this.btViewBoat.Margin = new System.Windows.Forms.Padding(1);
            this.btViewBoat.Name = "btViewBoat";
            this.btViewBoat.Size = new System.Drawing.Size(40, 40);
            this.btViewBoat.TabIndex = 11;
            this.btViewBoat.Text = "Boat";
            this.btViewBoat.UseVisualStyleBackColor = false;
            this.btViewBoat.Visible = false;
            this.btViewBoat.Click += new System.EventHandler(this.btViewBoat_Click);
            // 
            // btZoomCustom
            // 
            this.btZoomCustom.BackColor = System.Drawing.Color.White;
            this.btZoomCustom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btZoomCustom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btZoomCustom.Location = new System.Drawing.Point(127, 127);
            this.btZoomCustom.Margin = new System.Windows.Forms.Padding(1);
            this.btZoomCustom.Name = "btZoomCustom";
            this.btZoomCustom.Size = new System.Drawing.Size(40, 40);
            this.btZoomCustom.TabIndex = 17;
            this.btZoomCustom.Text = "1";
            this.btZoomCustom.UseVisualStyleBackColor = false;
            this.btZoomCustom.Visible = false;
            this.btZoomCustom.Click += new System.EventHandler(this.btZoomCustom_Click);
            // 
            // btZoomOut
            // 
            this.btZoomOut.BackColor = System.Drawing.Color.White;
            this.btZoomOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btZoomOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btZoomOut.Location = new System.Drawing.Point(85, 127);
            this.btZoomOut.Margin = new System.Windows.Forms.Padding(1);
            this.btZoomOut.Name = "btZoomOut";
            this.btZoomOut.Size = new System.Drawing.Size(40, 40);
            this.btZoomOut.TabIndex = 16;
            this.btZoomOut.Text = "-";
            this.btZoomOut.UseVisualStyleBackColor = false;
            this.btZoomOut.Visible = false;
            this.btZoomOut.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btZoomOut_MouseDown);
            this.btZoomOut.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btZoomOut_MouseUp);
            // 
            // btZoomIn
            // 
            this.btZoomIn.BackColor = System.Drawing.Color.White;
            this.btZoomIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btZoomIn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btZoomIn.Location = new System.Drawing.Point(43, 127);
            this.btZoomIn.Margin = new System.Windows.Forms.Padding(1);
            this.btZoomIn.Name = "btZoomIn";
            this.btZoomIn.Size = new System.Drawing.Size(40, 40);
            this.btZoomIn.TabIndex = 15;
            this.btZoomIn.Text = "+";
            this.btZoomIn.UseVisualStyleBackColor = false;
            this.btZoomIn.Visible = false;
            this.btZoomIn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btZoomIn_MouseDown);
            this.btZoomIn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btZoomIn_MouseUp);
            // 
            // chkAng
            // 
            this.chkAng.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkAng.BackColor = System.Drawing.Color.White;
            this.chkAng.BackgroundImage = global::LorroZa.Properties.Resources.MapAngCourse;
            this.chkAng.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.chkAng.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.chkAng.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkAng.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkAng.Location = new System.Drawing.Point(1, 1);
            this.chkAng.Margin = new System.Windows.Forms.Padding(1);
            this.chkAng.Name = "chkAng";
            this.chkAng.Size = new System.Drawing.Size(40, 40);
            this.chkAng.TabIndex = 18;
            this.chkAng.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkAng.UseVisualStyleBackColor = false;
            this.chkAng.CheckedChanged += new System.EventHandler(this.chkAng_CheckedChanged);
            // 
            // chkView
            // 
            this.chkView.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkView.BackColor = System.Drawing.Color.White;
            this.chkView.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.chkView.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkView.Location = new System.Drawing.Point(1, 43);
            this.chkView.Margin = new System.Windows.Forms.Padding(1);
            this.chkView.Name = "chkView";
            this.chkView.Size = new System.Drawing.Size(40, 40);
            this.chkView.TabIndex = 19;
            this.chkView.Text = "View";
            this.chkView.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkView.UseVisualStyleBackColor = false;
            this.chkView.CheckedChanged += new System.EventHandler(this.chkView_CheckedChanged);
            // 
            // btViewFree
            // 
            this.btViewFree.BackColor = System.Drawing.Color.White;
            this.btViewFree.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btViewFree.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btViewFree.Location = new System.Drawing.Point(211, 43);
            this.btViewFree.Margin = new System.Windows.Forms.Padding(1);
            this.btViewFree.Name = "btViewFree";
            this.btViewFree.Size = new System.Drawing.Size(40, 40);
            this.btViewFree.TabIndex = 20;
            this.btViewFree.Text = "Free";
            this.btViewFree.UseVisualStyleBackColor = false;
            this.btViewFree.Visible = false;
            this.btViewFree.Click += new System.EventHandler(this.btViewFree_Click);
            // 
            // btScaleUp
            // 
            this.btScaleUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btScaleUp.BackColor = System.Drawing.Color.White;
            this.btScaleUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btScaleUp.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btScaleUp.Location = new System.Drawing.Point(412, 157);
            this.btScaleUp.Margin = new System.Windows.Forms.Padding(1);
            this.btScaleUp.Name = "btScaleUp";
            this.btScaleUp.Size = new System.Drawing.Size(20, 20);
            this.btScaleUp.TabIndex = 22;
            this.btScaleUp.Text = "+";
            this.btScaleUp.UseVisualStyleBackColor = false;
            this.btScaleUp.Visible = false;
            this.btScaleUp.Click += new System.EventHandler(this.btScaleUp_Click);
            // 
            // btScaleDown
            // 
            this.btScaleDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btScaleDown.BackColor = System.Drawing.Color.White;
            this.btScaleDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btScaleDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btScaleDown.Location = new System.Drawing.Point(412, 179);
            this.btScaleDown.Margin = new System.Windows.Forms.Padding(1);
            this.btScaleDown.Name = "btScaleDown";
            this.btScaleDown.Size = new System.Drawing.Size(20, 20);
            this.btScaleDown.TabIndex = 23;
            this.btScaleDown.Text = "-";
            this.btScaleDown.UseVisualStyleBackColor = false;
            this.btScaleDown.Visible = false;
            this.btScaleDown.Click += new System.EventHandler(this.btScaleDown_Click);
            // 
            // btViewBB
            // 
            this.btViewBB.BackColor = System.Drawing.Color.White;
            this.btViewBB.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btViewBB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btViewBB.Location = new System.Drawing.Point(127, 43);
            this.btViewBB.Margin = new System.Windows.Forms.Padding(1);
            this.btViewBB.Name = "btViewBB";
            this.btViewBB.Size = new System.Drawing.Size(40, 40);
            this.btViewBB.TabIndex = 24;
            this.btViewBB.Text = "BB";
            this.btViewBB.UseVisualStyleBackColor = false;
            this.btViewBB.Visible = false;
            this.btViewBB.Click += new System.EventHandler(this.btViewBB_Click);
            // 
            // chkGrid
            // 
            this.chkGrid.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkGrid.BackColor = System.Drawing.Color.White;
            this.chkGrid.FlatAppearance.CheckedBackColor = System.Drawing.Color.LightGray;
            this.chkGrid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkGrid.Location = new System.Drawing.Point(1, 85);
            this.chkGrid.Margin = new System.Windows.Forms.Padding(1);
            this.chkGrid.Name = "chkGrid";
            this.chkGrid.Size = new System.Drawing.Size(40, 40);
            this.chkGrid.TabIndex = 25;
            this.chkGrid.Text = "Grid";
            this.chkGrid.UseVisualStyleBackColor = false;
            this.chkGrid.CheckedChanged += new System.EventHandler(this.chkGrid_CheckedChanged);
            // 
            // btGridAdd
            // 
            this.btGridAdd.BackColor = System.Drawing.Color.White;
            this.btGridAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btGridAdd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btGridAdd.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btGridAdd.Location = new System.Drawing.Point(43, 85);
            this.btGridAdd.Margin = new System.Windows.Forms.Padding(1);
            this.btGridAdd.Name = "btGridAdd";
            this.btGridAdd.Size = new System.Drawing.Size(40, 40);
            this.btGridAdd.TabIndex = 26;
            this.btGridAdd.Text = "+";
            this.btGridAdd.UseVisualStyleBackColor = false;
            this.btGridAdd.Visible = false;
            this.btGridAdd.Click += new System.EventHandler(this.btGridAdd_Click);
            // 
            // btGridDel
            // 
            this.btGridDel.BackColor = System.Drawing.Color.White;
            this.btGridDel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btGridDel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btGridDel.Location = new System.Drawing.Point(85, 85);
            this.btGridDel.Margin = new System.Windows.Forms.Padding(1);
            this.btGridDel.Name = "btGridDel";
            this.btGridDel.Size = new System.Drawing.Size(40, 40);
            this.btGridDel.TabIndex = 27;
            this.btGridDel.Text = "-";
            this.btGridDel.UseVisualStyleBackColor = false;
            this.btGridDel.Visible = false;
            this.btGridDel.Click += new System.EventHandler(this.btGridDel_Click);
            // 
            // btGridDisable
            // 
            this.btGridDisable.BackColor = System.Drawing.Color.White;
            this.btGridDisable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btGridDisable.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btGridDisable.Location = new System.Drawing.Point(127, 85);
            this.btGridDisable.Margin = new System.Windows.Forms.Padding(1);
            this.btGridDisable.Name = "btGridDisable";
            this.btGridDisable.Size = new System.Drawing.Size(40, 40);
            this.btGridDisable.TabIndex = 28;
            this.btGridDisable.Text = "Dis";
            this.btGridDisable.UseVisualStyleBackColor = false;
            this.btGridDisable.Visible = false;
            // 
            // btGridEnable
            // 
            this.btGridEnable.BackColor = System.Drawing.Color.White;
            this.btGridEnable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btGridEnable.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btGridEnable.Location = new System.Drawing.Point(169, 85);
            this.btGridEnable.Margin = new System.Windows.Forms.Padding(1);
            this.btGridEnable.Name = "btGridEnable";
            this.btGridEnable.Size = new System.Drawing.Size(40, 40);
            this.btGridEnable.TabIndex = 29;
            this.btGridEnable.Text = "En";
            this.btGridEnable.UseVisualStyleBackColor = false;
            this.btGridEnable.Visible = false;
            // 
            // pbDebug
            // 
            this.pbDebug.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pbDebug.BackColor = System.Drawing.Color.Transparent;
            this.pbDebug.Location = new System.Drawing.Point(412, 203);
            this.pbDebug.Name = "pbDebug";
            this.pbDebug.Size = new System.Drawing.Size(20, 20);
            this.pbDebug.TabIndex = 30;
            this.pbDebug.TabStop = false;
            this.pbDebug.DoubleClick += new System.EventHandler(this.pbDebug_DoubleClick);
            // 
            // ccRaceMap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pbDebug);
            this.Controls.Add(this.btGridEnable);
            this.Controls.Add(this.btGridDisable);
            this.Controls.Add(this.btGridDel);
            this.Controls.Add(this.btGridAdd);
            this.Controls.Add(this.chkGrid);
            this.Controls.Add(this.btViewBB);
            this.Controls.Add(this.btScaleDown);
            this.Controls.Add(this.btScaleUp);
            this.Controls.Add(this.btViewFree);
            this.Controls.Add(this.chkView);
            this.Controls.Add(this.chkAng);
            this.Controls.Add(this.btZoomCustom);
            this.Controls.Add(this.btZoomOut);
            this.Controls.Add(this.btZoomIn);
            this.Controls.Add(this.btViewAll);
            this.Controls.Add(this.btViewBM);
            this.Controls.Add(this.btViewBoat);
            this.Controls.Add(this.btAngCustom);
            this.Controls.Add(this.btAngBoat);
            this.Controls.Add(this.btAng0);
            this.Controls.Add(this.chkZoom);
            this.MaxX = 0.7071067811865476;
            this.MaxY = 0.7071067811865476;
            this.MinX = -0.7071067811865476;
            this.MinY = -0.7071067811865476;
            this.Name = "ccRaceMap";
            this.Size = new System.Drawing.Size(435, 226);
            this.Controls.SetChildIndex(this.chkZoom, 0);
            this.Controls.SetChildIndex(this.btAng0, 0);
            this.Controls.SetChildIndex(this.btAngBoat, 0);
            this.Controls.SetChildIndex(this.btAngCustom, 0);
            this.Controls.SetChildIndex(this.btViewBoat, 0);
            this.Controls.SetChildIndex(this.btViewBM, 0);
            this.Controls.SetChildIndex(this.btViewAll, 0);
            this.Controls.SetChildIndex(this.btZoomIn, 0);
            this.Controls.SetChildIndex(this.btZoomOut, 0);
            this.Controls.SetChildIndex(this.btZoomCustom, 0);
            this.Controls.SetChildIndex(this.chkAng, 0);
            this.Controls.SetChildIndex(this.chkView, 0);
            this.Controls.SetChildIndex(this.btViewFree, 0);
            this.Controls.SetChildIndex(this.btScaleUp, 0);
            this.Controls.SetChildIndex(this.btScaleDown, 0);
            this.Controls.SetChildIndex(this.btViewBB, 0);
            this.Controls.SetChildIndex(this.chkGrid, 0);
            this.Controls.SetChildIndex(this.btGridAdd, 0);
            this.Controls.SetChildIndex(this.btGridDel, 0);
            this.Controls.SetChildIndex(this.btGridDisable, 0);
            this.Controls.SetChildIndex(this.btGridEnable, 0);
            this.Controls.SetChildIndex(this.pbDebug, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pbDebug)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Map orientation. The names are saved with ToString and parsed by StringToAngleMode, so
        /// renaming a member changes the saved format.
        /// </summary>
        private enum AngleMode
        {
            North = 0,
            Course = 1,
            Custom = 2,
        }
        private enum GridMode
        {
            Disabled = 0,
            Enabled = 1,
        }
        /// <summary>
        /// Moving is set only by PicMouseDown in Free view and cleared on mouse up or when another
        /// view is chosen.
        /// </summary>
        private enum MouseState
        {
            None = 0,
            Moving = 1,
        }
        /// <summary>
        /// Which items the view centres on. The names are saved and read back as strings, like
        /// AngleMode.
        /// </summary>
        private enum ViewMode
        {
            Free = 0,
            Boat = 1,
            Boat_Mark = 2,
            Boat_Boat = 3,
            All = 4,
        }
    }
}
