using System;
using System.Drawing;
using ZedGraph;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// A segment from (X1,Y1) with length Mod and angle Ang. With Mirror set, a second segment runs
    /// from the same start in the opposite direction.
    /// </summary>
    public class grLine : grItem
    {
        /// <summary>
        /// Punto final de la línea (X) en coordenadas locales de la gráfica.
        /// </summary>
        private float myGrX2;
        /// <summary>
        /// Punto final de la línea (Y) en coordenadas locales de la gráfica.
        /// </summary>
        private float myGrY2;
        /// <summary>
        /// Punto final simétrico de la línea (X) en coordenadas locales de la gráfica.
        /// </summary>
        private float myGrX2M;
        /// <summary>
        /// Punto final simétrico de la línea (Y) en coordenadas locales de la gráfica.
        /// </summary>
        private float myGrY2M;
        /// <summary>
        /// Punto final de la línea (X) en coordenadas base de la gráfica.
        /// </summary>
        private double myX2;
        /// <summary>
        /// Punto final de la línea (Y) en coordenadas base de la gráfica.
        /// </summary>
        private double myY2;
        /// <summary>
        /// Punto final simétrico de la línea (X) en coordenadas base de la gráfica.
        /// </summary>
        private double myX2M;
        /// <summary>
        /// Punto final simétrico de la línea (Y) en coordenadas base de la gráfica.
        /// </summary>
        private double myY2M;
        /// <summary>
        /// Modulo del vector en coordenadas base de la gráfica.
        /// </summary>
        private double myMod;
        /// <summary>
        /// Ángulo del vector en coordenadas de la gráfica.
        /// </summary>
        private float myAng;
        /// <summary>
        /// Texto del modulo.
        /// </summary>
        private string myModStr;
        /// <summary>
        /// Texto del ángulo.
        /// </summary>
        private string myAngStr;
        /// <summary>
        /// Variable dependiente modulo.
        /// </summary>
        private VelnonorVar myModVar;
        /// <summary>
        /// Variable dependiente angulo.
        /// </summary>
        private VelnonorVar myAngVar;
        private bool myMirror;
        /// <summary>
        /// Construye un elemento de tipo línea.
        /// </summary>
        /// <param name="newParent">Gráfica sobre la que se crea el elemento.</param>
        /// <param name="BaseItem">Item desde el que se definen las propiedades del elemento.</param>
        public grLine(ccGraph newParent, VelnonorItem BaseItem) : base(newParent, BaseItem)
        {
            myGrX2 = 0;
            myGrY2 = 0;
            myGrX2M = 0;
            myGrY2M = 0;
            myX2 = 0;
            myY2 = 0;
            myX2M = 0;
            myY2M = 0;
            myMod = 0;
            myAng = 0;
            myModStr = "";
            myAngStr = "";
            myModVar = null;
            myAngVar = null;
            myMirror = false;
        }
        public override void RefreshVariables ()
        {
            base.RefreshVariables();
            // Variables are resolved again from the stored strings, so the line follows the
            // current variable set.
            myModVar = this.GRParent.StringToVariable(myModStr, Local);
            myAngVar = this.GRParent.StringToVariable(myAngStr, Local);
        }
        /// <summary>
        /// Lee las propiedades de la línea desde la XML asociada de la ventana de FM.
        /// </summary>
        public override void LoadProperties()
        {
                base.LoadProperties();
                // Mod and Ang may each hold a variable name or a number; both forms are parsed,
                // and a bound variable wins in CalculeBase.
                myModStr = GRProperties.GetAttribute("Mod");
                myModVar = this.GRParent.StringToVariable(myModStr, Local);
                myMod = this.GRParent.StringToDouble(myModStr);
                myAngStr = GRProperties.GetAttribute("Ang");
                myAngVar = this.GRParent.StringToVariable(myAngStr, Local);
                myAng = this.GRParent.StringToSingle(myAngStr);
                myMirror = this.GRParent.StringToBool(GRProperties.GetAttribute("Mirror"));
        }
        public override void SaveProperties()
        {
            GRProperties.SetAttribute("Mod", myModStr);
            GRProperties.SetAttribute("Ang", myAngStr);
            GRProperties.SetAttribute("Mirror", this.GRParent.BoolToString(myMirror));
            base.SaveProperties();
        }
        /// <summary>
        /// Calcula las coordenadas en base de la gráfica.
        /// </summary>
        public override void CalculeBase()
        {
            base.CalculeBase();
            // Bound variables override the parsed constants on every calculation.
            if (myModVar != null)
                myMod = myModVar.ToDouble();
            if (myAngVar != null)
                myAng = myAngVar.ToFloat();
            // With an empty Mod the length is the base diagonal, so the line reaches across the
            // whole graph.
            if (myModStr == "")
                myMod = GRParent.BaseDiag;
            // Ang is a global angle and is turned into a base angle at the start point before use.
            float ang = GRParent.GlobalToBaseAngle(GLX1, GLY1, myAng);
            // The constant is pi/180, degrees to radians. Sin feeds X and Cos feeds Y, so 0
            // degrees points along +Y. With Mod 10 and 30 degrees, dX = 5 and dY ≈ 8.66, giving
            // the end (X1+5, Y1+8.66) and the mirror end (X1-5, Y1-8.66).
            double dX = myMod * Math.Sin(ang * 0.017453292519943295);
            double dY = myMod * Math.Cos(ang * 0.017453292519943295);
            myX2 = X1 + dX;
            myY2 = Y1 + dY;
            myX2M = X1 - dX;
            myY2M = Y1 - dY;
            // With an empty Mod the bounds stay as base.CalculeBase left them, so the
            // diagonal-length line does not widen them.
            if (myModStr != "") {
                // Mirrored, the box spans both ends and the start lies in its middle.
                if (myMirror) {
                    if (myX2 > myX2M) {
                        MaxX = myX2;
                        MinX = myX2M;
                    } else {
                        MaxX = myX2M;
                        MinX = myX2;
                    }
                    if (myY2 > myY2M) {
                        MaxY = myY2;
                        MinY = myY2M;
                    } else {
                        MaxY = myY2M;
                        MinY = myY2;
                    }
                } else {
                    // Not mirrored, the box spans the start and the end.
                    if (myX2 > X1) {
                        MaxX = myX2;
                        MinX = X1;
                    } else {
                        MaxX = X1;
                        MinX = myX2;
                    }
                    if (myY2 > Y1) {
                        MaxY = myY2;
                        MinY = Y1;
                    } else {
                        MaxY = Y1;
                        MinY = myY2;
                    }
                }
            }
        }
        /// <summary>
        /// Calcula las coordenadas en picture de la gráfica
        /// </summary>
        /// <param name="gr">El objeto que representa el Picture.</param>
        public override void CalculePic(System.Drawing.Graphics gr)
        {
            base.CalculePic(gr);
            myGrX2 = GRParent.BaseToPicX(myX2);
            myGrY2 = GRParent.BaseToPicY(myY2);
            // The mirror end is converted even when Mirror is off, so GRX2M and GRY2M stay
            // current.
            myGrX2M = GRParent.BaseToPicX(myX2M);
            myGrY2M = GRParent.BaseToPicY(myY2M);
        }
        /// <summary>
        /// Pinta la línea en el Picture.
        /// </summary>
        /// <param name="gr">El objeto que representa el Picture.</param>
        public override void Paint(System.Drawing.Graphics gr)
        {
            base.Paint(gr);
                gr.DrawLine(GRPen, GRX1, GRY1, myGrX2, myGrY2);
            if (myMirror)
                gr.DrawLine(GRPen, GRX1, GRY1, myGrX2M, myGrY2M);
        }
        /// <summary>
        /// Módulo del la linea
        /// </summary>
        public double Mod1 {
            // A set value lasts only until the next CalculeBase if Mod is bound to a variable or
            // Mod is empty.
            get { return myMod; }
            set { myMod = value; }
        }
        /// <summary>
        /// Angulo de la linea
        /// </summary>
        public float Ang1 {
            get { return myAng; }
            set { myAng = value; }
        }
        /// <summary>
        /// These picture coordinates are valid only after CalculePic.
        /// </summary>
        public float GRX2 {
            get { 
                return myGrX2; 
            }
        }
        public float GRY2 {
            get { 
                return myGrY2; 
            }
        }
        public float GRX2M {
            get { 
                return myGrX2M; 
            }
        }
        public float GRY2M {
            get { 
                return myGrY2M; 
            }
        }
        public bool Mirror {
            get {
                return myMirror;
            }
        }
    }
}
