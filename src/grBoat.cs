/*
 * Draws a vessel outline turned to its heading, a trail of its recent positions and an optional
 * text label. LoadProperties reads the outline polygons from child elements, shifts them so the
 * GpsX,GpsY point sits on the item's origin and scales them by GRScale. CalculeBase rotates the
 * outline's centre by the heading, sets a square bounding box, then samples and re-projects the
 * trail. CalculePic converts everything to pixels and enlarges the outline if it would be drawn
 * too small. Paint draws the trail, then draws the outline and label between paired RotateAt and
 * InvertRotateAt calls on the parent.
 */
using System;
using System.Drawing;

namespace LorroZa
{
    class grBoat : grItem
    {
        /// <summary>
        /// Drawn outline length in pixels, never below myGrMinLen once CalculePic has run; myGrLenK
        /// is the factor that stretches the vertices to reach it.
        /// </summary>
        private float myGrLength;
        private float myGrMinLen;
        private float myGrLenK;

        /// <summary>
        /// Half-alpha fill for the hull, used only when extra polygons are drawn over it.
        /// </summary>
        private Brush myVertBrush;
        private Pen myTrackPen;

        /// <summary>
        /// Trail samples in global coordinates, re-projected into myTrackX and myTrackY on every
        /// CalculeBase. myTrack holds one more entry than these lists, and its last slot holds the
        /// current position.
        /// </summary>
        private System.Collections.Generic.List<double> myTrackGlX;
        private System.Collections.Generic.List<double> myTrackGlY;
        private System.Collections.Generic.List<double> myTrackX;
        private System.Collections.Generic.List<double> myTrackY;
        private System.Collections.Generic.List<PointF> myTrack;
        private double myTrackLastX;
        private double myTrackLastY;
        /// <summary>
        /// myTrackCnt cycles from 0 to 4, so a sample is stored on every fifth CalculeBase;
        /// myTrackTime times 120 caps the number of samples.
        /// </summary>
        private int myTrackCnt;
        private int myTrackTime;

        /// <summary>
        /// Hull from the Vertices element: unrotated offsets in base units, plus the pixel points
        /// that CalculePic rebuilds from them.
        /// </summary>
        private PointF[] myVertices;
        private float[] myVertX;
        private float[] myVertY;

        private System.Collections.Generic.List<PointF[]> myPolygons;
        private System.Collections.Generic.List<float[]> myPolyX;
        private System.Collections.Generic.List<float[]> myPolyY;

        /// <summary>
        /// Centre of the hull's bounding box in unrotated offsets, and half that box's diagonal.
        /// </summary>
        private float myBoatCenX;
        private float myBoatCenY;
        private float myBoatRad;

        private string myXName;
        private string myYName;

        private float myAng;
        private string myAngStr;
        private VelnonorVar myAngVar;

        private float myBS;
        private string myBSStr;
        private VelnonorVar myBSVar;
        /// <summary>
        /// Label text: the BS attribute as loaded, or the bound value formatted with one decimal.
        /// An empty string draws no label.
        /// </summary>
        private string myGrBS;

        private float myGrBsX;
        private float myGrBsY;

        public grBoat(ccGraph newParent, VelnonorItem BaseItem) : base(newParent, BaseItem)
        {
            myGrLength = 30;
            myGrMinLen = 30;
            myGrLenK = 1;

            myVertBrush = new SolidBrush(Color.Black);
            myTrackPen = new Pen(Color.Black);

            myTrackGlX = new System.Collections.Generic.List<double>();
            myTrackGlY = new System.Collections.Generic.List<double>();
            myTrackX = new System.Collections.Generic.List<double>();
            myTrackY = new System.Collections.Generic.List<double>();
            myTrack = new System.Collections.Generic.List<PointF>();
            myTrack.Add(new PointF());
            myTrackLastX = 0;
            myTrackLastY = 0;
            myTrackCnt = 0;
            myTrackTime = 1;

            myVertices = new PointF[0];
            myVertX = new float[0];
            myVertY = new float[0];

            myPolygons = new System.Collections.Generic.List<PointF[]>();
            myPolyX = new System.Collections.Generic.List<float[]>();
            myPolyY = new System.Collections.Generic.List<float[]>();

            myBoatCenX = 0;
            myBoatCenY = 0;
            myBoatRad = 1;

            myXName = "X";
            myYName = "Y";

            myAng = 0;
            myAngStr = "";
            myAngVar = null;

            myBS = 0;
            myBSStr = "";
            myBSVar = null;
            myGrBS = "";
        }

