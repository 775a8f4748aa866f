using System.Drawing;
using ZedGraph;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Elemento de gráfica que muestra un valor en texto.
    /// </summary>
    internal class grValue : grItem
    {
        private float myGrSize;
        private float myGrMinSize;
        private System.Drawing.Brush myGrBrush;
        private System.Drawing.Pen myGrPen;
        private string myValue = "";
        private float myValueSize = 5;
        private string myValueFormat = "0.0";
        private string myValueStr = "";
        private VelnonorVar myValueVar = null;

        private bool myHorizontal;
        /// <summary>
        /// Construye un elemento de tipo valor.
        /// </summary>
        /// <param name="newParent">Gráfica sobre la que se crea el elemento.</param>
        /// <param name="BaseItem">Item desde el que se definen las propiedades del elemento.</param>
        public grValue(ccGraph newParent, VelnonorItem BaseItem) : base(newParent, BaseItem)
        {
            myGrSize = 5;
            myGrMinSize = 5;
            myGrBrush = new SolidBrush(Color.Black);
            myGrPen = new Pen(Color.Black);
        }
        /// <summary>
        /// Lee las propiedades del valor desde la XML asociada de la ventana de FM.
        /// </summary>
        public override void LoadProperties()
        {
            base.LoadProperties();
            // Value holds a variable name or a fixed text; Format is the number format of a
            // variable's value.
            myValueStr = GRProperties.GetAttribute("Value");
            if (GRProperties.GetAttribute("Format") != "") myValueFormat = GRProperties.GetAttribute("Format");
            myValueVar = GRParent.StringToVariable(myValueStr, Local);
            myValue = myValueStr;
        }
        public override void SaveProperties()
        {
            GRProperties.SetAttribute("Value", myValueStr);
            GRProperties.SetAttribute("Format", myValueFormat);
            base.SaveProperties();
        }
        public override void RefreshVariables()
        {
            base.RefreshVariables();
            myValueVar = GRParent.StringToVariable(myValueStr, Local);
        }
        public override void CalculeBase()
        {
            base.CalculeBase();
            if (myValueVar != null) myValue = myValueVar.ToDouble().ToString(myValueFormat, FMng.Format);
        }
        /// <summary>
        /// Pinta el valor en el Picture.
        /// </summary>
        /// <param name="gr">El objeto que representa el Picture.</param>
        public override void Paint(System.Drawing.Graphics gr)
        {
            base.Paint(gr);
            // Rotates by -Ang0 about the anchor so the text is drawn there. It must be paired with
            // InvertRotateAt using the same angle and point after drawing.
            GRParent.RotateAt(-GRParent.Ang0, GRX1, GRY1);
            // DrawString places the top-left corner of the text at the anchor (GRX1, GRY1).
            using (System.Drawing.SolidBrush brText = new System.Drawing.SolidBrush(GRColor)) gr.DrawString(myValue, this.GRParent.Font, brText, GRX1, GRY1);
            GRParent.InvertRotateAt(-GRParent.Ang0, GRX1, GRY1);
        }
    }
}
