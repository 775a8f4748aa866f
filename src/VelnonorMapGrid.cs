/*
 * Draws a grey graticule spaced GridSize degrees apart around the centre of the ccGraph view.
 * PaintOnMap reads the centre and extent from myGraph and lays out a square lattice of
 * longitude/latitude nodes in radians. Each node is projected through GlobalToBase into metres,
 * then through BaseToPicX/BaseToPicY into pixels, and stored twice so that both parallels and
 * meridians can be drawn as polylines. The point arrays persist between calls and are rebuilt only
 * when the line count changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace LorroZa
{
    class VelnonorMapGrid
    {
        private ccGraph       myGraph;
        private int           myLevel;

        private double        myX0Rad;
        private double        myY0Rad;

        private double        mySize;
        private double        mySizeMax;
        private double        mySizeRad;

        private int           myNumLines;
        private int           myMaxLines;

        private List<PointF[]> myVList;
        private List<PointF[]> myHList;
        
        public VelnonorMapGrid(ccGraph newGraph)
        {
            myGraph = newGraph;
            myX0Rad = 0.0;
            myY0Rad = 0.0;

            mySize = 1.0;
            mySizeMax = 200.0;
            mySizeRad = 1.0 * Math.PI / 180.0;

            myNumLines = 2;
            myMaxLines = 181;
            
            myVList = new List<PointF[]>();
            myHList = new List<PointF[]>();
        }

        private void GlobalToBase(double dGX, double dGY, ref double dBX, ref double dBY, int iLevel, bool bDebug)
        {
            if (bDebug)
            {
                // Debug mode maps radians straight to metres with no east–west shrink; 1852 × 60 ×
                // 180/π is metres per radian, taking one nautical mile per arcminute.
                dBY = (dGY - myY0Rad) * (1852.0 * 60.0 * 180.0 / Math.PI);
                dBX = (dGX - myX0Rad) * (1852.0 * 60.0 * 180.0 / Math.PI);
            }
            else
            {
                if (iLevel > 4)
                {
                    dBY = (dGY - myY0Rad) * (1852.0 * 60.0 * 180.0 / Math.PI);
                    // Cos(latitude) scales east–west distance so that meridians converge.
                    dBX = (dGX - myX0Rad) * (1852.0 * 60.0 * 180.0 / Math.PI) * Math.Cos(dGY);
                }
                else
                {
                    // Levels of 4 or less use an orthographic projection centred on (myX0Rad,
                    // myY0Rad).
                    double dX = dGX - myX0Rad;
                    dBX = 1852.0 * 60.0 * 180.0 / Math.PI * Math.Cos(dGY) * Math.Sin(dX);
                    dBY = 1852.0 * 60.0 * 180.0 / Math.PI * (Math.Cos(myY0Rad) * Math.Sin(dGY) - Math.Sin(myY0Rad) * Math.Cos(dGY) * Math.Cos(dX));

                    if (iLevel == 1)
                    {
                        // A negative cosine of the angular distance means the node lies on the far
                        // hemisphere; level 1 then moves it along the same bearing onto the
                        // horizon circle, whose radius is one earth radius in metres.
                        if (0.0 > Math.Sin(myY0Rad) * Math.Sin(dGY) + Math.Cos(myY0Rad) * Math.Cos(dGY) * Math.Cos(dX))
                        {
                            double dB;

                            dB = Math.Atan2(dBY, dBX);

                            dBX = 1852.0 * 60.0 * 180.0 / Math.PI * Math.Cos(dB);
                            dBY = 1852.0 * 60.0 * 180.0 / Math.PI * Math.Sin(dB);
                        }
                    }
                }
            }
        }

        public void PaintOnMap(int iLevel, Graphics gr, bool bDebug)
        {
            if (mySizeRad > 0.0)
            {
                myX0Rad = myGraph.X0 * Math.PI / 180.0;
                myY0Rad = myGraph.Y0 * Math.PI / 180.0;

                double dWidthMap  = myGraph.MaxX - myGraph.MinX;
                double dHeightMap = myGraph.MaxY - myGraph.MinY;

                // Uses the larger map dimension, capped at mySizeMax; e.g. width 10, height 6 and
                // grid size 1 give 12 lines, and the +2 keeps at least two points for DrawLines.
                double dL = dWidthMap;
                if (dL < dHeightMap) dL = dHeightMap;
                if (dL > mySizeMax) dL = mySizeMax;

                myNumLines = (int) (dL / mySize) + 2;

                if (myNumLines > myMaxLines) myNumLines = myMaxLines;

                if (myVList.Count != myNumLines)
                {
                    myVList.Clear();
                    myHList.Clear();
                    for (int i = 0; i < myNumLines; i++)
                    {
                        myVList.Add(new PointF[myNumLines]);
                        myHList.Add(new PointF[myNumLines]);
                    }
                }

                double dL1 = myNumLines * mySizeRad / 2.0;

                // The (int) cast truncates toward zero, snapping the start corner to a multiple of
                // the grid step about half the lattice width from the centre.
                double dX1 = ((int) ((myX0Rad - dL1) / mySizeRad)) * mySizeRad;
                double dY1 = ((int) ((myY0Rad - dL1) / mySizeRad)) * mySizeRad;
                
                double dGX1 = dX1;
                double dGY1 = dY1;

                double dBX = 0.0;
                double dBY = 0.0;

                float fPX, fPY;

                fPX = 0.0F;
                fPY = 0.0F;

                for (int i = 0; i < myNumLines; i++)
                {
                    dGY1 = dY1;

                    for (int j = 0; j < myNumLines; j++)
                    {
                        GlobalToBase(dGX1, dGY1, ref dBX, ref dBY, iLevel, bDebug);

                        fPX = myGraph.BaseToPicX(dBX);
                        fPY = myGraph.BaseToPicY(dBY);

                        // Node (i, j) goes into the row for latitude j and the column for
                        // longitude i, so each HList array traces a parallel and each VList array
                        // a meridian.
                        myHList[j][i].X = fPX;
                        myHList[j][i].Y = fPY;

                        myVList[i][j].X = fPX;
                        myVList[i][j].Y = fPY;

                        dGY1 += mySizeRad;
                    }
                    dGX1 += mySizeRad;
                }

                for (int i = 0; i < myNumLines; i++)
                {
                    gr.DrawLines(Pens.Gray, myHList[i]);
                    gr.DrawLines(Pens.Gray, myVList[i]);
                }
            }
        }

        public void PaintOnPoint(Graphics gr, double dX0, double dY0, bool bDebug)
        {
            // Only refreshes the projection origin from the graph centre.
            myX0Rad = myGraph.X0 * Math.PI / 180.0;
            myY0Rad = myGraph.Y0 * Math.PI / 180.0;
        }

        public double GridSize
        {
            set
            {
                // Zero or negative sizes fall back to one degree, keeping mySizeRad positive for
                // PaintOnMap's stepping and division.
                if (value > 0.0)
                {
                    mySize = value;
                    mySizeRad = value * Math.PI / 180.0;
                }
                else
                {
                    mySize = 1.0;
                    mySizeRad = 1.0 * Math.PI / 180.0;
                }
            }
            get
            {
                return mySize;
            }
        }
    }
}
