/*
 * Holds one chart series as a ZedGraph point list and draws it on a pane. Points arrive one at a
 * time or are parsed from tab-separated text, and they can be edited or converted from polar form
 * in place. AddSerieToChart creates the curve whose look depends on the type given at
 * construction. The Visible setter changes that curve, so AddSerieToChart must run before Visible
 * is set for types 0 and 1.
 */
using System;
using System.Drawing;
using ZedGraph;

namespace LorroZa
{
    class VelnonorChartSerie : VelnonorItem
    {
        /// <summary>
        /// Type 0 draws a plain line without symbols and type 1 draws filled circles on a
        /// transparent line; any other value creates no curve, leaving myCurve null.
        /// </summary>
        int myType;

        Color     myColor;
        PointPairList myList = new PointPairList();
        bool bVisible = true;

        ZedGraph.LineItem myCurve = null;

        //
        // Constructor
        //
        public VelnonorChartSerie(string strName, VelnonorItem fiParent, int type) : base("VelnonorChartSerie", strName, fiParent)
        {
            myType = type;
        }

        // Añadir un punto a la serie
        public int AddPoint(double xVal, double yVal)
        {
	        myList.Add(xVal, yVal);

            return myList.Count;
        }

        public int AddPoints( string strSerie )
        {
            Double dx, dy;
            int iTotalPoints = 0;

            // Expects x values on the first line and y values on the second, tab-separated and
            // paired by position. Empty x fields are skipped, so the return value counts only the
            // points added.
            string[] lines  = strSerie.Split(new Char[] {'\n'});
            string[] xVals  = lines[0].Split(new Char[] {'\t'});
            string[] yVals  = lines[1].Split(new Char[] {'\t'});

            PointList.Clear();

            // Añado los puntos.
            for (int i=0; i<xVals.Length; i++)
            {
                if (xVals[i] == "")
                    continue;

                dx = System.Convert.ToDouble(xVals[i], FMng.Format);
                dy = System.Convert.ToDouble(yVals[i], FMng.Format);
                
		        AddPoint( dx, dy );
                iTotalPoints++;
            }

            return iTotalPoints;
        }

        // WTP series
        //
        //
        public int AddWtpPoints( string strSerie )
        {
            Double dx, dy;
            int iTotalPoints = 0;

            string[] fields  = strSerie.Split(new Char[] {'\t'});

            // fields[0] is skipped and each later pair is read as y then x, so the tab-separated
            // fields s, 10, 1, 20, 2 give the points (1,10) and (2,20). An odd number of fields
            // after the first makes fields[i+1] throw, and an empty field fails conversion.
            PointList.Clear();

            // Añado los puntos.
            for (int i=1; i<fields.Length; i+=2)
            {
                dx = System.Convert.ToDouble(fields[i+1], FMng.Format );
                dy = System.Convert.ToDouble(fields[i], FMng.Format);
                
		        AddPoint( dx, dy );
                iTotalPoints++;
            }

            return iTotalPoints;
        }

        //
        // Change X value in a point
        //
        public void ChangeXVal(int i, Double xVal)
        {
            // PointPair is a class, so the indexer returns the stored point and the change lands
            // in the list directly; an index outside the list throws.
            PointList[i].X = xVal;
        }

        //
        // Change Y value in a point
        //
        public void ChangeYVal(int i, Double yVal)
        {
            PointList[i].Y = yVal;
        }

        public void PolarTransform(int i)
        {
            double dX, dY;
            double dNewX;

            dX = PointList[i].X;
            dY = PointList[i].Y;

            // X is read as an angle in degrees and Y as a radius; the new X is r·sin θ and the new
            // Y is r·cos θ, so X 90, Y 2 becomes about (2, 0). dX is reused for the new Y only
            // after dNewX has read the original angle.
            dNewX = (dY * Math.Sin( (dX*Math.PI)/180));
            dX = dY * Math.Cos( (dX*Math.PI)/180);

       	    ChangeXVal( i, dNewX );
            ChangeYVal( i, dX );
        }

        //
        // Added serie to chart
        //
        public void AddSerieToChart(GraphPane pane, System.Drawing.Color serieColor, bool showLabel)
        {
            string label = "";

            myColor = serieColor;

            if ( showLabel == true)
            {
                label = ItemName;
            }

            switch (myType)
            {
                case 0:
                    myCurve = pane.AddCurve(label, myList, myColor, SymbolType.None);
                break;
                case 1:
                    // Type 1 makes the line itself transparent and shows the series color only
                    // through the circle fill.
                    myCurve = pane.AddCurve(label, myList, System.Drawing.Color.Transparent, SymbolType.Circle);
                    myCurve.Symbol.Fill = new ZedGraph.Fill( myColor );
                break;
            }
        }

        public PointPairList PointList
        {
            get { return myList; }
        }

        public bool Visible
        {
            get { return bVisible; }
            set
            {
                bVisible = value;

                switch (myType)
                {
                    case 0:
                        // A line is hidden by painting it transparent, so it stays on the pane;
                        // showing it restores myColor, the color saved by AddSerieToChart.
                        if (bVisible)
                            myCurve.Color = myColor;
                        else
                            myCurve.Color = Color.Transparent;
                    break;
                    case 1:
                        myCurve.Symbol.IsVisible = bVisible;
                    break;
                }
            }
        }
    }
}
