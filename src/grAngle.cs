/*
 * Draws an angle around the inherited line's first point as a semi-transparent wedge plus a second
 * arm at bearing Ang2. When Mirror is set, it also draws a reflected wedge and arm on the opposite
 * side. The arm length is the inherited Mod1. CalculeBase turns Ang2 into a base-frame bearing and
 * computes the arm ends, and CalculePic maps them and the radius to pixels. Paint fills the wedge,
 * lets the base class draw its line, then adds the arms.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    class grAngle : grLine
    {
        private float myGrX3;
        private float myGrY3;
        private float myGrX3M;
        private float myGrY3M;
        private float myGrMod;

        private double myX3;
        private double myY3;
        private double myX3M;
        private double myY3M;

        /// <summary>
        /// Second bearing in degrees; each CalculeBase replaces it with the bound variable's value
        /// when there is one.
        /// </summary>
        private float myAng2;
        private string myAng2Str;
        private VelnonorVar myAng2Var;

        /// <summary>
        /// Fill opacity passed to Color.FromArgb, so it must stay within 0 to 255 or Paint throws.
        /// </summary>
        private int myAlpha;
        private string myAlphaStr;

        public grAngle(ccGraph newParent, VelnonorItem BaseItem) : base(newParent, BaseItem)
        {
            myGrX3 = 0;
            myGrY3 = 0;
            myGrX3M = 0;
            myGrY3M = 0;

            myX3 = 0;
            myY3 = 0;
            myX3M = 0;
            myY3M = 0;

            myAng2 = 0;
            myAng2Str = "";
            myAng2Var = null;

            myAlpha = 255;
        }

        public override void RefreshVariables()
        {
            base.RefreshVariables();
            myAng2Var = GRParent.StringToVariable(myAng2Str, Local);
        }

        public override void LoadProperties()
        {
            base.LoadProperties();

            myAng2Str = GRProperties.GetAttribute("Ang2");
            myAlphaStr = GRProperties.GetAttribute("Alpha");

            myAng2Var = GRParent.StringToVariable(myAng2Str, Local);

            myAng2 = GRParent.StringToSingle(myAng2Str);
            myAlpha = GRParent.StringToInt(myAlphaStr);
        }

        public override void SaveProperties()
        {
            GRProperties.SetAttribute("Ang2", myAng2Str);
            GRProperties.SetAttribute("Alpha", myAlphaStr);

            base.SaveProperties();
        }

        public override void CalculeBase()
        {
            base.CalculeBase();

            if (myAng2Var != null) myAng2 = myAng2Var.ToFloat();

            float Ang2Loc = GRParent.GlobalToBaseAngle(GLX1, GLY1, myAng2);
            // Bearings run from the +Y axis towards +X, so sine gives the X step and cosine the Y
            // step. With Mod1=10 and Ang2Loc=90, Inc=10 and IncCos is about 0, so the arm ends 10
            // units right of X1,Y1 and the mirrored end 10 units left.
            double Inc = Mod1 * System.Math.Sin(Ang2Loc * (System.Math.PI / 180));
            double IncCos = Mod1 * System.Math.Cos(Ang2Loc * (System.Math.PI / 180));
            myX3 = X1 + Inc;
            myY3 = Y1 + IncCos;
            myX3M = X1 - Inc;
            myY3M = Y1 - IncCos;

            // An arm as long as the parent's BaseDiag leaves the inherited bounds as they are.
            if (Mod1 != GRParent.BaseDiag)
            {
                if (Mirror)
                {
                    if (myX3 > MaxX) { MaxX = myX3; MinX = myX3M; } else if (myX3 < MinX) { MaxX = myX3M; MinX = myX3; }
                    if (myY3 > MaxY) { MaxY = myY3; MinY = myY3M; } else if (myY3 < MinY) { MaxY = myY3M; MinY = myY3; }
                }
                else
                {
                    if (myX3 > MaxX) MaxX = myX3; else if (myX3 < MinX) MinX = myX3;
                    if (myY3 > MaxY) MaxY = myY3; else if (myY3 < MinY) MinY = myY3;
                }
            }
        }

        public override void CalculePic(Graphics gr)
        {
            base.CalculePic(gr);

            myGrX3 = GRParent.BaseToPicX(myX3);
            myGrY3 = GRParent.BaseToPicY(myY3);
            myGrX3M = GRParent.BaseToPicX(myX3M);
            myGrY3M = GRParent.BaseToPicY(myY3M);
            // Wedge radius in pixels; the pie's bounding square is centred on GRX1,GRY1 with side
            // twice this.
            myGrMod = GRParent.BaseToPic(Mod1);
        }

        public override void Paint(Graphics gr)
        {
            Brush brFill;
            brFill = new SolidBrush(Color.FromArgb(myAlpha, GRFillColor.R, GRFillColor.G, GRFillColor.B));

            // Pie angles start 90 degrees earlier than the bearing convention; the mirrored pie
            // uses +90, half a turn further. Both sweep the short way round, within +-180 degrees.
            float fSweep = ((myAng2 - Ang1) % 360 + 540) % 360 - 180;
            // Sweep example: Ang1=350 and Ang2=10 give (-340 + 540) % 360 - 180 = 20, a 20 degree
            // wedge rather than -340.
            gr.FillPie(brFill, GRX1 - myGrMod, GRY1 - myGrMod, 2 * myGrMod, 2 * myGrMod, Ang1 - 90, fSweep);
            if (Mirror) gr.FillPie(brFill, GRX1 - myGrMod, GRY1 - myGrMod, 2 * myGrMod, 2 * myGrMod, Ang1 + 90, fSweep);
            brFill.Dispose();

            // The wedges are filled before the base class paints its line, so the line and arms
            // are drawn over the fill.
            base.Paint(gr);

            gr.DrawLine(GRPen, GRX1, GRY1, myGrX3, myGrY3);
            if (Mirror) gr.DrawLine(GRPen, GRX1, GRY1, myGrX3M, myGrY3M);
        }

    }
}
