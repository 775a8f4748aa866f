/*
 * Draws a circular arc whose circle passes through the item's first point. Radius, start angle and
 * sweep each come from an attribute that may name a variable. CalculeBase places the circle's
 * bounding box in base units so that X1,Y1 lies on the circle: half a turn from StartAng for a
 * positive sweep, or at StartAng for a negative one. CalculePic turns the box into a pixel
 * rectangle, and Paint offsets the start angle to match that placement.
 */
using System.Drawing;

namespace LorroZa
{
    public class grArc : grItem
    {
        private double myRadius;
        private float myStartAng;
        private float mySweepAng;
        private string myRadiusStr;
        private string myStartAngStr;
        private string mySweepAngStr;
        private VelnonorVar myRadiusVar;
        private VelnonorVar myStartAngVar;
        private VelnonorVar mySweepAngVar;

        /// <summary>
        /// Bounding box of the whole circle in base units: left and top edges plus width and
        /// height.
        /// </summary>
        private double myTop;
        private double myLeft;
        private double myWidth;
        private double myHeight;

        /// <summary>
        /// Pixel rectangle built by CalculePic, with each field truncated to an integer.
        /// </summary>
        private Rectangle myGrRect;

        public grArc(ccGraph newParent, VelnonorItem BaseItem) : base(newParent, BaseItem)
        {
            myRadius = 0;
            myStartAng = 0;
            mySweepAng = 0;
            myRadiusStr = "";
            myStartAngStr = "";
            mySweepAngStr = "";
            myRadiusVar = null;
            myStartAngVar = null;
            mySweepAngVar = null;
        }

        public override void RefreshVariables()
        {
            base.RefreshVariables();

            myRadiusVar = GRParent.StringToVariable(myRadiusStr, Local);
            myStartAngVar = GRParent.StringToVariable(myStartAngStr, Local);
            mySweepAngVar = GRParent.StringToVariable(mySweepAngStr, Local);
        }

        public override void LoadProperties()
        {
            base.LoadProperties();

            myRadiusStr = GRProperties.GetAttribute("Radius");
            myRadiusVar = GRParent.StringToVariable(myRadiusStr, Local);
            myRadius = GRParent.StringToDouble(myRadiusStr);

            myStartAngStr = GRProperties.GetAttribute("StartAng");
            myStartAngVar = GRParent.StringToVariable(myStartAngStr, Local);
            myStartAng = GRParent.StringToSingle(myStartAngStr);

            mySweepAngStr = GRProperties.GetAttribute("SweepAng");
            mySweepAngVar = GRParent.StringToVariable(mySweepAngStr, Local);
            mySweepAng = GRParent.StringToSingle(mySweepAngStr);
        }

        public override void SaveProperties()
        {
            GRProperties.SetAttribute("Radius", myRadiusStr);
            GRProperties.SetAttribute("StartAng", myStartAngStr);
            GRProperties.SetAttribute("SweepAng", mySweepAngStr);

            base.SaveProperties();
        }

        public override void CalculeBase()
        {
            base.CalculeBase();

            if (myRadiusVar != null) myRadius = myRadiusVar.ToDouble();
            if (myStartAngVar != null) myStartAng = myStartAngVar.ToFloat();
            if (mySweepAngVar != null) mySweepAng = mySweepAngVar.ToFloat();

            // An empty Radius attribute overrides any other value and makes the circle as large as
            // the parent's BaseDiag.
            if (myRadiusStr == "") myRadius = GRParent.BaseDiag; //Dibujar todo el arco

            double PosX = myRadius * System.Math.Cos(myStartAng * (System.Math.PI / 180));
            double PosY = myRadius * System.Math.Sin(myStartAng * (System.Math.PI / 180));
            // A negative sweep moves the centre to the other side of X1,Y1.
            if (mySweepAng < 0) { PosX *= -1; PosY *= -1; }
            // Take radius 10, StartAng 0 and a positive sweep: PosX=10 and PosY=0, so Left=X1 and
            // Top=Y1+10. The centre then sits at X1+10,Y1, and X1,Y1 is the circle's leftmost
            // point, 180 degrees from StartAng. With a negative sweep the centre is at X1-10,Y1
            // and X1,Y1 sits at StartAng itself.
            myLeft = X1 - myRadius + PosX;
            myTop = Y1 + myRadius - PosY;
            myWidth = myRadius * 2;
            myHeight = myRadius * 2;
        }

        public override void CalculePic(Graphics gr)
        {
            base.CalculePic(gr);

            myGrRect = new Rectangle((int)GRParent.BaseToPicX(myLeft), (int)GRParent.BaseToPicY(myTop), (int)GRParent.BaseToPic(myWidth), (int)GRParent.BaseToPic(myHeight));
        }

        public override void Paint(Graphics gr)
        {
            base.Paint(gr);

            int grStartAng = 0;
            // Matches the centre placement in CalculeBase: a positive sweep starts half a turn
            // from StartAng, where X1,Y1 lies; otherwise there is no offset.
            if (mySweepAng > 0) grStartAng = -180;

            gr.DrawArc(GRPen, myGrRect, myStartAng + grStartAng, mySweepAng);
        }

        /// <summary>
        /// Setting Radius, StartAng or SweepAng leaves the attribute text untouched, so
        /// SaveProperties keeps the loaded text. A bound variable, or an empty Radius string,
        /// replaces the set value on the next CalculeBase.
        /// </summary>
        public double Radius
        {
            get { return myRadius; }
            set { myRadius = value; }
        }

        public float StartAng
        {
            get { return myStartAng; }
            set { myStartAng = value; }
        }

        public float SweepAng
        {
            get { return mySweepAng; }
            set { mySweepAng = value; }
        }

        public Rectangle GRRect
        {
            get { return myGrRect; }
        }

    }
}
