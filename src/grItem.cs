using System.Drawing;

namespace LorroZa
{
    /// <summary>
    /// Base of the elements drawn inside a ccGraph. The anchor point (X1, Y1) is given in global
    /// units, as a number or a variable name, and is turned into base units by CalculeBase and
    /// into picture pixels by CalculePic.
    /// </summary>
    public abstract class grItem
    {
        private ccGraph myGRParent;
        private VelnonorItem myGRProperties;
        private string myX1Str = "", myY1Str = "";
        private VelnonorVar myX1Var, myY1Var;
        private bool myLocal, myUseToCenter;
        private double myMaxX, myMinX, myMaxY, myMinY, myX1, myY1, myGLX1, myGLY1;
        private float myGRX1, myGRY1, myGRScale;
        private Pen myGRPen;
        private Brush myGRBrush;
        private Color myGRColor, myGRFillColor;

        protected grItem(ccGraph newParent, VelnonorItem baseItem)
        {
            myGRParent = newParent;
            myGRProperties = baseItem;
            // Defaults kept when the item gives no Scale, Color or FillColor.
            GRScale = 1;
            GRColor = Color.Black;
            GRFillColor = Color.Gray;
            GRPen = new Pen(GRColor);
            GRBrush = new SolidBrush(GRFillColor);
        }

        public virtual void LoadProperties()
        {
            // Local must be set before the variables are looked up below.
            Local = GRProperties.GetAttribute("Local") == "1";
            UseToCenter = GRProperties.GetAttribute("UseToCenter") == "1";
            myX1Str = GRProperties.GetAttribute("X1");
            myY1Str = GRProperties.GetAttribute("Y1");
            if (GRProperties.GetAttribute("Scale") != "") GRScale = GRParent.StringToSingle(GRProperties.GetAttribute("Scale"));
            if (GRProperties.GetAttribute("Color") != "") GRColor = GRParent.StringToColor(GRProperties.GetAttribute("Color"));
            if (GRProperties.GetAttribute("FillColor") != "") GRFillColor = GRParent.StringToColor(GRProperties.GetAttribute("FillColor"));
            // The outline pen: colour, width in pixels (1 when not given), dash style and caps.
            float fWidth = GRParent.StringToSingle(GRProperties.GetAttribute("PenWidth"));
            // Built after the colours are read, so the pen takes the loaded Color; a width of 0 or
            // less becomes 1.
            GRPen = new Pen(GRColor, fWidth > 0 ? fWidth : 1);
            GRPen.DashStyle = GRParent.StringToDashStyle(GRProperties.GetAttribute("DashStyle"));
            GRPen.StartCap = GRParent.StringToLineCap(GRProperties.GetAttribute("StartCap"));
            GRPen.EndCap = GRParent.StringToLineCap(GRProperties.GetAttribute("EndCap"));
            GRBrush = new SolidBrush(GRFillColor);
            // Only the anchor's own variables: a derived RefreshVariables may need what its
            // LoadProperties has not read yet (grNPointLine's arrays).
            myX1Var = GRParent.StringToVariable(myX1Str, Local);
            myY1Var = GRParent.StringToVariable(myY1Str, Local);
        }

        public virtual void SaveProperties()
        {
            GRProperties.SetAttribute("X1", myX1Str);
            GRProperties.SetAttribute("Y1", myY1Str);
            GRProperties.SetAttribute("Local", GRParent.BoolToString(Local));
            GRProperties.SetAttribute("UseToCenter", GRParent.BoolToString(UseToCenter));
            // Written with FMng.Format, so PenWidth and Scale read back with the same decimal
            // separator.
            GRProperties.SetAttribute("Scale", GRScale.ToString(FMng.Format));
            GRProperties.SetAttribute("Color", GRParent.ColorToString(GRColor));
            GRProperties.SetAttribute("FillColor", GRParent.ColorToString(GRFillColor));
            GRProperties.SetAttribute("PenWidth", GRPen.Width.ToString(FMng.Format));
            GRProperties.SetAttribute("DashStyle", GRPen.DashStyle.ToString());
            GRProperties.SetAttribute("StartCap", GRPen.StartCap.ToString());
            GRProperties.SetAttribute("EndCap", GRPen.EndCap.ToString());
        }

        public virtual void RefreshVariables()
        {
            // Runs the same lookup as LoadProperties, for when the set of variables changes after
            // loading.
            myX1Var = GRParent.StringToVariable(myX1Str, Local);
            myY1Var = GRParent.StringToVariable(myY1Str, Local);
        }

        public virtual void CalculeBase()
        {
            // A variable found under that name wins; otherwise the text itself is read as a
            // number, so "12.5" gives GLX1 12.5.
            GLX1 = myX1Var != null ? myX1Var.ToDouble() : GRParent.StringToDouble(myX1Str);
            GLY1 = myY1Var != null ? myY1Var.ToDouble() : GRParent.StringToDouble(myY1Str);
            double x = 0, y = 0;
            GRParent.GlobalToBase(GLX1, GLY1, ref x, ref y);
            X1 = x;
            Y1 = y;
            // The bounds start as the single anchor point; derived elements widen them with their
            // other points.
            MinX = MaxX = X1;
            MinY = MaxY = Y1;
        }

        public virtual void CalculePic(Graphics gr)
        {
            // Must follow CalculeBase, which sets X1 and Y1.
            GRX1 = GRParent.BaseToPicX(X1);
            GRY1 = GRParent.BaseToPicY(Y1);
        }

        public virtual void Paint(Graphics gr)
        {
        }

        protected ccGraph GRParent { get { return myGRParent; } }
        public VelnonorItem GRProperties { get { return myGRProperties; } }
        protected VelnonorMngrs FMng { get { return myGRParent.FMng; } }
        protected bool Local { get { return myLocal; } private set { myLocal = value; } }
        public bool UseToCenter { get { return myUseToCenter; } set { myUseToCenter = value; } }
        public double MaxX { get { return myMaxX; } protected set { myMaxX = value; } }
        public double MinX { get { return myMinX; } protected set { myMinX = value; } }
        public double MaxY { get { return myMaxY; } protected set { myMaxY = value; } }
        public double MinY { get { return myMinY; } protected set { myMinY = value; } }
        protected double X1 { get { return myX1; } private set { myX1 = value; } }
        protected double Y1 { get { return myY1; } private set { myY1 = value; } }
        protected double GLX1 { get { return myGLX1; } private set { myGLX1 = value; } }
        protected double GLY1 { get { return myGLY1; } private set { myGLY1 = value; } }
        protected float GRX1 { get { return myGRX1; } private set { myGRX1 = value; } }
        protected float GRY1 { get { return myGRY1; } private set { myGRY1 = value; } }
        protected float GRScale { get { return myGRScale; } private set { myGRScale = value; } }
        protected Pen GRPen { get { return myGRPen; } private set { myGRPen = value; } }
        protected Brush GRBrush { get { return myGRBrush; } private set { myGRBrush = value; } }
        protected Color GRColor { get { return myGRColor; } private set { myGRColor = value; } }
        protected Color GRFillColor { get { return myGRFillColor; } private set { myGRFillColor = value; } }
    }
}