        public override void RefreshVariables()
        {
            base.RefreshVariables();

            myAngVar = GRParent.StringToVariable(myAngStr, Local);
            myBSVar = GRParent.StringToVariable(myBSStr, Local);
        }

        public override void LoadProperties()
        {
            base.LoadProperties();

            // The offsets are negated so that a vertex at GpsX,GpsY becomes 0,0, the item's own
            // point. For example, GpsX=2 and a vertex X=5 with GRScale 1 give 3.
            float Px = -GRParent.StringToSingle(GRProperties.GetAttribute("GpsX"));
            float Py = -GRParent.StringToSingle(GRProperties.GetAttribute("GpsY"));
            myTrackTime = GRParent.StringToInt(GRProperties.GetAttribute("TrackTime"));
            // Values below 1 are raised to 1, so the trail cap is at least 120 samples.
            if (myTrackTime < 1) myTrackTime = 1;

            myAngStr = GRProperties.GetAttribute("Ang");
            myAngVar = GRParent.StringToVariable(myAngStr, Local);
            myAng = GRParent.StringToSingle(myAngStr);

            myBSStr = GRProperties.GetAttribute("BS");
            myBSVar = GRParent.StringToVariable(myBSStr, Local);
            myBS = GRParent.StringToSingle(myBSStr);
            myGrBS = myBSStr;

            myPolygons.Clear();
            myPolyX.Clear();
            myPolyY.Clear();
            // A child named Vertices is the hull, and any other child becomes an extra polygon; if
            // several Vertices children exist, the last one wins.
            for (int i = 0; i < GRProperties.Count; i++)
            {
                if (GRProperties[i].ItemName == "Vertices")
                {
                    //Casco
                    float Xmax = 0;
                    float Xmin = 0;
                    float Ymax = 0;
                    float Ymin = 0;
                    bool FirstRun = false;
                    myVertices = new PointF[GRProperties[i].Count];
                    myVertX = new float[GRProperties[i].Count];
                    myVertY = new float[GRProperties[i].Count];
                    for (int j = 0; j < GRProperties[i].Count; j++)
                    {
                        myVertX[j] = (Px + GRParent.StringToSingle(GRProperties[i][j].GetAttribute(myXName))) * GRScale;
                        myVertY[j] = (Py + GRParent.StringToSingle(GRProperties[i][j].GetAttribute(myYName))) * GRScale;

                        // The first vertex seeds the box and sets FirstRun; later vertices only
                        // widen it, which is why else-if is enough.
                        if (FirstRun)
                        {
                            if (myVertX[j] > Xmax) Xmax = myVertX[j]; else if (myVertX[j] < Xmin) Xmin = myVertX[j];
                            if (myVertY[j] > Ymax) Ymax = myVertY[j]; else if (myVertY[j] < Ymin) Ymin = myVertY[j];
                        }
                        else
                        {
                            Xmin = Xmax = myVertX[j];
                            Ymin = Ymax = myVertY[j];
                            FirstRun = true;
                        }
                    }
                    float Xrad = (Xmax - Xmin) / 2;
                    float Yrad = (Ymax - Ymin) / 2;
                    myBoatCenX = Xmax - Xrad;
                    myBoatCenY = Ymax - Yrad;
                    // Example: a hull spanning X from -1 to 1 and Y from -3 to 5 has centre 0,1
                    // and radius sqrt(17), about 4.12.
                    myBoatRad = (float)System.Math.Sqrt(Xrad * Xrad + Yrad * Yrad);
                }
                else
                {
                    int cnt = myPolygons.Count;
                    myPolygons.Add(new PointF[GRProperties[i].Count]);
                    myPolyX.Add(new float[GRProperties[i].Count]);
                    myPolyY.Add(new float[GRProperties[i].Count]);
                    for (int j = 0; j < GRProperties[i].Count; j++)
                    {
                        myPolyX[cnt][j] = (Px + GRParent.StringToSingle(GRProperties[i][j].GetAttribute(myXName))) * GRScale;
                        myPolyY[cnt][j] = (Py + GRParent.StringToSingle(GRProperties[i][j].GetAttribute(myYName))) * GRScale;
                    }
                }
            }

            myGrMinLen = 30 * GRScale;
            myVertBrush.Dispose();
            // The previous brush is disposed before it is replaced; the new one is the fill colour
            // at half its alpha.
            myVertBrush = new SolidBrush(Color.FromArgb(GRFillColor.A / 2, GRFillColor.R, GRFillColor.G, GRFillColor.B));
            myTrackPen.Color = GRFillColor;
        }

