/*
 * Hosts a zoomable, pannable and rotatable drawing surface on a picture box and draws a list of
 * grItem shapes onto it. Positions pass through three frames: global coordinates, base coordinates
 * (the offset from the global origin X0/Y0 times GlobalPosScale), and picture pixels (base divided
 * by PicToBaseScale, with Y flipped). On resize a new bitmap and Graphics are created, UpdateZoom
 * derives the scale and visible bounds, and UpdateGraph redraws. UpdateGraph first lets every item
 * compute its base bounds, then applies auto centre/zoom, then has each item compute pixel
 * positions and paint. Mouse positions are stored before the overridable Pic* hooks run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace LorroZa
{
    public class ccGraph : ccItem
    {
        /// <summary>
        /// Shapes drawn in list order, so later items paint over earlier ones; filled by
        /// LoadChildrens from the child property nodes that are not controls.
        /// </summary>
        List<grItem> myGRList;
        /// <summary>
        /// Drawing surface for the bitmap in pBox.Image; null until the first resize larger than
        /// 1x1 pixel, and UpdateGraph does nothing while it is null.
        /// </summary>
        Graphics     myGraphics;

        /// <summary>
        /// Global view: origin X0/Y0 and the factor turning global offsets into base units;
        /// MaxX..MinY is the global range covered by the visible square, kept by UpdateMaxMin.
        /// </summary>
        double myGlobalPosScale;
        double myGlobalX0;
        double myGlobalY0;
        double myGlobalMaxX;
        double myGlobalMinX;
        double myGlobalMaxY;
        double myGlobalMinY;

        /// <summary>
        /// Base frame: Width/Height is the base extent that must fit in the picture, Top/Left is
        /// the picture's top-left corner in base units, Ang0 is the view rotation in degrees, and
        /// Diag0 is the picture diagonal in base units.
        /// </summary>
        double myBaseTop;
        double myBaseLeft;
        double myBaseHeight;
        double myBaseWidth;
        float  myBaseAng0;
        double myBaseDiag0;

        /// <summary>
        /// Base units per pixel; base values are divided by it to get pixels.
        /// </summary>
        double myPicToBaseScale;

        /// <summary>
        /// Square in base units, centred on the origin, with half-side equal to half the picture
        /// diagonal, so it covers the picture at any rotation.
        /// </summary>
        double myVisibleTop;
        double myVisibleDown;
        double myVisibleRight;
        double myVisibleLeft;

        /// <summary>
        /// Last mouse position over the picture box, in pixels, for the Pic* mouse hooks.
        /// </summary>
        int myPicMouseX;
        int myPicMouseY;

        bool myIsAutoCenter;
        bool myIsAutoZoom;

        private PictureBox pBox;
        private IContainer components = null;

        /// <summary>
        /// Default state: scale 1, origin at zero, a 1x1 base extent, no rotation, and auto
        /// centre/zoom off.
        /// </summary>
        public ccGraph()
        {
            InitializeComponent();

            myGRList    = new List<grItem>();

            myGlobalPosScale  = 1;
            myGlobalX0        = 0;
            myGlobalY0        = 0;
            myGlobalMaxX      = 0;
            myGlobalMinX      = 0;
            myGlobalMaxY      = 0;
            myGlobalMinY      = 0;

            myBaseTop         = 0;
            myBaseLeft        = 0;
            myBaseAng0        = 0;
            myBaseDiag0       = 0;
            myBaseHeight      = 1;
            myBaseWidth       = 1;

            myPicToBaseScale  = 1;

            myVisibleTop      = 0;
            myVisibleDown     = 0;
            myVisibleRight    = 0;
            myVisibleLeft     = 0;

            myPicMouseX       = 0;
            myPicMouseY       = 0;

            myIsAutoCenter    = false;
            myIsAutoZoom      = false;

            AddEnabled        = true;
            DockEnabled       = true;           
        }

        /// <summary>
        /// Same defaults as the parameterless constructor, plus the base item setup done by ccItem.
        /// </summary>
        public ccGraph(VelnonorUC fi, VelnonorItem baseItem) : base(fi, baseItem)
        {
            InitializeComponent();
            myGRList          = new List<grItem>();
            myGraphics        = null;

            myGlobalPosScale  = 1;
            myGlobalX0        = 0;
            myGlobalY0        = 0;
            myGlobalMaxX      = 0;
            myGlobalMinX      = 0;
            myGlobalMaxY      = 0;
            myGlobalMinY      = 0;

            myBaseTop         = 0;
            myBaseLeft        = 0;
            myBaseAng0        = 0;
            myBaseDiag0       = 0;
            myBaseHeight      = 1;
            myBaseWidth       = 1;

            myPicToBaseScale  = 1;

            myVisibleTop      = 0;
            myVisibleDown     = 0;
            myVisibleRight    = 0;
            myVisibleLeft     = 0;

            myPicMouseX       = 0;
            myPicMouseY       = 0;

            myIsAutoCenter    = false;
            myIsAutoZoom      = false;

            AddEnabled        = true;
            DockEnabled       = true;
        }

        public override void AddCC(ccItem newItem)
        {
            base.AddCC(newItem);
            // Calls the new child's bringFrontMenu_Click right after it is added, with null sender
            // and event arguments.
            newItem.bringFrontMenu_Click(null, null);
        }

        public override void LoadProperties()
        {
            base.LoadProperties();

            string GlobalPosScale = UCProperties.GetAttribute("GlobalPosScale");
            // Parsed with FMng.Format; a missing attribute keeps the current value.
            if (GlobalPosScale != "") myGlobalPosScale = Convert.ToDouble(GlobalPosScale, FMng.Format);
            // A zero scale is replaced by 1, because UpdateMaxMin, MoveAt and ApplyCenterZoom
            // divide by it.
            if (myGlobalPosScale == 0) myGlobalPosScale = 1;
            // The view follows and frames the items flagged UseToCenter (ApplyCenterZoom).
            myIsAutoCenter = StringToBool(UCProperties.GetAttribute("AutoCenter"));
            myIsAutoZoom = StringToBool(UCProperties.GetAttribute("AutoZoom"));
        }

        public override void SaveProperties()
        {
            UCProperties.SetAttribute("GlobalPosScale", Convert.ToString(myGlobalPosScale, FMng.Format));
            UCProperties.SetAttribute("AutoCenter", BoolToString(myIsAutoCenter));
            UCProperties.SetAttribute("AutoZoom", BoolToString(myIsAutoZoom));

            // Each shape writes its own attributes before the base class saves this control's
            // properties.
            for (int i = 0; i < myGRList.Count; i++)
            {
                myGRList[i].SaveProperties();
            }

            base.SaveProperties();
        }

        protected override void LoadChildrens()
        {
            VelnonorUC ui;
            grItem grui;
            
            // Each child node is first built as a VelnonorUC; controls become child controls, and
            // everything else is handed to FMng.NewGR as a shape.
            for (int i = 0; i < UCProperties.Count; i++)
            {
                ui = new VelnonorUC(UCProperties[i].ItemType, UCParent, UCProperties[i]);

                if (ui.UC is ccItem)
                {
                    CCList.Add((ccItem)ui.UC);
                    this.Controls.Add(ui.UC);

                    // The control is added to Controls before OnLoad runs.
                    ui.UC.OnLoad();
                }
                else
                {
                    grui = FMng.NewGR(UCProperties[i].ItemType , this, UCProperties[i]);
                    // A node that FMng.NewGR cannot turn into a shape returns null and is dropped.
                    if (grui != null) myGRList.Add(grui);
                }
            }

            // Shapes load their properties only after the whole list is built.
            for (int i = 0; i < myGRList.Count; i++)
            {
                myGRList[i].LoadProperties();
            }  
        }

        public override void UpdateGraph()
        {
            base.UpdateGraph();

            if (myGraphics != null)
            {
                // The transform is reset each frame so the rotation is not applied again on top of
                // the previous frame's transform.
                myGraphics.Clear(this.BackColor);
                myGraphics.ResetTransform();

                ApplyRotation();

                // Pass one: each shape computes its position and bounds in base units.
                // ApplyCenterZoom needs these bounds, so this must finish before it runs.
                for (int i = 0; i < myGRList.Count; i++)
                {
                    try
                    {
                        myGRList[i].CalculeBase();
                    }
                    catch
                    {
                    }
                }

                ApplyCenterZoom();                

                PicPaintBefore(myGraphics);

                // Pass two: each shape turns base values into pixels using the zoom just fixed,
                // then paints.
                for (int i = 0; i < myGRList.Count; i++)
                {
                    try
                    {
                        myGRList[i].CalculePic(myGraphics);
                        myGRList[i].Paint(myGraphics);
                    }
                    catch
                    {
                    }
                }

                PicPaintAfter(myGraphics);                

                // The bitmap is drawn off screen, so the picture box must be refreshed to show the
                // new frame.
                pBox.Refresh();
            }
        }

        public override void RefreshWindow()
        {
            base.RefreshWindow();

            for (int i = 0; i < myGRList.Count; i++)
            {
                // Each shape looks its variables up again by name, for example after the variable
                // tables change.
                myGRList[i].RefreshVariables();
            }			
        }

        public VelnonorVar StringToVariable(string sVar, bool bLocal)
        {
            return (FMng.GetVariable(sVar, bLocal));
        }

        /// <summary>
        /// Returns 0 for an empty string, for a string whose first character is '@' or above
        /// (letters, for example), and for text that does not parse. "12.5" parses with
        /// FMng.Format; "Speed" gives 0 without an attempt to parse.
        /// </summary>
        public double StringToDouble(string sVal)
        {
            if (sVal != "")
                if (sVal[0] < '@')
                    try
                    {
                        return Convert.ToDouble(sVal, FMng.Format);
                    }
                    catch
                    {
                    }

            return 0;
        }

        /// <summary>
        /// Same rules as StringToDouble, returning a float.
        /// </summary>
        public float StringToSingle(string sVal)
        {
            if (sVal != "")
                if (sVal[0] < '@')
                    try
                    {
                        return Convert.ToSingle(sVal, FMng.Format);
                    }
                    catch
                    {
                    }

            return 0;
        }

        /// <summary>
        /// Same rules as StringToDouble, returning an int.
        /// </summary>
        public int StringToInt(string sVal)
        {
            if (sVal != "")
                if (sVal[0] < '@')
                    try
                    {
                        return Convert.ToInt32(sVal, FMng.Format);
                    }
                    catch
                    {
                    }

            return 0;
        }

        public bool StringToBool(string sB)
        {
            // Only these four exact spellings are false, so "False" or "no" read as true.
            if ((sB != "") && (sB != "0") && (sB != "false") && (sB != "FALSE"))
                return true;
            else
                return false;
        }

        public Color StringToColor(string sCol)
        {
            Color cCol;

            if (sCol != "")
            {
                // A known color name such as "Red" is used as is. Any other string is parsed as a
                // signed ARGB integer, and if that fails the result is Color.Empty.
                cCol = Color.FromName(sCol);
                
                try                
                {
                    if (!(cCol.IsKnownColor)) cCol = Color.FromArgb(Convert.ToInt32(sCol, FMng.Format));

                    return cCol;
                }
                catch
                {
                }
            }

            return Color.Empty;
        }

        public System.Drawing.Drawing2D.LineCap StringToLineCap(string sLC)
        {
            switch (sLC)
            {
                case "Flat"         : return System.Drawing.Drawing2D.LineCap.Flat;
                case "Square"       : return System.Drawing.Drawing2D.LineCap.Square;
                case "Round"        : return System.Drawing.Drawing2D.LineCap.Round;
                case "Triangle"     : return System.Drawing.Drawing2D.LineCap.Triangle;
                case "SquareAnchor" : return System.Drawing.Drawing2D.LineCap.SquareAnchor;
                case "RoundAnchor"  : return System.Drawing.Drawing2D.LineCap.RoundAnchor;
                case "DiamondAnchor": return System.Drawing.Drawing2D.LineCap.DiamondAnchor;
                case "ArrowAnchor"  : return System.Drawing.Drawing2D.LineCap.ArrowAnchor;
                // Unknown names fall back to Flat.
                default             : return System.Drawing.Drawing2D.LineCap.Flat;
            }            
        }

        public System.Drawing.Drawing2D.DashStyle StringToDashStyle(string sDS)
        {
            switch (sDS)
            {
                case "Solid"     : return System.Drawing.Drawing2D.DashStyle.Solid;
                case "Dash"      : return System.Drawing.Drawing2D.DashStyle.Dash;
                case "Dot"       : return System.Drawing.Drawing2D.DashStyle.Dot;
                case "DashDot"   : return System.Drawing.Drawing2D.DashStyle.DashDot;
                case "DashDotDot": return System.Drawing.Drawing2D.DashStyle.DashDotDot;
                // Unknown names fall back to Solid.
                default          : return System.Drawing.Drawing2D.DashStyle.Solid;
            }            
        }

        /// <summary>
        /// Reverse of StringToColor: Empty gives "", a known color gives its name, and any other
        /// color gives its ARGB integer as text.
        /// </summary>
        public string ColorToString(Color c)
        {
            if (c == Color.Empty)
                return "";
            else if(c.IsKnownColor)
                return c.Name;
            else
                return c.ToArgb().ToString(FMng.Format);
        }

        public string BoolToString(bool b)
        {
            if (b)
                return "1";
            else
                return "0";
        }

        /// <summary>
        /// The point is first turned into base units, then tested against the visible square, with
        /// its edges counted as visible.
        /// </summary>
        public virtual bool IsVisiblePoint(double dGX, double dGY)
        {
            double x = ((dGX - myGlobalX0) * myGlobalPosScale);
            double y = ((dGY - myGlobalY0) * myGlobalPosScale);

            return (!(x > myVisibleRight) &&
                    !(x < myVisibleLeft) &&
                    !(y > myVisibleTop) &&
                    !(y < myVisibleDown));
        }

        /// <summary>
        /// The area counts as hidden only when both corners lie beyond the same edge. For example,
        /// with a half-side of 100, corners at base x -150 and 150 are visible because they lie on
        /// opposite sides.
        /// </summary>
        public virtual bool IsVisibleArea(double dGX1, double dGY1, double dGX2, double dGY2)
        {
            double x1 = ((dGX1 - myGlobalX0) * myGlobalPosScale);
            double y1 = ((dGY1 - myGlobalY0) * myGlobalPosScale);
            double x2 = ((dGX2 - myGlobalX0) * myGlobalPosScale);
            double y2 = ((dGY2 - myGlobalY0) * myGlobalPosScale);

            return ((!(((x1 > myVisibleRight) && (x2 > myVisibleRight))    || 
                       ((x1 < myVisibleLeft)  && (x2 < myVisibleLeft)))   &&
                     !(((y1 > myVisibleTop)   && (y2 > myVisibleTop))     || 
                       ((y1 < myVisibleDown)  && (y2 < myVisibleDown)))));
        }

        /// <summary>
        /// Base value = (global - origin) * GlobalPosScale. With origin 10 and scale 2, global 15
        /// gives base 10.
        /// </summary>
        public virtual void GlobalToBase(double dGX, double dGY, ref double dBX, ref double dBY)
        {
            dBX = (dGX - myGlobalX0) * myGlobalPosScale;
            dBY = (dGY - myGlobalY0) * myGlobalPosScale;
        }

        /// <summary>
        /// Angles are not changed between the global and base frames here; subclasses can override
        /// this.
        /// </summary>
        public virtual Single GlobalToBaseAngle(double GX, double GY, Single GA)
        {
            return GA;
        }

        public virtual Single BaseToPic(double X)
        {
            // Converts a length only, with no offset; grPoint uses it for its radius.
            return (Single)(X / myPicToBaseScale);
        }

        public virtual Single BaseToPicX(double X)
        {
            // Myself Left is -halfWidth*scale, so base X 0 maps to the picture centre. With 100 px
            // and scale 2, Left is -100 and X = 0 gives 50 px.
            return (Single)((X - myBaseLeft) / myPicToBaseScale);
        }

        public virtual Single BaseToPicY(double Y)
        {
            // Negated because base Y grows upward while pixel Y grows downward. Base Y equal to
            // Top maps to row 0, and base 0 maps to mid-height.
            return -(Single)((Y - myBaseTop) / myPicToBaseScale);
        }

        public virtual void UpdateZoom()
        {
            double w, h;

            // The larger base-per-pixel ratio wins so the whole base extent fits. For a 200x100
            // base in a 100x100 picture, w = 2 and h = 1, so the scale is 2.
            w = myBaseWidth / pBox.Width;
            h = myBaseHeight / pBox.Height;

            if (w > h)
                myPicToBaseScale = w;
            else
                myPicToBaseScale = h;

            // A zero extent, for example from auto zoom with no bounds, would make the scale 0 and
            // divide pixels by zero, so 1 is used instead.
            if (myPicToBaseScale == 0) myPicToBaseScale = 1;      

            // In the example above the diagonal is 2 * sqrt(20000), about 282.8 base units, so Top
            // is 100, Left is -100, and the visible square spans about ±141.4.
            myBaseDiag0   = myPicToBaseScale  * Math.Sqrt(pBox.Height * pBox.Height + pBox.Width * pBox.Width); 
            myBaseTop     = (pBox.Height * myPicToBaseScale) / 2;
            myBaseLeft    = (pBox.Width * myPicToBaseScale) / -2;

            myVisibleTop  = myBaseDiag0 / 2;
            myVisibleDown = -myVisibleTop;
            myVisibleRight= myVisibleTop;
            myVisibleLeft = myVisibleDown;

            // With auto centre on, ApplyCenterZoom moves the origin and calls UpdateMaxMin itself.
            if (!(myIsAutoCenter))
            {
                UpdateMaxMin();
            }          
        }

        public virtual void UpdateMaxMin()
        {
            double gw;

            // gw is half the diagonal in global units. With a diagonal of 282.8 and scale 2, gw is
            // about 70.7, so for X0 = 10 the range is about -60.7 to 80.7.
            gw = (myBaseDiag0 / 2d) / myGlobalPosScale;

            myGlobalMaxX = myGlobalX0 + gw;
            myGlobalMinX = myGlobalX0 - gw;
            myGlobalMaxY = myGlobalY0 + gw;
            myGlobalMinY = myGlobalY0 - gw;            
        }

        public virtual void ApplyCenterZoom()
        {
            double gmxX, gmxY, gmnX, gmnY;
            bool bFirst;

            // Combines the base bounds of all shapes flagged UseToCenter into one box. If no shape
            // is flagged the box stays at zero, and auto zoom then falls back to scale 1 in
            // UpdateZoom.
            if (myIsAutoCenter || myIsAutoZoom)
            {
                gmxX = 0;
                gmxY = 0; 
                gmnX = 0;
                gmnY = 0;

                // Despite its name, bFirst becomes true once the first flagged shape has set the
                // box; later shapes only widen it.
                bFirst = false;

                for (int i = 0; i < myGRList.Count ; i++)
                {
                    if (myGRList[i].UseToCenter)
                    {
                        if (bFirst)
                        {
                            if (myGRList[i].MaxX > gmxX) gmxX = myGRList[i].MaxX;
                            if (myGRList[i].MinX < gmnX) gmnX = myGRList[i].MinX;

                            if (myGRList[i].MaxY > gmxY) gmxY = myGRList[i].MaxY;
                            if (myGRList[i].MinY < gmnY) gmnY = myGRList[i].MinY;
                        }
                        else
                        {
                            gmxX = myGRList[i].MaxX;
                            gmnX = myGRList[i].MinX;

                            gmxY = myGRList[i].MaxY;
                            gmnY = myGRList[i].MinY;

                            bFirst = true;
                        }
                    }
                }

                if (myIsAutoZoom)
                {
                    // A 1.5 margin leaves room around the shapes: a box 0..100 wide asks for a
                    // base width of 150.
                    myBaseWidth  = 1.5 * (gmxX - gmnX);
                    myBaseHeight = 1.5 * (gmxY - gmnY);

                    UpdateZoom();
                }

                if (myIsAutoCenter)
                {
                    // The bounds are base offsets from the current origin, so their midpoint is
                    // divided by GlobalPosScale to move the origin in global units. This shifts
                    // the origin a little on every redraw until the box is centred.
                    myGlobalX0 += ((gmxX + gmnX) / 2) / myGlobalPosScale;
                    myGlobalY0 += ((gmxY + gmnY) / 2) / myGlobalPosScale;

                    UpdateMaxMin();
                }
            }
        }

        public virtual void ApplyRotation()
        {
            if (myBaseAng0 != 0)
            {
                double c, s;

                // Rotates by Ang0 degrees, then translates so the control's centre stays in place.
                // The factor converts degrees into the radians that Math.Cos and Math.Sin expect.
                myGraphics.RotateTransform(myBaseAng0);

                c = Math.Cos(myBaseAng0 * 0.017453292519943295);
                s = Math.Sin(myBaseAng0 * 0.017453292519943295);

                myGraphics.TranslateTransform((float)((c - 1) * this.Width + s * this.Height) / 2,  
                                              (float)((c - 1) * this.Height - s * this.Width) / 2);
            }
        }

        /// <summary>
        /// Rotates the current transform about the pixel point (fX, fY) by fAngle degrees; the
        /// translation puts that point back where it was.
        /// </summary>
        public virtual void RotateAt(float fAngle, float fX, float fY)
        {
            if (fAngle != 0)
            {
                double c, s;

                c = Math.Cos(fAngle * 0.017453292519943295);
                s = Math.Sin(fAngle * 0.017453292519943295);

                myGraphics.RotateTransform(fAngle);
                myGraphics.TranslateTransform((float) ((c - 1) * fX + s * fY), 
                                              (float)((c - 1) * fY - s * fX));
            }
        }

        /// <summary>
        /// Undoes RotateAt with the same arguments, in the reverse order: translation first, then
        /// rotation. Each RotateAt call must be paired with this before other drawing.
        /// </summary>
        public virtual void InvertRotateAt(float fAngle, float fX, float fY)
        {
            if (fAngle != 0)
            {
                double c, s;
            
                c = Math.Cos(fAngle * 0.017453292519943295);
                s = Math.Sin(fAngle * 0.017453292519943295);

                myGraphics.TranslateTransform(-(float)((c - 1) * fX + s * fY),
                                              -(float)((c - 1) * fY - s * fX));
                myGraphics.RotateTransform(-fAngle);                
            }
        }

        /// <summary>
        /// The shift is given in base units and divided by the scale to move the global origin; the
        /// visible global range is then updated.
        /// </summary>
        public virtual void MoveAt(double dX, double dY)
        {
            myGlobalX0 += dX / myGlobalPosScale;
            myGlobalY0 += dY / myGlobalPosScale;

            UpdateMaxMin();
        }

        /// <summary>
        /// Empty hooks for subclasses: PicPaintBefore runs after the shapes are computed but before
        /// they paint, and PicPaintAfter runs after all of them paint.
        /// </summary>
        public virtual void PicPaintBefore(Graphics gr)
        {
        }

        public virtual void PicPaintAfter(Graphics gr)
        {
        }

        /// <summary>
        /// Empty mouse and resize hooks; when they run, PicMouseX/PicMouseY already hold the event
        /// position.
        /// </summary>
        public virtual void PicMouseDown()
        {
        }

        public virtual void PicMouseUp()
        {
        }

        public virtual void PicMouseMove()
        {
        }

        public virtual void PicResize()
        {
        }

        private void ccGraph_Resize(object sender, EventArgs e)
        {
            // Sizes of 1 pixel or less are ignored, for example while the control is minimized.
            if (pBox.Width > 1 && pBox.Height > 1)
            {
                if(pBox.Image != null) pBox.Image.Dispose();
                if (myGraphics != null) myGraphics.Dispose();                

                // The old bitmap and Graphics are released above and replaced by ones matching the
                // new size, so zoom is recomputed before the redraw.
                pBox.Image = new Bitmap(pBox.Width, pBox.Height);
                myGraphics = Graphics.FromImage(pBox.Image);
                UpdateZoom();

                UpdateGraph();

                PicResize();
            }
        }

        private void pBox_MouseDown(object sender, MouseEventArgs e)
        {
            myPicMouseX = e.X;
            myPicMouseY = e.Y;

            PicMouseDown();
        }

        private void pBox_MouseUp(object sender, MouseEventArgs e)
        {
            myPicMouseX = e.X;
            myPicMouseY = e.Y;

            PicMouseUp();
        }

        private void pBox_MouseMove(object sender, MouseEventArgs e)
        {
            myPicMouseX = e.X;
            myPicMouseY = e.Y;

            PicMouseMove();
        }
    #region Propiedades

        public double GlobalPosScale
        {
            get { return myGlobalPosScale; }
            // Does not update MaxX..MinY; call UpdateMaxMin or MoveAt after changing it.
            protected set { myGlobalPosScale = value; }
        }

        public double PicToBaseScale
        {
            get { return myPicToBaseScale; }
        }

        public double X0
        {
            get { return myGlobalX0; }
            // Setting X0 or Y0 does not update MaxX..MinY; MoveAt does.
            set { myGlobalX0 = value; }
        }

        public double Y0
        {
            get { return myGlobalY0; }
            set { myGlobalY0 = value; }
        }

        public double MaxX
        {
            get { return myGlobalMaxX; }
            set { myGlobalMaxX = value; }
        }

        public double MinX
        {
            get { return myGlobalMinX; }
            set { myGlobalMinX = value; }
        }

        public double MaxY
        {
            get { return myGlobalMaxY; }
            set { myGlobalMaxY = value; }
        }

        public double MinY
        {
            get { return myGlobalMinY; }
            set { myGlobalMinY = value; }
        }

        public float Ang0
        {
            get { return myBaseAng0; }
            // Degrees; applied by ApplyRotation on the next UpdateGraph.
            set { myBaseAng0 = value; }
        }

        public double BaseDiag
        {
            get { return myBaseDiag0; }
        }

        public double BaseHeight
        {
            get { return myBaseHeight; }
            // BaseHeight and BaseWidth take effect on the next UpdateZoom; auto zoom overwrites
            // them.
            set { myBaseHeight = value; }
        }

        public double BaseWidth
        {
            get { return myBaseWidth; }
            set { myBaseWidth = value; }
        }

        public double VisibleTop
        {
            get { return myVisibleTop; }
        }

        public double VisibleLeft
        {
            get { return myVisibleLeft; }
        }

        public double VisibleRight
        {
            get { return myVisibleRight; }
        }

        public double VisibleDown
        {
            get { return myVisibleDown; }
        }

        public List<grItem> GRList
        {
            get { return myGRList; }
        }

        public int PicMouseX
        {
            get { return myPicMouseX; }
        }

        public int PicMouseY
        {
            get { return myPicMouseY; }
        }

        public int PicHeight
        {
            get { return pBox.Height; }
        }

        public int PicWidth
        {
            get { return pBox.Width; }
        }

        public Cursor PicCursor
        {
            get { return pBox.Cursor; }
            set { pBox.Cursor = value; }
        }
        
        public bool AutoCenter
        {
            get { return myIsAutoCenter; }
            set { myIsAutoCenter = value; }
        }

        public bool AutoZoom
        {
            get { return myIsAutoZoom; }
            set { myIsAutoZoom = value; }
        }

        public Image Image
        {
            get { return pBox.Image; }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The bitmap and its graphics made on resize go with the control; UpdateGraph then
            // draws nothing.
            if (disposing && (myGraphics != null))
            {
                myGraphics.Dispose();
                myGraphics = null;
                pBox.Image.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The picture box fills the control and forwards its mouse events to the handlers that
        /// store the position; the control's Resize builds the bitmap.
        /// </summary>
        private void InitializeComponent()
        {
            this.pBox = new PictureBox();
            ((ISupportInitialize)(this.pBox)).BeginInit();
            this.SuspendLayout();

            this.pBox.Dock      = DockStyle.Fill;
            this.pBox.Location  = new Point(0, 0);
            this.pBox.Name      = "pBox";
            this.pBox.Size      = new Size(100, 100);
            this.pBox.TabIndex  = 1;
            this.pBox.TabStop   = false;
            this.pBox.MouseMove += new MouseEventHandler(this.pBox_MouseMove);
            this.pBox.MouseDown += new MouseEventHandler(this.pBox_MouseDown);
            this.pBox.MouseUp   += new MouseEventHandler(this.pBox_MouseUp);

            this.AutoScaleMode  = AutoScaleMode.None;
            this.BackColor      = SystemColors.Window;
            this.BorderStyle    = BorderStyle.FixedSingle;
            this.Controls.Add(this.pBox);
            this.Name           = "ccGraph";
            this.Size           = new Size(100, 100);
            this.Resize        += new EventHandler(this.ccGraph_Resize);
            ((ISupportInitialize)(this.pBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
