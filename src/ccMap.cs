using System.Windows.Forms;

namespace LorroZa {
    /// <summary>
    /// Gráfica en map asociada a una clase interna de LorroZa.
    /// </summary>
    public partial class ccMap : ccGraph {
        /// <summary>
        /// Construye una gráfica en map.
        /// </summary>
        public ccMap() {
            // Drawing and variable binding come from ccGraph. The designer turns scaling off, so
            // the 100x100 size does not follow the font.
            InitializeComponent();
        }
        /// <summary>
        /// Construye una gráfica en map asociada a una clase de LorroZa.
        /// </summary>
        /// <param name="fi">UserControl que contiene la clase LorroZa.</param>
        /// <param name="baseItem">BaseItem que contienen la configuración de la clase.</param>
        public ccMap(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem) {
            InitializeComponent();
         }
    }
}