        public override void SaveProperties()
        {
            GRProperties.SetAttribute("Ang", myAngStr);
            GRProperties.SetAttribute("BS", myBSStr);
            GRProperties.SetAttribute("TrackTime", myTrackTime.ToString(FMng.Format));

            base.SaveProperties();
        }

        public override void CalculeBase()
        {
            base.CalculeBase();

            if (myAngVar != null) myAng = myAngVar.ToFloat();
            if (myBSVar != null)
            {
                myBS = myBSVar.ToFloat();
                myGrBS = myBS.ToString("0.0");
            }

            // Rotates the hull centre by the heading in bearing style: at 90 degrees, an offset of
            // 0,1 becomes 1,0. Adding it to X1,Y1 gives the boat centre in base units, which the
            // bounds and the trail use.
            double ccos = System.Math.Cos(myAng * (System.Math.PI / 180));
            double csin = System.Math.Sin(myAng * (System.Math.PI / 180));
            double X0 = myBoatCenX * ccos + myBoatCenY * csin;
            double Y0 = myBoatCenY * ccos - myBoatCenX * csin;
            myTrackLastX = X1 + X0;
            myTrackLastY = Y1 + Y0;

            MaxX = myTrackLastX + myBoatRad; MinX = myTrackLastX - myBoatRad;
            MaxY = myTrackLastY + myBoatRad; MinY = myTrackLastY - myBoatRad;

            // The global sample adds the base offset divided by GlobalPosScale to the first
            // point's global coordinates. A placeholder is added to myTrack so it stays one longer
            // than the sample lists. Once the cap is passed, the oldest entry is dropped from all
            // five lists together.
            if (myTrackCnt == 0)
            {
                myTrackGlX.Add(GLX1 + X0 / GRParent.GlobalPosScale);
                myTrackGlY.Add(GLY1 + Y0 / GRParent.GlobalPosScale);
                myTrackX.Add(myTrackLastX);
                myTrackY.Add(myTrackLastY);
                myTrack.Add(new PointF());
                if (myTrackX.Count > myTrackTime * 120)
                {
                    myTrackGlX.RemoveAt(0);
                    myTrackGlY.RemoveAt(0);
                    myTrackX.RemoveAt(0);
                    myTrackY.RemoveAt(0);
                    myTrack.RemoveAt(0);
                }
            }

            if (++myTrackCnt == 5)
            {
                myTrackCnt = 0;
            }

            // Re-projects every stored sample from global to base units on each pass, so the trail
            // follows changes in the parent's mapping. The loop stops before myTrack's last slot,
            // which has no stored sample.
            double X = 0, Y = 0;
            for (int i = 0; i < myTrack.Count - 1; i++)
            {
                GRParent.GlobalToBase(myTrackGlX[i], myTrackGlY[i], ref X, ref Y);
                myTrackX[i] = X;
                myTrackY[i] = Y;
            }
        }

