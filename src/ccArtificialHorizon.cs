/*
 * Draws a resizable attitude indicator: a black background, a horizon image rotated by roll and
 * shifted by pitch, a heading image that also slides sideways with yaw, and a bezel and wings
 * overlay on top. LoadProperties reads three variable names and their local flags from
 * UCProperties and looks each name up in FMng.LocalVars or FMng.VelnonorVars. RefreshWindow
 * repeats that lookup. UpdateGraph copies the current variable values into the angle fields and
 * calls Refresh, and the paint handler draws from those fields alone. The Settings menu item opens
 * an edit dialog that is reused across opens, and properties are reloaded when it closes with OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace LorroZa
{
    public class ccArtificialHorizon : ccItem
    {
        /// <summary>
        /// Created on first use by EditArtificialHorizon and reused for every later edit. It is
        /// disposed together with this control.
        /// </summary>
        private VelnonorForm myEditValueForm;
        private VelnonorVar myPitchVar;
        private VelnonorVar myRollVar;
        private VelnonorVar myYawVar;
        /// <summary>
        /// Names and collection flags that LoadProperties reads. RefreshWindow uses them to look
        /// the variables up again.
        /// </summary>
        private string myPitchVarName;
        private bool myPitchVarLocal;
        private string myRollVarName;
        private bool myRollVarLocal;
        private string myYawVarName;
        private bool myYawVarLocal;
        private ToolStripMenuItem editSettingsMenu;

        /// <summary>
        /// Private copies of the resource images, owned by this control and disposed in Dispose.
        /// MakeTransparent in OnLoad changes these copies.
        /// </summary>
        private Bitmap myHorizonBitmap = new Bitmap(LorroZa.Properties.Resources.horizon);
        private Bitmap myBezelBitmap = new Bitmap(LorroZa.Properties.Resources.bezel);
        private Bitmap myHeadingBitmap = new Bitmap(LorroZa.Properties.Resources.heading);
        private Bitmap myWingsBitmap = new Bitmap(LorroZa.Properties.Resources.wings);
        /// <summary>
        /// Angles as UpdateGraph stores them: pitch in the variable's own units, roll in radians
        /// with its sign flipped, and yaw in radians with its sign flipped and wrapped to (-π, π].
        /// </summary>
        private double myPitchAngle = 0.0;
        private double myRollAngle = 0.0;
        private double myYawAngle = 0.0;

        private System.ComponentModel.IContainer components = null;

        public ccArtificialHorizon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor adds the Settings item and sets the paint styles. Inserting at
        /// index 2 needs the base context menu to hold at least two items already, or Insert
        /// throws.
        /// </summary>
        public ccArtificialHorizon(VelnonorUC fi, VelnonorItem baseItem) : base(fi, baseItem)
        {
            InitializeComponent();
            myPitchVar = null;
            myRollVar = null;
            myYawVar = null;
            contextMenu.Items.Insert(2, editSettingsMenu);

            // User painting with double buffering draws each frame off screen. ResizeRedraw
            // matters because every offset and size in the paint handler scales with Width and
            // Height.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public override void OnLoad()
        {
            base.OnLoad();

            // Keying out these colours lets the layers beneath show through. The horizon stays
            // opaque because it is the bottom layer.
            myBezelBitmap.MakeTransparent(Color.Yellow);
            myHeadingBitmap.MakeTransparent(Color.Black);
            myWingsBitmap.MakeTransparent(Color.Yellow);
        }

        public override void UpdateGraph()
        {
            base.UpdateGraph();
            // A null variable leaves its angle at the last stored value. Example: roll 30 gives
            // -0.524 rad, which the paint code applies as a -30 degree rotation.
            if (myPitchVar != null) { myPitchAngle = myPitchVar.ToDouble(); }
            if (myRollVar != null) { myRollAngle = (-(myRollVar.ToDouble()) * Math.PI) / 180; }
            // Yaw 270 gives -4.712 rad, which ToPI wraps to 1.571 (π/2).
            if (myYawVar != null) { myYawAngle = ToPI((-(myYawVar.ToDouble()) * Math.PI) / 180); }
            // Refresh repaints at once, so painting uses the angles just stored.
            this.Refresh();
        }

        public override void RefreshWindow()
        {
            base.RefreshWindow();
            // Looks the references up again under the names last loaded, so they follow whatever
            // the collections now hold. The same lookup ends LoadProperties.
            if (myPitchVarLocal) myPitchVar = (VelnonorVar)FMng.LocalVars[myPitchVarName];
            else myPitchVar = (VelnonorVar)FMng.VelnonorVars[myPitchVarName];
            if (myRollVarLocal) myRollVar = (VelnonorVar)FMng.LocalVars[myRollVarName];
            else myRollVar = (VelnonorVar)FMng.VelnonorVars[myRollVarName];
            if (myYawVarLocal) myYawVar = (VelnonorVar)FMng.LocalVars[myYawVarName];
            else myYawVar = (VelnonorVar)FMng.VelnonorVars[myYawVarName];
        }

        private  void ccArtificialHorizon_Paint(object sender, PaintEventArgs paintEvnt)
        {
            //paint the global background color emulating PFD = black
            Region rgnClip = new Region
            (new Rectangle(0, 0, this.Width, this.Height));
            // Everything drawn after this is limited to the client rectangle, which is first
            // filled black as the background.
            paintEvnt.Graphics.Clip = rgnClip;

            paintEvnt.Graphics.FillRegion(Brushes.Black, rgnClip);
            rgnClip.Dispose();

            //tranalte the image to the control size
            float x = this.Width / 300f;
            float y = this.Height / 300f;
            // x and y map a 300 by 300 design space onto the control. At 600 by 450 they are 2 and
            // 1.5, so ptRot, the rotation pivot, is (300, 225), the centre. The int casts truncate
            // each scaled offset.
            Point offsetBMP = new Point((int)(-25 * x), (int)(-410 * y));
            Point offsetBMP2 = new Point((int)(-592 * x), (int)(150 * y));
            Point ptRot = new Point((int)(150 * x), (int)(150 * y));

            paintEvnt.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            Graphics g = paintEvnt.Graphics;

            // The draw order sets the layers: horizon, then heading, then bezel and wings drawn
            // unrotated on top. Pitch becomes a shift of 4 design pixels per unit, so at scale 1 a
            // pitch of 10 moves the horizon 40 pixels along the rotated vertical.
            RotateAndTranslate(paintEvnt, myHorizonBitmap, myRollAngle, 0, offsetBMP,
              (4 * myPitchAngle), ptRot, x, y);
            RotateAndTranslate2(paintEvnt, myHeadingBitmap, myYawAngle, myRollAngle, 0, offsetBMP2,
               (4 * myPitchAngle), ptRot, x, y);
            
                        // The wings box spans design x 75 to 225 and y 125 to 175, so it is
                        // centred on the same point as ptRot.
                        g.DrawImage(myBezelBitmap, 0, 0, this.Width,this.Height);
                        g.DrawImage(myWingsBitmap, 75*x,125*y,150*x, 50*y);
        }

        private void editSettingsMenu_Click(object sender, EventArgs e)
        {
           
            // LoadProperties looks the variables up again. The drawn angles change at the next
            // UpdateGraph.
            if (EditArtificialHorizon(this) == DialogResult.OK)
            {
                LoadProperties();
            }
        }

        private DialogResult EditArtificialHorizon(ucItem newControl)
        {
            // InitUC runs on every open so the reused form shows this control's current settings.
            // ShowDialog blocks until the dialog closes.
            if (myEditValueForm == null) myEditValueForm = new VelnonorForm("ucEditArtificialHorizon", "EditArtificialHorizon", FMng);
            myEditValueForm.UC.InitUC(newControl);
            myEditValueForm.Form.Text = "Editing " + newControl.UCName;
            return myEditValueForm.Form.ShowDialog();
        }

        public override void LoadProperties()
        {
            base.LoadProperties();
            myPitchVarName = UCProperties.GetAttribute("PitchVarName");
            // Only "1" selects the local collection. Any other value, including a missing
            // attribute, uses VelnonorVars.
            myPitchVarLocal = (UCProperties.GetAttribute("PitchVarLocal") == "1");
            myRollVarName = UCProperties.GetAttribute("RollVarName");
            myRollVarLocal = (UCProperties.GetAttribute("RollVarLocal") == "1");
            myYawVarName = UCProperties.GetAttribute("YawVarName");
            myYawVarLocal = (UCProperties.GetAttribute("YawVarLocal") == "1");
            if (myPitchVarLocal) myPitchVar = (VelnonorVar)FMng.LocalVars[myPitchVarName];
            else myPitchVar = (VelnonorVar)FMng.VelnonorVars[myPitchVarName];
            if (myRollVarLocal) myRollVar = (VelnonorVar)FMng.LocalVars[myRollVarName];
            else myRollVar = (VelnonorVar)FMng.VelnonorVars[myRollVarName];
            if (myYawVarLocal) myYawVar = (VelnonorVar)FMng.LocalVars[myYawVarName];
            else myYawVar = (VelnonorVar)FMng.VelnonorVars[myYawVarName];
        }

        /// <summary>
        /// Draws img rotated by alphaRot about ptRot and shifted by deltaPx in the rotated frame.
        /// After RotateTransform, the pivot sits at gamma·(cos(beta−alphaRot), sin(beta−alphaRot))
        /// in the rotated frame. xt1 and yt1 reduce to that point minus gamma·(cos beta, sin beta),
        /// which keeps the pivot in place. They are already in pixels because ptRot is scaled. With
        /// alphaTrs 0, xt2 is 0 and yt2 is deltaPx, which is scaled by scaleFactorY. The closing
        /// opposite rotation restores the transform for later drawing.
        /// </summary>
        protected void RotateAndTranslate(PaintEventArgs pe, Image img, double alphaRot, double alphaTrs, Point ptImg, double deltaPx, Point ptRot, float scaleFactorX, float scaleFactorY)
        {
            //defaults
            double beta = 0;
            double gamma = 0;
            float xt1 = 0;
            float yt1 = 0;
            float xt2 = 0;
            float yt2 = 0;

            //only if redundant points
            if (ptImg != ptRot)
            {
                if (ptRot.X != 0)
                {
                    // beta is ptRot's angle from the origin. If ptRot.X is 0, beta stays 0.
                    beta = Math.Atan((double)ptRot.Y / (double)ptRot.X);
                }

                gamma = Math.Sqrt(ptRot.X * ptRot.X + ptRot.Y * ptRot.Y);

                xt1 = (float)(gamma * (Math.Cos(alphaRot - beta) - Math.Cos(alphaRot) * Math.Cos(alphaRot + beta) - Math.Sin(alphaRot) * Math.Sin(alphaRot + beta)));
                yt1 = (float)(gamma * (Math.Sin(beta - alphaRot) + Math.Sin(alphaRot) * Math.Cos(alphaRot + beta) - Math.Cos(alphaRot) * Math.Sin(alphaRot + beta)));
            }

            //compose translational element
            xt2 = (float)(deltaPx * Math.Sin(alphaTrs));
            yt2 = (float)(-deltaPx * (-Math.Cos(alphaTrs)));

            pe.Graphics.RotateTransform((float)(alphaRot * 180 / Math.PI));
            pe.Graphics.DrawImage(img, ptImg.X + xt1 + xt2 * scaleFactorX, ptImg.Y + yt1 + yt2 * scaleFactorY, (img.Width * scaleFactorX), img.Height * scaleFactorY);
            pe.Graphics.RotateTransform((float)(-alphaRot * 180 / Math.PI));
        }


        /// <summary>
        /// Works like RotateAndTranslate, except gamma·yawRot is added to xt1, which slides the
        /// image sideways in the rotated frame. At scale 1 gamma is about 212.1, so a yawRot of π/2
        /// shifts the image about 333 pixels. ToPI keeps yawRot in (-π, π], so the shift stays
        /// within about ±666.
        /// </summary>
        protected void RotateAndTranslate2(PaintEventArgs pe, Image img, double yawRot, double alphaRot, double alphaTrs, Point ptImg, double deltaPx, Point ptRot, float scaleFactorX, float scaleFactorY)
        {
            //defaults
            double beta = 0;
            double gamma = 0;
            float xt1 = 0;
            float yt1 = 0;
            float xt2 = 0;
            float yt2 = 0;

            //only if redundant points
            if (ptImg != ptRot)
            {
                if (ptRot.X != 0)
                {
                    beta = Math.Atan((double)ptRot.Y / (double)ptRot.X);
                }

                gamma = Math.Sqrt(ptRot.X * ptRot.X + ptRot.Y * ptRot.Y);

                xt1 = (float)(gamma * (Math.Cos(alphaRot - beta) - Math.Cos(alphaRot) * Math.Cos(alphaRot + beta) - Math.Sin(alphaRot) * Math.Sin(alphaRot + beta) + yawRot));
                yt1 = (float)(gamma * (Math.Sin(beta - alphaRot) + Math.Sin(alphaRot) * Math.Cos(alphaRot + beta) - Math.Cos(alphaRot) * Math.Sin(alphaRot + beta)));
            }

            //compose translational element
            xt2 = (float)(deltaPx * Math.Sin(alphaTrs));
            yt2 = (float)(-deltaPx * (-Math.Cos(alphaTrs)));

            pe.Graphics.RotateTransform((float)(alphaRot * 180 / Math.PI));
            pe.Graphics.DrawImage(img, ptImg.X + xt1 + xt2 * scaleFactorX, ptImg.Y + yt1 + yt2 * scaleFactorY, (img.Width * scaleFactorX), img.Height * scaleFactorY);
            pe.Graphics.RotateTransform((float)(-alphaRot * 180 / Math.PI));
        }

        /// <summary>
        /// C#'s % keeps the sign of the dividend, so a negative remainder is raised by 2π to land
        /// in [0, 2π). Example: -4.712 % 6.283 is -4.712, and adding 6.283 gives 1.571.
        /// </summary>
        private double To2PI(double dValue)
        {
            double dCycle = 2.0 * Math.PI;
            double dModulo = dValue % dCycle;
            if (dModulo < 0.0) dModulo = dModulo + dCycle;
            return dModulo;
        }

        private double ToPI(double dValue)
        {
            // Maps [0, 2π) onto (-π, π]. Example: 4.712 (3π/2) becomes -1.571.
            double dTemp = To2PI(dValue);
            if (dTemp > Math.PI) dTemp = dTemp - 2.0 * Math.PI;
            return dTemp;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The bitmaps and the edit form belong to this control, so they are released only on
            // an explicit dispose, not on the finalizer path.
            if (disposing)
            {
                myHorizonBitmap.Dispose();
                myBezelBitmap.Dispose();
                myHeadingBitmap.Dispose();
                myWingsBitmap.Dispose();
                if (myEditValueForm != null) myEditValueForm.Form.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the Settings menu item and wires up the paint handler. The default 300 by 300
        /// size matches the paint handler's design space, so the scale factors start at 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.editSettingsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // editSettingsMenu
            // 
            this.editSettingsMenu.Name = "editSettingsMenu";
            this.editSettingsMenu.Size = new System.Drawing.Size(144, 22);
            this.editSettingsMenu.Text = "Settings";
            this.editSettingsMenu.Click += new System.EventHandler(this.editSettingsMenu_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ccArtificialHorizon";
            this.Size = new System.Drawing.Size(300, 300);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ccArtificialHorizon_Paint);
            
            this.ResumeLayout(false);
        }

    }
}
