/*
 * Draws a straight segment from the inherited first point to a second point given by the X2 and Y2
 * attributes. Each attribute is either resolved to a variable or parsed as a number in global
 * coordinates. LoadProperties reads them, and CalculeBase refreshes bound values, converts them to
 * base units and sets the bounds. CalculePic then maps the point to pixels and Paint draws with
 * those pixels, so each step relies on the one before.
 */
using System.Drawing;

namespace LorroZa
{
    public class gr2PointLine : grItem
    {
        /// <summary>
        /// Second point in picture pixels, set by CalculePic and read by Paint.
        /// </summary>
        private float myGrX2;
        private float myGrY2;

        /// <summary>
        /// Global coordinates of the second point; whenever a variable is bound, each CalculeBase
        /// overwrites them with its value.
        /// </summary>
        private double myGlX2;
        private double myGlY2;
        private double myX2;
        private double myY2;

        /// <summary>
        /// Raw attribute text. SaveProperties writes it back unchanged, so a variable reference
        /// survives a save.
        /// </summary>
        private string myX2Str;
        private string myY2Str;

        private VelnonorVar myX2Var;
        private VelnonorVar myY2Var;

        public gr2PointLine(ccGraph newParent, VelnonorItem BaseItem) : base(newParent, BaseItem)
        {
            myGrX2 = 0;
            myGrY2 = 0;

            myGlX2 = 0;
            myGlY2 = 0;
            myX2 = 0;
            myY2 = 0;

            myX2Str = "";
            myY2Str = "";

            myX2Var = null;
            myY2Var = null;
        }

        public override void RefreshVariables()
        {
            base.RefreshVariables();

            myX2Var = GRParent.StringToVariable(myX2Str, Local);
            myY2Var = GRParent.StringToVariable(myY2Str, Local);
        }

        public override void LoadProperties()
        {
            base.LoadProperties();

            myX2Str = GRProperties.GetAttribute("X2");
            myY2Str = GRProperties.GetAttribute("Y2");

            myX2Var = GRParent.StringToVariable(myX2Str, Local);
            myY2Var = GRParent.StringToVariable(myY2Str, Local);

            myGlX2 = GRParent.StringToDouble(myX2Str);
            myGlY2 = GRParent.StringToDouble(myY2Str);
            GRParent.GlobalToBase(myGlX2, myGlY2, ref myX2, ref myY2);
        }

        public override void SaveProperties()
        {
            GRProperties.SetAttribute("X2", myX2Str);
            GRProperties.SetAttribute("Y2", myY2Str);

            base.SaveProperties();
        }

        public override void CalculeBase()
        {
            base.CalculeBase();

            if (myX2Var != null) myGlX2 = myX2Var.ToDouble();
            if (myY2Var != null) myGlY2 = myY2Var.ToDouble();
            GRParent.GlobalToBase(myGlX2, myGlY2, ref myX2, ref myY2);

            // The bounds span both ends: X1=5 and X2=2 give MinX=2 and MaxX=5.
            if (myX2 > X1) { MaxX = myX2; MinX = X1; } else { MaxX = X1; MinX = myX2; }
            if (myY2 > Y1) { MaxY = myY2; MinY = Y1; } else { MaxY = Y1; MinY = myY2; }
        }

        public override void CalculePic(Graphics gr)
        {
            base.CalculePic(gr);

            myGrX2 = GRParent.BaseToPicX(myX2);
            myGrY2 = GRParent.BaseToPicY(myY2);
        }

        public override void Paint(Graphics gr)
        {
            base.Paint(gr);

            gr.DrawLine(GRPen, GRX1, GRY1, myGrX2, myGrY2);
        }
    }
}
