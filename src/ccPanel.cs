/*
 * A bordered panel that can hold child items and be docked, with an optional background image. The
 * image file path and layout are read from and written to the UCProperties attributes. A newly
 * added child runs its bring-to-front menu handler, and mouse presses and releases are passed to
 * the base class's counting and menu calls.
 */
namespace LorroZa {
    using System.Drawing;
    using System.Windows.Forms;

    public partial class ccPanel : ccItem {
        string myPicFile;

        public ccPanel() {
            InitializeComponent();
        }
        public ccPanel(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem) {
            InitializeComponent();
            AddEnabled = true;
            DockEnabled = true;
        }
        public override void LoadProperties() {
            base.LoadProperties();
            // Any failure, such as a missing attribute or a file that cannot be loaded, is
            // swallowed, and the image and layout keep their current values.
            try {
                myPicFile = this.UCProperties.GetAttribute("BackgroundImageFile");
                this.BackgroundImage = Image.FromFile(myPicFile);
                // Layout is only read after the image loads, and an unrecognised value falls back
                // to Zoom.
                switch (this.UCProperties.GetAttribute("BackgroundImageLayout")) {
                    case "Center":
                        this.BackgroundImageLayout = ImageLayout.Center;
                        break;
                    case "None":
                        this.BackgroundImageLayout = ImageLayout.None;
                        break;
                    case "Stretch":
                        this.BackgroundImageLayout = ImageLayout.Stretch;
                        break;
                    case "Tile":
                        this.BackgroundImageLayout = ImageLayout.Tile;
                        break;
                    case "Zoom":
                        this.BackgroundImageLayout = ImageLayout.Zoom;
                        break;
                    default:
                        this.BackgroundImageLayout = ImageLayout.Zoom;
                        break;
                }
            }
            catch {
            }
        }
        public override void SaveProperties() {
            UCProperties.SetAttribute("BackgroundImageFile", myPicFile);
            // ImageLayout.ToString gives the enum names that the switch in LoadProperties matches,
            // so the setting survives a save and reload.
            UCProperties.SetAttribute("BackgroundImageLayout", this.BackgroundImageLayout.ToString());
            base.SaveProperties();
        }
        public override void AddCC(ccItem newItem) {
            base.AddCC(newItem);
            newItem.bringFrontMenu_Click(null, null);
        }
        private void ccPanel_MouseDown(object sender, MouseEventArgs e) {
            this.StartCounting();
        }
        private void ccPanel_MouseUp(object sender, MouseEventArgs e) {
            this.ShowMenu(e.X, e.Y);
        }
    }
}
