using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa {
    ///<summary>
    ///Label numérico de valor editable asociado a una clase interna de LorroZa.
    ///</summary>
    public partial class ccLabelVar : ccValue {
        /// <summary>
        /// This field is null unless LoadProperties finds averaging configured; while it is null,
        /// the variable's own string is shown.
        /// </summary>
        private VelnonorAvgVar myAvgVar = null;
        /// <summary>
        /// Construye una etiqueta numérica editable.
        /// </summary>
        public ccLabelVar() {
            InitializeComponent();
        }
        /// <summary>
        /// Construye una etiqueta numérica editable asociada a una clase de LorroZa.
        /// </summary>
        /// <param name="fi">UserControl que contiene la clase LorroZa.</param>
        /// <param name="baseItem">BaseItem que contienen la configuración de la clase.</param>
        public ccLabelVar(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi, baseItem) {
            InitializeComponent();
            // The tooltip shows the VarAlias attribute over the value. It appears after 10 ms and
            // stays for 10 s.
            components = new System.ComponentModel.Container();
            ToolTip toolTip1 = new ToolTip(components);
            toolTip1.Active = true;
            toolTip1.InitialDelay = 10;
            toolTip1.ShowAlways = true;
            toolTip1.ReshowDelay = 20;
            toolTip1.AutoPopDelay = 10000;
            toolTip1.SetToolTip(this.myValue, baseItem.GetAttribute("VarAlias"));
            // The "Variable" entry goes at index 2, so the base context menu must already hold at
            // least two items or Insert throws.
            contextMenu.Items.Insert(2, editVariableMenu);
        }
        /// <summary>
        /// Lee las propiedades de la etiqueta de las propiedades de la clase asociada del LorroZa.
        /// </summary>
        public override void LoadProperties()
        {
            base.LoadProperties();
            // The inner label fills the whole control, so its colors must follow the control's or
            // they would not show.
            myValue.BackColor = this.BackColor;
            myValue.ForeColor = this.ForeColor;
            // Averaging is on when AvgValue is set or IsAverage is "1". A new VelnonorAvgVar is built
            // on every load, and underlining marks an averaged value.
            if (UCProperties.GetAttribute("AvgValue") != "" || UCProperties.GetAttribute("IsAverage") == "1") {
                myAvgVar = new VelnonorAvgVar(UCProperties);
                myAvgVar.LoadProperties();
                UnderLineText(true);
            } else {
                myAvgVar = null;
                UnderLineText(false);
            }
        }
        /// <summary>
        /// Actualiza el valor de la gráfica desde la clase vinculada.
        /// </summary>
        public override void UpdateGraph() {
            base.UpdateGraph();
            // An averaged value is formatted with VarDecFormat; otherwise the variable's string is
            // shown as is.
            if (myAvgVar != null)
                myValue.Text = myAvgVar.Calcule().ToString(VarDecFormat);
            else
                myValue.Text = VarStringValue;
        }
        /// <summary>
        /// Parpadeo de la etiqueta: copia los colores del control al valor.
        /// </summary>
        public override void Blink() {
            base.Blink();
            // Copies the colors left by base.Blink onto the inner label, which covers the control.
            myValue.ForeColor = this.ForeColor;
            myValue.BackColor = this.BackColor;
        }
        #region events
        private void UnderLineText(bool underLine) {
            Font oldFont = myValue.Font;
            if (underLine)
                myValue.Font = new System.Drawing.Font(this.Font, (this.Font.Style | FontStyle.Underline));
            else
                myValue.Font = new System.Drawing.Font(this.Font, this.Font.Style);
            // The control's own font, shown until the label has one, stays, as does a font the label
            // kept because the new one equals it.
            if (oldFont != this.Font && oldFont != myValue.Font) oldFont.Dispose();
        }
        private void ccLabelVar_FontChanged(object sender, EventArgs e) {
            // The value font is rebuilt without underline; an averaged label regains it only on
            // the next LoadProperties.
            myValue.Font = new System.Drawing.Font(this.Font, this.Font.Style);
            this.Height = (int)(this.Font.Size + 1) * 3 / 2;
        }
        private void ccLabelVar_DoubleClick(object sender, EventArgs e)
        {
            // Each click of the double-click also ran MouseDown and StartCounting, so that count
            // is reset first.
            ResetCounting();
            if (VarLocal)
            {
                // A local variable is written through Var directly, and no command is sent to the
                // device.
                string keypadValue = FMng.GetKeypadValue(VarName, VarDoubleValue.ToString(VarDecFormat), TextBoxNum.TextNumType.Float);
                // The comparison is with the displayed text, so re-entering the shown value
                // changes nothing.
                if ((Var != null) && (keypadValue != myValue.Text))
                    Var.SetValue(keypadValue);
            }
            else
            {
                VelnonorItem subChild = FMng.CalcMng.FindSubChild(VarName);
                if (subChild != null)
                {
                    // Curve, polar and table variables open their own window, named after the
                    // item, instead of the keypad.
                    switch (subChild.ItemType)
                    {
                        case "SpCurve1DVar":
                        case "SpCurve2DVar":
                        case "SpPolarVar":
                        case "SpWtpTableVar":
                        case "SpDynXCurve1DVar":
                            FMng.NewWindow(subChild.ItemType, subChild.ItemName, false, subChild.ItemName);
                            break;
                        default:
                            string keypadValue = FMng.GetKeypadValue(VarName, VarDoubleValue.ToString(VarDecFormat), TextBoxNum.TextNumType.Float);
                            if (keypadValue != myValue.Text) {
                                // Sends set, then save. For VarName "Gain" and 2.5 the commands
                                // are "VELNONOR.4.Gain.set 2.5" and then "VELNONOR.4.Gain.save".
                                FMng.FComm.SendCommand(UCName, "set", "VELNONOR.4." + VarName + ".set " + keypadValue);
                                FMng.FComm.SendCommand(UCName, "save", "VELNONOR.4." + VarName + ".save");
                            }
                            break;
                    }
                }
                else
                {
                    // A name with no sub-child is handled like the default case above.
                    string keypadValue = FMng.GetKeypadValue(VarName, VarDoubleValue.ToString(VarDecFormat), TextBoxNum.TextNumType.Float);
                    if (keypadValue != myValue.Text) {
                        FMng.FComm.SendCommand(UCName, "set", "VELNONOR.4." + VarName + ".set " + keypadValue);
                        FMng.FComm.SendCommand(UCName, "save", "VELNONOR.4." + VarName + ".save");
                    }
                }
            }
        }
        private void ccLabelVar_MouseDown(object sender, MouseEventArgs e)
        {
            StartCounting();
        }
        private void ccLabelVar_MouseUp(object sender, MouseEventArgs e)
        {
            ShowMenu(e.X, e.Y);
        }
        private void editVariableMenu_Click(object sender, EventArgs e)
        {
            if (FMng.EditValue(this) == System.Windows.Forms.DialogResult.OK)
            {
                // Reloads only after OK, so edited attributes, including averaging, take effect.
                LoadProperties();
            }
        }
        #endregion
    }
}
