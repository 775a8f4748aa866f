/*
 * Draws one horizontal band of a stacked time plot. Up to four channels share a ZedGraph pane with
 * a time X axis, clickable name labels, current-value texts, an average line, a mouse cursor
 * readout and two averaging windows drawn on top. LoadProperties must run first: it builds the
 * pane and lists and reads the channel attributes, and until then myPane and the lists are null.
 * Channel i has the same index in myMainList, myViewList, myAvg1List, myAvg2List, myLabelList and
 * the pane's CurveList. The public Update methods, Calcule and the visibility properties set the
 * state that Paint then reads, with cursor and window positions given as pixel columns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using ZedGraph;

using Label = System.Windows.Forms.Label;

namespace LorroZa 
{
    public class grTimePlotPane : grItem
    {
        private GraphPane myPane;
        /// <summary>
        /// Per-channel source data obtained from FMng; each view and average list is initialised
        /// from the main list at the same index.
        /// </summary>
        private List<VelnonorPPList> myMainList;
        /// <summary>
        /// Per-channel lists that the curves are drawn from; their X range follows the visible
        /// window set by UpdateXAxis.
        /// </summary>
        private List<VelnonorPPList> myViewList;
        /// <summary>
        /// Per-channel lists whose averages cover only the first (green) averaging window;
        /// myAvg2List does the same for the red window.
        /// </summary>
        private List<VelnonorPPList> myAvg1List;
        private List<VelnonorPPList> myAvg2List;
        /// <summary>
        /// Channel name labels added as child controls of GRParent; they must be removed from it
        /// before the list is rebuilt.
        /// </summary>
        private List<Label> myLabelList;
        private Font myFont;
        public Boolean myIsMaxAuto;
        public Boolean myIsMinAuto;
        private Boolean myMouseVisible;
        private Boolean myAvg1Visible;
        private Boolean myAvg2Visible;
        /// <summary>
        /// Pixel column of the mouse cursor, set through MouseX.
        /// </summary>
        private Int32 myMouseX;        
        /// <summary>
        /// Pixel top of this band within the parent, the base from which labels are stacked.
        /// </summary>
        private Int32 myTopLab;
        /// <summary>
        /// Offset from the chart top at which the average text sits, near the vertical middle; see
        /// UpdateRectangle.
        /// </summary>
        private Int32 myTopAvg;
        /// <summary>
        /// Pixel columns of the green averaging window; they stay -1 until UpdateAvg1 supplies
        /// them.
        /// </summary>
        private Int32 myAvg1X1;
        private Int32 myAvg1X2;
        private Int32 myAvg2X1;
        private Int32 myAvg2X2;
        /// <summary>
        /// Numeric format for the value texts, rebuilt from PaneDec.
        /// </summary>
        private String myStrFormat;

        public grTimePlotPane(ccGraph newParent, VelnonorItem BaseItem)
            : base(newParent,BaseItem)
        {
            this.myPane = null;
            this.myMainList = null;
            this.myViewList = null;
            this.myAvg1List = null;
            this.myAvg2List = null;
            this.myLabelList = null;
            this.myFont = GRParent.Font;
            this.myIsMaxAuto = true;
            this.myIsMinAuto = true;
            this.myMouseVisible = false;
            this.myAvg1Visible = false;
            this.myAvg2Visible = false;
            this.myMouseX = 0;
            this.myTopLab = 0;
            this.myTopAvg = 0;
            this.myAvg1X1 = -1;
            this.myAvg1X2 = -1;
            this.myAvg2X1 = -1;
            this.myAvg2X2 = -1;
            this.myStrFormat = "0";
        }            
        /// <summary>
        /// Wraps an angle into [0, 360). In C# the % result keeps the dividend's sign, so negatives
        /// are shifted up: -30 becomes 330, and 725 becomes 5.
        /// </summary>
        private Double To360(Double dValue)
        {
            Double dMod;
            
            dMod = (dValue % 360.0);
            if (dMod < 0.0)
                dMod += 360.0;

            return dMod;
        }      
        /// <summary>
        /// Creates the pane and empty per-channel lists and sets fixed styling. The X axis is a
        /// date axis with time-of-day labels, hidden until TimeVisible turns it on.
        /// </summary>
        private void InitPane()
        {
            this.myPane = new GraphPane();
            this.myMainList = new List<VelnonorPPList>();
            this.myViewList = new List<VelnonorPPList>();
            this.myAvg1List = new List<VelnonorPPList>();
            this.myAvg2List = new List<VelnonorPPList>();
            this.myLabelList = new List<Label>();
            this.myPane.IsFontsScaled = false;
            this.myPane.Title.IsVisible = false;            
            this.myPane.Border.IsVisible = false;          
            this.myPane.Legend.IsVisible = false;
            this.myPane.Legend.Position = LegendPos.Float;
            this.myPane.Legend.Location.CoordinateFrame = CoordType.ChartFraction;
            this.myPane.Legend.Location.X = 0.0;
            this.myPane.Legend.Location.Y = 0.0;
            this.myPane.XAxis.Type = AxisType.Date;
            this.myPane.XAxis.Title.IsVisible = false;
            this.myPane.XAxis.MajorGrid.IsVisible = true;
            this.myPane.XAxis.MinorGrid.IsVisible = true;
            this.myPane.XAxis.Scale.Format = "HH:mm:ss";
            this.myPane.XAxis.Scale.IsSkipFirstLabel = false;
            this.myPane.XAxis.Scale.IsSkipLastLabel = false;
            this.myPane.XAxis.Scale.MajorStepAuto = true;
            this.myPane.XAxis.Scale.MinorStepAuto = true;
            this.myPane.XAxis.Scale.IsVisible = false;
            this.myPane.YAxis.Title.IsVisible = false;                  
            this.myPane.YAxis.MajorGrid.IsVisible = true;
            this.myPane.YAxis.MajorGrid.IsZeroLine = false;            
            this.myPane.YAxis.Scale.IsSkipFirstLabel = true;
            this.myPane.YAxis.Scale.IsSkipLastLabel = true;
        }
        /// <summary>
        /// Rebuilds all channels from the item attributes. It removes the old labels from the
        /// parent, clears curves and lists, and adds channel 1 from the item itself. Channels 2 to
        /// 4 come from Name2..Name4 when those are non-empty. Each of those three is tested on its
        /// own, so a Name3 without a Name2 still yields two channels. The method also runs after
        /// the edit dialog closes with OK.
        /// </summary>
        private void InitAttributes()
        {            
            Label YLabel=null;
            Int32 LabelTop=0;
            
            RemoveLabel();
            this.myPane.CurveList.Clear();
            this.myMainList.Clear();
            this.myViewList.Clear();
            this.myAvg1List.Clear();
            this.myAvg2List.Clear();
            this.myLabelList.Clear();
            YLabel = new Label();
            YLabel.ForeColor = this.GRColor;
            // A non-empty alias is shown in place of the raw name.
            if (this.GRProperties.GetAttribute("PaneAlias") != "")
                YLabel.Text = this.GRProperties.GetAttribute("PaneAlias");
            else
                YLabel.Text = this.GRProperties.ItemName;
            // Channel 1 uses the item's own Local flag; the later channels use Local2..Local4
            // compared with "1".
            this.myMainList.Add(this.FMng.GetMainList(this.GRProperties.ItemName,this.Local));
            this.myViewList.Add(new VelnonorPPList("View"));
            this.myAvg1List.Add(new VelnonorPPList("Avg1"));
            this.myAvg2List.Add(new VelnonorPPList("Avg2"));
            this.myLabelList.Add(YLabel);
            if (GRProperties.GetAttribute("Name2") != "")
            {
                YLabel = new Label();
                YLabel.ForeColor = this.GRParent.StringToColor(GRProperties.GetAttribute("Color2"));
                if (this.GRProperties.GetAttribute("PaneAlias2") != "")
                    YLabel.Text = this.GRProperties.GetAttribute("PaneAlias2");
                else
                    YLabel.Text = this.GRProperties.GetAttribute("Name2");
                this.myMainList.Add(this.FMng.GetMainList(this.GRProperties.GetAttribute("Name2"),this.GRProperties.GetAttribute("Local2")=="1"));
                this.myViewList.Add(new VelnonorPPList("View2"));  
                this.myAvg1List.Add(new VelnonorPPList("Avg12"));
                this.myAvg2List.Add(new VelnonorPPList("Avg22"));
                this.myLabelList.Add(YLabel);
            }
            if (GRProperties.GetAttribute("Name3") != "")
            {
                YLabel = new Label();
                YLabel.ForeColor = this.GRParent.StringToColor(GRProperties.GetAttribute("Color3"));
                if (this.GRProperties.GetAttribute("PaneAlias3") != "")
                    YLabel.Text = this.GRProperties.GetAttribute("PaneAlias3");
                else
                    YLabel.Text = this.GRProperties.GetAttribute("Name3");
                this.myMainList.Add(this.FMng.GetMainList(this.GRProperties.GetAttribute("Name3"),this.GRProperties.GetAttribute("Local3")=="1"));
                this.myViewList.Add(new VelnonorPPList("View3")); 
                this.myAvg1List.Add(new VelnonorPPList("Avg13"));
                this.myAvg2List.Add(new VelnonorPPList("Avg23"));
                this.myLabelList.Add(YLabel);
            }
            if (GRProperties.GetAttribute("Name4") != "")
            {
                YLabel = new Label();
                YLabel.ForeColor = this.GRParent.StringToColor(GRProperties.GetAttribute("Color4"));
                if (this.GRProperties.GetAttribute("PaneAlias4") != "")
                    YLabel.Text = this.GRProperties.GetAttribute("PaneAlias4");
                else
                    YLabel.Text = this.GRProperties.GetAttribute("Name4");
                this.myMainList.Add(this.FMng.GetMainList(this.GRProperties.GetAttribute("Name4"),this.GRProperties.GetAttribute("Local4")=="1"));
                this.myViewList.Add(new VelnonorPPList("View4"));
                this.myAvg1List.Add(new VelnonorPPList("Avg14"));
                this.myAvg2List.Add(new VelnonorPPList("Avg24"));
                this.myLabelList.Add(YLabel);
            }                
            String strDec = this.GRProperties.GetAttribute("PaneDec");
            String strMax = this.GRProperties.GetAttribute("PaneMax");
            String strMin = this.GRProperties.GetAttribute("PaneMin");
            String strAvg = this.GRProperties.GetAttribute("PaneAvg");
            String strAbs = this.GRProperties.GetAttribute("PaneAbs");
            String strAng = this.GRProperties.GetAttribute("PaneAng");
            // PaneDec gives the decimal count: 2 builds "0.00" and 0 leaves "0". When PaneDec is
            // empty, the previous format is kept.
            if (strDec != "")
            {
                Int32 iDec = Convert.ToInt32(strDec, this.FMng.Format);
                myStrFormat = "0";
                if (iDec > 0)
                {
                    myStrFormat += ".";
                    for (Int32 i = 0; i < iDec; i++)
                    {
                        myStrFormat += "0";
                    }
                }
            }            
            // The built-in Y labels are hidden only when PaneAng and PaneAvg are both "1"; Paint
            // then draws wrapped labels itself through PaintYScale.
            this.myPane.YAxis.Scale.IsVisible=((strAng!="1")||(strAvg!="1"));
            for (Int32 i = 0; i < this.myViewList.Count; i++)
            {
                // Curve i is drawn from view list i in its label's colour, so CurveList[i].Color
                // later gives the channel colour.
                this.myPane.AddCurve("Curve" + i, this.myViewList[i], this.myLabelList[i].ForeColor, SymbolType.None);
                this.GRParent.Controls.Add(this.myLabelList[i]);
                // Labels stack downward from the band top, and LabelTop sums the heights of those
                // already placed; UpdateRectangle repeats this when the band moves.
                this.myLabelList[i].Top = this.myTopLab + LabelTop;
                this.myLabelList[i].Left = 60;
                this.myLabelList[i].AutoSize = true;
                this.myLabelList[i].BackColor = Color.White;
                this.myLabelList[i].BorderStyle = BorderStyle.FixedSingle;
                this.myLabelList[i].MouseEnter += new EventHandler(label_MouseEnter);
                this.myLabelList[i].MouseLeave += new EventHandler(label_MouseLeave);
                this.myLabelList[i].Click += new EventHandler(label_Click);
                this.myLabelList[i].BringToFront();
                LabelTop += this.myLabelList[i].Height;
                this.myViewList[i].InitMainList(this.myMainList[i]);
                this.myAvg1List[i].InitMainList(this.myMainList[i]);
                this.myAvg2List[i].InitMainList(this.myMainList[i]);                
                // An empty or "Auto" PaneMax/PaneMin leaves that bound automatic. Any other text
                // must parse as a number with FMng.Format, else Convert throws. The same bounds
                // apply to every channel.
                this.myViewList[i].IsYMaxAuto = strMax == "" || strMax == "Auto";
                this.myViewList[i].IsYMinAuto = strMin == "" || strMin == "Auto";
                if (this.myViewList[i].IsYMaxAuto == false)
                    this.myViewList[i].YMax = Convert.ToDouble(strMax, this.FMng.Format);
                if (this.myViewList[i].IsYMinAuto == false)
                    this.myViewList[i].YMin = Convert.ToDouble(strMin, this.FMng.Format);
                // Average centring is set on the view lists only, while absolute and angle
                // handling also go to the average lists so their averages are computed the same
                // way.
                this.myViewList[i].IsYAvgAuto = strAvg=="1";
                this.myViewList[i].IsYAbsAuto = strAbs=="1";
                this.myAvg1List[i].IsYAbsAuto = strAbs=="1";
                this.myAvg2List[i].IsYAbsAuto = strAbs=="1";
                this.myViewList[i].IsYAngAuto = strAng=="1";
                this.myAvg1List[i].IsYAngAuto = strAng=="1";
                this.myAvg2List[i].IsYAngAuto = strAng=="1";
            }            
        }  
        /// <summary>
        /// Draws the green averaging window: a line at channel 1's window average from iX1 to iX2,
        /// broken by a 60-pixel box in the middle that holds each channel's average in its curve
        /// colour. Calcule on myAvg1List must run first, which Paint does.
        /// </summary>
        private void PaintAvg1(Graphics gr, Int32 iX1,Int32 iX2)
        {
            RectangleF pRect = this.myPane.Chart.Rect;
            Int32 iY;
            // In angle mode the average is shifted by YOff and wrapped, to match the scale the
            // curve is drawn on.
            if(myViewList[0].IsYAngAuto&&myViewList[0].IsYAvgAuto)
            {
                iY=(Int32)this.myPane.YAxis.Scale.Transform(To360(myAvg1List[0].YAvg+myViewList[0].YOff));
            }
            else
            {
                iY=(Int32)this.myPane.YAxis.Scale.Transform(myAvg1List[0].YAvg);   
            }
            if ((Single.IsNaN(iY)) == false)
            {
                // Keeps the line inside the chart when the average lies off scale.
                if (iY < pRect.Top)
                    iY = (Int32)pRect.Top;
                if (iY > pRect.Bottom)
                    iY = (Int32)pRect.Bottom;
                String strText;
                SolidBrush myBrush;
                // The boxes are stacked and centred on the line. With two channels and a 14-pixel
                // font, iTop is iY-14 and the boxes span iY-14 to iY+14.
                Int32 iTop=(iY-((myFont.Height/2)*myViewList.Count));
                // Centres the box in the window: iX1=100 and iX2=300 give iLeft=170, so the lines
                // run 100-170 and 230-300. A narrow window pushes the box to start at iX1.
                Int32 iLeft=((iX2-iX1)/2)-30+iX1;
                Int32 iWidth=60;
                if (iLeft < iX1)
                    iLeft = iX1;
                using (Pen penBand = new Pen(System.Drawing.Color.Green, 2)) gr.DrawLine(penBand, iX1, iY, iLeft,iY);
                using (Pen penBand = new Pen(System.Drawing.Color.Green, 2)) gr.DrawLine(penBand, iLeft + iWidth,iY,iX2,iY);
                for (Int32 i = 0; i < myAvg1List.Count; i++)
                {
                    strText = " " + myAvg1List[i].YAvg.ToString(this.myStrFormat);
                    myBrush = new System.Drawing.SolidBrush(this.myPane.CurveList[i].Color);
                    using (SolidBrush brBox = new SolidBrush(Color.FromArgb(220, 255, 255, 255))) gr.FillRectangle(brBox, iLeft, iTop, iWidth, this.myFont.Height);
                    using (Pen penBox = new Pen(System.Drawing.Color.Green)) gr.DrawRectangle(penBox, iLeft, iTop, iWidth, this.myFont.Height);
                    using (Font fntBold = new Font(myFont,FontStyle.Bold)) gr.DrawString(strText, fntBold, myBrush, new Point(iLeft, iTop));
                    myBrush.Dispose();
                    iTop += this.myFont.Height;

                }
            }
        }
        /// <summary>
        /// Same as PaintAvg1 for the second window, using myAvg2List and red.
        /// </summary>
        private void PaintAvg2(Graphics gr, Int32 iX1,Int32 iX2)
        {
            RectangleF pRect = this.myPane.Chart.Rect;
            Int32 iY;
            if(myViewList[0].IsYAngAuto&&myViewList[0].IsYAvgAuto)
            {
                iY=(Int32)this.myPane.YAxis.Scale.Transform(To360(myAvg2List[0].YAvg+myViewList[0].YOff));
            }
            else
            {
                iY=(Int32)this.myPane.YAxis.Scale.Transform(myAvg2List[0].YAvg);   
            }
            if ((Single.IsNaN(iY)) == false)
            {
                if (iY < pRect.Top)
                    iY = (Int32)pRect.Top;
                if (iY > pRect.Bottom)
                    iY = (Int32)pRect.Bottom;
                String strText;
                SolidBrush myBrush;
                Int32 iTop=(iY-((myFont.Height/2)*myViewList.Count));
                Int32 iLeft=((iX2-iX1)/2)-30+iX1;
                Int32 iWidth=60;
                if (iLeft < iX1)
                    iLeft = iX1;
                using (Pen penBand = new Pen(System.Drawing.Color.Red, 2)) gr.DrawLine(penBand, iX1, iY, iLeft,iY);
                using (Pen penBand = new Pen(System.Drawing.Color.Red, 2)) gr.DrawLine(penBand, iLeft + iWidth,iY,iX2,iY);
                for (Int32 i = 0; i < myAvg2List.Count; i++)
                {
                    strText = " " + myAvg2List[i].YAvg.ToString(this.myStrFormat);
                    myBrush = new System.Drawing.SolidBrush(this.myPane.CurveList[i].Color);
                    using (SolidBrush brBox = new SolidBrush(Color.FromArgb(220, 255, 255, 255))) gr.FillRectangle(brBox, iLeft, iTop, iWidth, this.myFont.Height);
                    using (Pen penBox = new Pen(System.Drawing.Color.Red)) gr.DrawRectangle(penBox, iLeft, iTop, iWidth, this.myFont.Height);
                    using (Font fntBold = new Font(myFont,FontStyle.Bold)) gr.DrawString(strText, fntBold, myBrush, new Point(iLeft, iTop));
                    myBrush.Dispose();
                    iTop += this.myFont.Height;
                }
            }
        }
        /// <summary>
        /// Draws Y tick labels in angle mode, where the built-in labels are hidden. It walks whole
        /// multiples of MajorStep between Min and Max and prints each one, with YOff removed and
        /// wrapped to 0-360, to the left of the chart.
        /// </summary>
        private void PaintYScale(Graphics gr)
        {
            RectangleF pRect = this.myPane.Chart.Rect;
            SizeF MSize;
            Double YMaxValue = this.myPane.YAxis.Scale.Max;
            Double YMinValue = this.myPane.YAxis.Scale.Min;
            Double YMajor = this.myPane.YAxis.Scale.MajorStep;
            // Casting truncates toward zero: Min -7, Max 22 and step 5 give i from -1 to 4.
            // Multiples falling outside the chart are dropped by the test below.
            Int32 iMin = (Int32)(YMinValue / YMajor);
            Int32 iMax = (Int32)(YMaxValue / YMajor);
            Int32 YHalfSize = this.myFont.Height / 2;            
            for (Int32 i = iMin; i <= iMax; i++)
            {
                Single Value = this.myPane.YAxis.Scale.Transform(YMajor * i);
                // A tick is labelled only when half a text height fits between it and each chart
                // edge, so labels stay inside the band.
                if ((Single.IsNaN(Value) == false)&&((Value > pRect.Top+YHalfSize)&&(Value < pRect.Bottom-YHalfSize)))
                {
                    String StrMajor = To360(YMajor * i-myViewList[0].YOff).ToString(this.myPane.YAxis.Scale.Format);
                    MSize = gr.MeasureString(StrMajor, this.myFont);
                    // Measures the text first so it ends 10 pixels left of the chart.
                    gr.DrawString(StrMajor, this.myFont, Brushes.Black , new Point((Int32)(pRect.Left - MSize.Width - 10), (Int32)(Value - (MSize.Height / 2))));
                }
            }
        }
        /// <summary>
        /// Base properties load first, and the pane and lists must exist before InitAttributes
        /// fills them.
        /// </summary>
        public override void LoadProperties()
        {            
            base.LoadProperties();            
            this.InitPane();  
            this.InitAttributes();
        }
        public override void SaveProperties()
        {            
            base.SaveProperties();
        }
        /// <summary>
        /// Draws the pane, then the overlays, but only when channel 1 has points. Text columns sit
        /// at the chart's right edge around myTopAvg. For example, a band height of 200 and a
        /// 14-pixel font give myTopAvg 93. With two channels, current values are at 65 and 79, and
        /// cursor values at 107 and 121, below the chart top.
        /// </summary>
        public override void Paint(Graphics gr)
        {
            base.Paint(gr);
            RectangleF pRect = this.myPane.Chart.Rect;
            this.myPane.Draw(gr);
            if (this.myViewList[0].Count > 0)
            {
                String strText;
                String strYMax;
                String strYMin;
                // Starts the current-value column one text row per channel above myTopAvg.
                Int32 iY = myTopAvg - (myViewList.Count * myFont.Height);
                if (myViewList[0].IsYAngAuto && myViewList[0].IsYAvgAuto)
                {
                    PaintYScale(gr);
                    strYMax = To360(this.myPane.YAxis.Scale.Max + myViewList[0].YOff).ToString(this.myPane.YAxis.Scale.Format);
                    strYMin = To360(this.myPane.YAxis.Scale.Min + myViewList[0].YOff).ToString(this.myPane.YAxis.Scale.Format);
                }
                else
                {
                    strYMax = this.myPane.YAxis.Scale.Max.ToString(this.myPane.YAxis.Scale.Format);
                    strYMin = this.myPane.YAxis.Scale.Min.ToString(this.myPane.YAxis.Scale.Format);
                }
                for (Int32 i = 0; i < myViewList.Count; i++)
                {
                    strText = " " + myViewList[i].YVal.ToString(this.myStrFormat);
                    // The curve keeps the channel's colour while its label is highlighted.
                    using (Font fntBold = new Font(myFont, FontStyle.Bold))
                    using (SolidBrush brText = new SolidBrush(this.myPane.CurveList[i].Color))
                        gr.DrawString(strText, fntBold, brText, new PointF(pRect.Right, pRect.Top + iY));
                    iY += this.myFont.Height;
                }
                // With one channel its average is also printed at myTopAvg in dark red; with
                // several, only the values are shown.
                if (myViewList.Count == 1)
                {
                    String strText1 = " " + myViewList[0].YAvg.ToString(this.myStrFormat);
                    gr.DrawString(strText1, myFont, System.Drawing.Brushes.DarkRed, new PointF(pRect.Right, pRect.Top + myTopAvg));
                }
                // Cursor mode draws a blue vertical line at myMouseX and prints each channel's
                // value interpolated at the time under that column.
                if (this.myMouseVisible)
                {
                    Double XMouse = this.myPane.XAxis.Scale.ReverseTransform(this.myMouseX);
                    iY = myTopAvg;
                    using (Pen penMouse = new Pen(System.Drawing.Color.Blue)) gr.DrawLine(penMouse, myMouseX, pRect.Top, myMouseX, pRect.Bottom);
                    String strY;                    
                    if (this.myViewList.Count == 1)
                    {
                        // With one channel, a horizontal line also marks the interpolated value,
                        // clamped to the chart.
                        Double dbInterpolate = this.myViewList[0].InterpolateX(XMouse);
                        Single PlotY = this.myPane.YAxis.Scale.Transform(dbInterpolate);
                        if (Single.IsNaN(PlotY) == false)
                        {
                            if (PlotY < pRect.Top)
                                PlotY = pRect.Top;
                            if (PlotY > pRect.Bottom)
                                PlotY = pRect.Bottom;
                            using (Pen penMouse = new Pen(System.Drawing.Color.Blue)) gr.DrawLine(penMouse, pRect.Left, PlotY, pRect.Right, PlotY);
                        }
                    }                    
                    // The row moves down before drawing, so the first cursor value sits one row
                    // below myTopAvg. In angle mode, YOff is removed and the result wrapped, so
                    // the text shows the angle rather than the shifted plotted value.
                    for (Int32 i = 0; i < myViewList.Count; i++)
                    {
                        if (myViewList[0].IsYAngAuto && myViewList[0].IsYAvgAuto)
                        {
                            strY = " " + To360(myViewList[i].InterpolateX(XMouse)-myViewList[i].YOff).ToString(this.myStrFormat);
                        }
                        else
                        {
                            strY = " " + myViewList[i].InterpolateX(XMouse).ToString(this.myStrFormat);
                        }
                        iY += this.myFont.Height;
                        using (SolidBrush brText = new SolidBrush(this.myPane.CurveList[i].Color)) gr.DrawString(strY, myFont, brText, new PointF(pRect.Right, pRect.Top + iY));
                    }
                }
                else if (myViewList.Count == 1)
                {

                    // Without the cursor, a single channel gets a dark red line across the chart
                    // at its average. In angle mode the average gets the same shift and wrap as
                    // the curve.
                    Single PlotY = 0;

                    if (myViewList[0].IsYAngAuto && myViewList[0].IsYAvgAuto)
                    {
                        PlotY = this.myPane.YAxis.Scale.Transform(To360(myViewList[0].YAvg+myViewList[0].YOff));
                    }
                    else
                    {
                        PlotY = this.myPane.YAxis.Scale.Transform(myViewList[0].YAvg);
                    }
                    if (Single.IsNaN(PlotY) == false)
                    {
                        if (PlotY < pRect.Top)
                            PlotY = pRect.Top;
                        if (PlotY > pRect.Bottom)
                            PlotY = pRect.Bottom;
                        using (Pen penAvg = new Pen(System.Drawing.Color.DarkRed)) gr.DrawLine(penAvg, pRect.Left, PlotY, pRect.Right, PlotY);
                    }

                }                
                // The windows are stored as pixels and turned into X values on every paint, so a
                // new X window changes what the same columns average.
                if (myAvg1Visible)
                {
                    for (Int32 i = 0; i < myAvg1List.Count; i++)
                    {
                        myAvg1List[i].XMin = this.myPane.XAxis.Scale.ReverseTransform(this.myAvg1X1);
                        myAvg1List[i].XMax = this.myPane.XAxis.Scale.ReverseTransform(this.myAvg1X2);
                        myAvg1List[i].Calcule();
                    }
                    PaintAvg1(gr, this.myAvg1X1, this.myAvg1X2);
                }
                if (myAvg2Visible)
                {
                    for (Int32 i = 0; i < myAvg2List.Count; i++)
                    {
                        myAvg2List[i].XMin = this.myPane.XAxis.Scale.ReverseTransform(this.myAvg2X1);
                        myAvg2List[i].XMax = this.myPane.XAxis.Scale.ReverseTransform(this.myAvg2X2);
                        myAvg2List[i].Calcule();
                    }
                    PaintAvg2(gr, this.myAvg2X1, this.myAvg2X2);
                }
            }
        }
        /// <summary>
        /// When dTimeRange is over 1, ticks use minute units, with the major step a fifth of the
        /// range (at least 1) and minor steps half that. For example, 10 gives major 2 and minor 1,
        /// and 3 gives 0.6, raised to 1. Otherwise ticks are fixed at 20 s major and 10 s minor.
        /// </summary>
        public void InitXScale(Double dTimeRange)
        {
            if (dTimeRange > 1.0)
            {
                Double dStep = (dTimeRange / 5);
                if (dStep < 1)
                    dStep = 1;
                this.myPane.XAxis.Scale.MajorUnit = DateUnit.Minute;
                this.myPane.XAxis.Scale.MinorUnit = DateUnit.Minute;
                this.myPane.XAxis.Scale.MajorStep = dStep;
                this.myPane.XAxis.Scale.MinorStep = dStep/2;               
            }
            else
            {
                this.myPane.XAxis.Scale.MajorUnit = DateUnit.Second;
                this.myPane.XAxis.Scale.MinorUnit = DateUnit.Second;
                this.myPane.XAxis.Scale.MajorStep = 20.0;
                this.myPane.XAxis.Scale.MinorStep = 10.0;
            }
        }
        /// <summary>
        /// Sets the visible time window on the pane and on each view list, so a following Calcule
        /// works on that span. The average lists take their spans from the pixel windows instead.
        /// </summary>
        public void UpdateXAxis( Double dMin, Double dMax)
        {
            this.myPane.XAxis.Scale.Min = dMin;
            this.myPane.XAxis.Scale.Max = dMax;
            for (Int32 i = 0; i < myViewList.Count; i++)
            {
                myViewList[i].XMax = dMax;
                myViewList[i].XMin = dMin;
            }
        }      
        /// <summary>
        /// Fits one Y scale to all channels using the largest YMax, the smallest YMin and the mean
        /// of the averages. Channel 1's flags choose the mode.
        /// </summary>
        public void UpdateYAxis()
        {
            Double dMax = this.myViewList[0].YMax;
            Double dMin = this.myViewList[0].YMin;
            Double dAvg = this.myViewList[0].YAvg;
            for (Int32 i = 1; i < myViewList.Count; i++)
            {
                if (dMax < this.myViewList[i].YMax)
                    dMax = this.myViewList[i].YMax;
                if (dMin > this.myViewList[i].YMin)
                    dMin = this.myViewList[i].YMin;
                dAvg += this.myViewList[i].YAvg;
            }
            dAvg /= myViewList.Count;
            // With centring outside angle mode, the range is made symmetric about the mean by
            // widening the shorter side. Max 10, min 2 and mean 4 give Y1=6 and Y2=2, so min
            // becomes -2 and the scale runs from -2 to 10.
            if (this.myViewList[0].IsYAvgAuto == true)
            {
                if (this.myViewList[0].IsYAngAuto == false)
                {
                    Double Y1 = dMax - dAvg;
                    Double Y2 = dAvg - dMin;
                    if (Y1 > Y2)
                        dMin = dAvg - Y1;
                    else
                        dMax = dAvg + Y2;
                }
            }            
            Double YLong = dMax - dMin;
            Double YFix = 0.0;
            // A span under 4 gives the labels one decimal.
            if (YLong < 4)
                this.myPane.YAxis.Scale.Format = "0.0"; 
            else
                this.myPane.YAxis.Scale.Format = "0";            
            // A span under 1 is widened to 1 around its middle: a span of 0.4 gives YFix 0.3 on
            // each side. A flat signal gets 0.5 each side, which keeps MajorStep above zero.
            if (YLong < 1)
            {
                YFix = (1 - YLong) / 2;
                YLong = 1;
            }
            // Gives four major and eight minor divisions over the span.
            this.myPane.YAxis.Scale.MajorStep = (YLong / 4);
            this.myPane.YAxis.Scale.MinorStep = (YLong / 8);
            this.myPane.YAxis.Scale.Min = (dMin - YFix);
            this.myPane.YAxis.Scale.Max = (dMax + YFix);
        }
        /// <summary>
        /// Places this pane as row iPos of equal-height bands; iPos 2 and height 150 put its top at
        /// 300. The chart keeps 60 pixels on each side for the Y labels and the value column. The
        /// pane gets 30 more pixels below when the time axis shows, so TimeVisible should be set
        /// before this call.
        /// </summary>
        public void UpdateRectangle(Int32 iPos, Int32 iHeight, Int32 iWidth)
        {
            if (this.myPane.XAxis.Scale.IsVisible == true)
            {
                this.myPane.Rect = new RectangleF(0, iHeight * iPos, iWidth, iHeight+30);
            }
            else
            {
                this.myPane.Rect = new RectangleF(0, iHeight * iPos, iWidth, iHeight);
            }
            this.myPane.Chart.Rect = new RectangleF(60, iHeight* iPos, iWidth - 120, iHeight);            
            // Labels are restacked from the new band top.
            this.myTopLab =  iHeight* iPos;
            Int32 iTop = 0;
            for (Int32 i = 0; i < this.myLabelList.Count; i++)
            {
                this.myLabelList[i].Top =  myTopLab + iTop;
                iTop +=  this.myLabelList[i].Height;
            }
            // This offset is relative to the chart top, since Paint adds pRect.Top.
            this.myTopAvg = (Int32)((iHeight / 2) - (0.5 * myFont.Height));
        }
        /// <summary>
        /// Stores the green window as pixel columns; Paint converts them to X values on each draw.
        /// </summary>
        public void UpdateAvg1(Int32 iX1, Int32 iX2)
        {
            this.myAvg1X1 = iX1;
            this.myAvg1X2 = iX2;
        }
        public void UpdateAvg2(Int32 iX1, Int32 iX2)
        {
            this.myAvg2X1 = iX1;
            this.myAvg2X2 = iX2;
        }
        /// <summary>
        /// Detaches the labels from the parent without clearing myLabelList; InitAttributes clears
        /// the list right after.
        /// </summary>
        public void RemoveLabel()
        {
            for (Int32 i = 0; i < this.myLabelList.Count; i++)
            {
                this.GRParent.Controls.Remove(this.myLabelList[i]);
            }
        }        
        /// <summary>
        /// Recomputes each view list's statistics, which UpdateYAxis and the value texts read. It
        /// therefore goes after UpdateXAxis and before UpdateYAxis.
        /// </summary>
        public void Calcule()
        {
            for (Int32 i = 0; i < myViewList.Count; i++)
            {
                myViewList[i].Calcule();
            }
        }
        /// <summary>
        /// Converts a pixel column to an X value on this pane's date axis.
        /// </summary>
        public Double XLDateFromX(Int32 iX)
        {
            return (this.myPane.XAxis.Scale.ReverseTransform(iX));
        }
        /// <summary>
        /// Swaps the label's colours to highlight it. MouseLeave performs the same swap, which
        /// restores them.
        /// </summary>
        private void label_MouseEnter(object sender, EventArgs e)
        {
            Color cColor;
            cColor = ((Label)sender).BackColor;
            ((Label)sender).BackColor = ((Label)sender).ForeColor;
            ((Label)sender).ForeColor = cColor;
        }
        private void label_MouseLeave(object sender, EventArgs e)
        {
            Color cColor;
            cColor = ((Label)sender).BackColor;
            ((Label)sender).BackColor = ((Label)sender).ForeColor;
            ((Label)sender).ForeColor = cColor;
        }
        /// <summary>
        /// Opens the pane editor as a modal dialog for this pane. On OK the channels are rebuilt
        /// from the edited attributes, and the form is disposed in either case.
        /// </summary>
        private void label_Click(object sender, EventArgs e)
        {
            VelnonorForm myFrm;
            myFrm = new VelnonorForm("ucTimePlotPane","TimePlot",this.GRParent.UCParent);
            ucTimePlotPane myUC = (ucTimePlotPane)myFrm.UC;
            myUC.InitGRPane(this);
            if (DialogResult.OK == myFrm.Form.ShowDialog())
            {
                // Channel 1's colour and local flag are the item's own, which the base reads.
                base.LoadProperties();
                InitAttributes();                
            }
            myFrm.Form.Dispose();
        }
        /// <summary>
        /// Returns channel 1 only.
        /// </summary>
        public VelnonorPPList MainList
        {
            get { return this.myMainList[0]; }
        }
        public VelnonorPPList ViewList
        {
            get { return this.myViewList[0]; }
        }
        /// <summary>
        /// Write-only; UpdateRectangle reads it to size the pane.
        /// </summary>
        public Boolean TimeVisible
        {
            set { this.myPane.XAxis.Scale.IsVisible = value; }
        }
        public Boolean MouseVisible
        {
            get { return this.myMouseVisible; }
            set { this.myMouseVisible = value; }
        }
        public Boolean Avg1Visible
        {
            get { return this.myAvg1Visible; }
            set { this.myAvg1Visible = value; }
        }
        public Boolean Avg2Visible
        {
            get { return this.myAvg2Visible; }
            set { this.myAvg2Visible = value; }
        }        
        /// <summary>
        /// Pixel column of the cursor, drawn on the next Paint when MouseVisible is set.
        /// </summary>
        public Int32 MouseX
        {
            set { this.myMouseX = value; }
        }
    }
}