        public override void CalculePic(Graphics gr)
        {
            base.CalculePic(gr);

            double NewX = 0;
            double NewY = 0;

            myGrLength = GRParent.BaseToPic(myBoatRad * 2);
            // Enlarges small outlines: a minimum of 30 pixels and a natural length of 10 give
            // myGrLenK=3 and a drawn length of 30. A zero length is left alone, which avoids
            // dividing by zero.
            if (myGrMinLen > myGrLength && myGrLength > 0)
            {
                myGrLenK = myGrMinLen / myGrLength;
                myGrLength = myGrMinLen;
            }
            else
            {
                myGrLenK = 1;
            }

            for (int i = 0; i < myVertices.Length; i++)
            {
                // The offsets stay unrotated here; Paint applies the heading through RotateAt.
                NewX = X1 + myVertX[i] * myGrLenK;
                NewY = Y1 + myVertY[i] * myGrLenK;
                myVertices[i].X = GRParent.BaseToPicX(NewX);
                myVertices[i].Y = GRParent.BaseToPicY(NewY);
            }

            for (int i = 0; i < myPolygons.Count; i++)
            {
                for (int j = 0; j < myPolygons[i].Length; j++)
                {
                    NewX = X1 + myPolyX[i][j] * myGrLenK;
                    NewY = Y1 + myPolyY[i][j] * myGrLenK;
                    myPolygons[i][j].X = GRParent.BaseToPicX(NewX);
                    myPolygons[i][j].Y = GRParent.BaseToPicY(NewY);
                }
            }

            for (int i = 0; i < myTrack.Count - 1; i++)
            {
                myTrack[i] = new PointF(GRParent.BaseToPicX(myTrackX[i]), GRParent.BaseToPicY(myTrackY[i]));
            }
            // The last track point is the current centre, so the drawn trail always reaches the
            // boat.
            myTrack[myTrack.Count - 1] = new PointF(GRParent.BaseToPicX(myTrackLastX), GRParent.BaseToPicY(myTrackLastY));

            SizeF BSDim;
            BSDim = gr.MeasureString(myGrBS, GRParent.Font);
            // Moves the label away from the hull along the heading. When heading plus Ang0 is 0,
            // the offsets are -width/2 and height, so the text is centred and its box ends at the
            // anchor. At 180 the Y offset is 0 and the box starts at the anchor.
            myGrBsY = BSDim.Height * 0.5f * (1 + (float)System.Math.Cos((myAng + GRParent.Ang0) * (System.Math.PI / 180)));
            myGrBsX = BSDim.Width * 0.5f * (-1 + (float)System.Math.Sin((myAng + GRParent.Ang0) * (System.Math.PI / 180)));
        }

        public override void Paint(Graphics gr)
        {
            base.Paint(gr);

            // DrawLines needs at least two points, and the list starts with only the live slot.
            if (myTrack.Count > 1)
            {
                gr.DrawLines(myTrackPen, myTrack.ToArray());
            }

            float BoatAngLoc = GRParent.GlobalToBaseAngle(GLX1, GLY1, myAng);

            // Each RotateAt here is paired with an InvertRotateAt using the same arguments, and
            // the pairs are undone in reverse order.
            GRParent.RotateAt(BoatAngLoc, GRX1, GRY1);

            // With extra polygons, the hull is only a half-alpha backdrop. Without them, it is
            // filled and outlined with the item's own brush and pen.
            if (myPolygons.Count > 0)
            {
                gr.FillPolygon(myVertBrush, myVertices);
                for (int i = 0; i < myPolygons.Count; i++)
                {
                    gr.FillPolygon(GRBrush, myPolygons[i]);
                    gr.DrawPolygon(GRPen, myPolygons[i]);
                }
            }
            else
            {
                gr.FillPolygon(GRBrush, myVertices);
                gr.DrawPolygon(GRPen, myVertices);
            }

            if (myGrBS != "")
            {
                // The label anchor is myGrLength pixels from the boat's pixel point along -Y. The
                // text is counter-rotated by -Ang0 - BoatAngLoc about that anchor before it is
                // drawn.
                GRParent.RotateAt(-GRParent.Ang0 - BoatAngLoc, GRX1, GRY1 - myGrLength);
                using (SolidBrush brText = new SolidBrush(GRColor)) gr.DrawString(myGrBS, GRParent.Font, brText, GRX1 + myGrBsX, GRY1 - myGrLength - myGrBsY);
                GRParent.InvertRotateAt(-GRParent.Ang0 - BoatAngLoc, GRX1, GRY1 - myGrLength);
            }

            GRParent.InvertRotateAt(BoatAngLoc, GRX1, GRY1);
        }
    }
}
