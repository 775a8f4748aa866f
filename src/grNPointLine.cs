/*
 * Draws a polyline through any number of points held as child elements of the item's properties,
 * or a filled and outlined polygon when Close is true. LoadProperties sizes every per-point array
 * from the child count and reads each child's X and Y text, which may name a variable. CalculeBase
 * refreshes bound values, converts them to base units and builds the bounds. CalculePic then maps
 * the points to pixels for Paint.
 */
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    class grNPointLine : grItem
    {
        /// <summary>
        /// Pixel points, one per child, filled in by CalculePic.
        /// </summary>
        private PointF[] myNPointF;

        private string myXName;
        private string myYName;
        private bool myClose;

        /// <summary>
        /// Parallel arrays indexed by child position and created only in LoadProperties. The other
        /// methods loop over GRProperties.Count, so they depend on LoadProperties having run and on
        /// the child count staying the same since.
        /// </summary>
        private double[] myGlXn;
        private double[] myGlYn;
        private double[] myXn;
        private double[] myYn;

        /// <summary>
        /// Raw child attribute text, written back by SaveProperties so variable names are kept.
        /// </summary>
        private string[] myXnStr;
        private string[] myYnStr;

        private VelnonorVar[] myXnVar;
        private VelnonorVar[] myYnVar;

        public grNPointLine(ccGraph newParent, VelnonorItem BaseItem) : base(newParent, BaseItem)
        {
            myXName = "X";
            myYName = "Y";
            myClose = false;

            myNPointF = new PointF[0];
        }

        public override void RefreshVariables()
        {
            base.RefreshVariables();

            for (int i = 0; i < GRProperties.Count; i++)
            {
                myXnVar[i] = GRParent.StringToVariable(myXnStr[i], Local);
                myYnVar[i] = GRParent.StringToVariable(myYnStr[i], Local);
            }
        }

        public override void LoadProperties()
        {
            base.LoadProperties();

            // Reallocating here discards the points from any earlier load.
            myNPointF = new PointF[GRProperties.Count];

            myGlXn = new double[GRProperties.Count];
            myGlYn = new double[GRProperties.Count];
            myXn = new double[GRProperties.Count];
            myYn = new double[GRProperties.Count];

            myXnStr = new string[GRProperties.Count];
            myYnStr = new string[GRProperties.Count];

            myXnVar = new VelnonorVar[GRProperties.Count];
            myYnVar = new VelnonorVar[GRProperties.Count];

            for (int i = 0; i < GRProperties.Count; i++)
            {
                myXnStr[i] = GRProperties[i].GetAttribute(myXName);
                myYnStr[i] = GRProperties[i].GetAttribute(myYName);

                myXnVar[i] = GRParent.StringToVariable(myXnStr[i], Local);
                myYnVar[i] = GRParent.StringToVariable(myYnStr[i], Local);

                // The parsed value is only a starting point; whenever a variable is bound, each
                // CalculeBase replaces it.
                myGlXn[i] = GRParent.StringToDouble(myXnStr[i]);
                myGlYn[i] = GRParent.StringToDouble(myYnStr[i]);
                GRParent.GlobalToBase(myGlXn[i], myGlYn[i], ref myXn[i], ref myYn[i]);
            }

            myClose = GRParent.StringToBool(GRProperties.GetAttribute("Close"));
        }

        public override void SaveProperties()
        {
            for (int i = 0; i < GRProperties.Count; i++)
            {
                GRProperties[i].SetAttribute(myXName, myXnStr[i]);
                GRProperties[i].SetAttribute(myYName, myYnStr[i]);
            }
            GRProperties.SetAttribute("Close", GRParent.BoolToString(myClose));
            base.SaveProperties();
        }

        public override void CalculeBase()
        {
            base.CalculeBase();

            // FirstRun turns true once the first point has seeded the bounds, and later points
            // only widen them. With no children, the bounds stay as base.CalculeBase left them.
            // Example: points 0,0, 3,-2 and 1,4 give X from 0 to 3 and Y from -2 to 4.
            bool FirstRun = false;
            for (int i = 0; i < GRProperties.Count; i++)
            {
                if (myXnVar[i] != null) myGlXn[i] = myXnVar[i].ToDouble();
                if (myYnVar[i] != null) myGlYn[i] = myYnVar[i].ToDouble();
                GRParent.GlobalToBase(myGlXn[i], myGlYn[i], ref myXn[i], ref myYn[i]);

                if (FirstRun)
                {
                    if (myXn[i] > MaxX) MaxX = myXn[i]; else if (myXn[i] < MinX) MinX = myXn[i];
                    if (myYn[i] > MaxY) MaxY = myYn[i]; else if (myYn[i] < MinY) MinY = myYn[i];
                }
                else
                {
                    MinX = MaxX = myXn[i];
                    MinY = MaxY = myYn[i];
                    FirstRun = true;
                }
            }
        }

        public override void CalculePic(Graphics gr)
        {
            base.CalculePic(gr);

            for (int i = 0; i < GRProperties.Count; i++)
            {
                myNPointF[i].X = GRParent.BaseToPicX(myXn[i]);
                myNPointF[i].Y = GRParent.BaseToPicY(myYn[i]);
            }
        }

        public override void Paint(Graphics gr)
        {
            base.Paint(gr);

            // An item with fewer than two points draws nothing.
            if (myNPointF.Length > 1)
            {
                // A closed shape is filled first so that the outline is drawn on top.
                if (myClose)
                {
                    gr.FillPolygon(GRBrush, myNPointF); //Relleno
                    gr.DrawPolygon(GRPen, myNPointF); //Contorno
                }
                else
                {
                    gr.DrawLines(GRPen, myNPointF);
                }
            }
        }

        public void LoadPoint(XmlElement xmlEl)
        {

        }

    }
}
