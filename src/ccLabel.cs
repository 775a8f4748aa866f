using System;
using System.Windows.Forms;

namespace LorroZa {
    /// <summary>
    /// Label conectado a una clase interna de LorroZa.
    /// </summary>
    public partial class ccLabel : ccItem {
        /// <summary>
        /// Construye un Label asociado a una clase de LorroZa.
        /// </summary>
        public ccLabel() {
            // This constructor takes no LorroZa item, so properties are loaded only through
            // LoadProperties.
            InitializeComponent();
        }
        /// <summary>
        /// Construye un Label asociado a una clase de LorroZa.
        /// </summary>
        /// <param name="fi">UserControl que contiene la clase LorroZa.</param>
        /// <param name="baseItem">BaseItem que contienen la configuración de la clase.</param>
        public ccLabel(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem) {
            InitializeComponent();
        }
        /// <summary>
        /// Lee las propiedades del Label de las propiedades de la clase asociada del LorroZa.
        /// </summary>
        public override void LoadProperties() {
            base.LoadProperties();
            string s;
            s = UCProperties.GetAttribute("Text");
            // An empty attribute keeps the designer text "Label", so a missing Text never blanks
            // the label.
            if (s!="")
                myLabel.Text = s;
        }
        /// <summary>
        /// Escribe las propiedades del Label en las propiedades de la clase asociada del LorroZa.
        /// </summary>
        public override void SaveProperties() {
            UCProperties.SetAttribute("Text", myLabel.Text);
            base.SaveProperties();
        }
        #region events
        private void ccLabel_FontChanged(object sender, EventArgs e) {
            // The cast happens before *3/2 and the math is integer, so a 12 pt font gives (int)13
            // * 3 / 2 = 19 pixels.
            this.Height = (int)(this.Font.Size + 1) * 3/2;
        }
        private void ccLabel_MouseDown(object sender, MouseEventArgs e){
            // This handler is wired to both the inner label and the control, so a press anywhere
            // starts counting.
            StartCounting();
        }
        private void ccLabel_MouseUp(object sender, MouseEventArgs e) {
            ShowMenu(e.X, e.Y);
        }
        #endregion
    }
}
