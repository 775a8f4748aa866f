/*
 * The constructor builds a label and an editing control for each field spec. InitUC fills the
 * controls from the target widget's UCProperties. On OK, each control is compared with its
 * attribute and only the ones that differ are set. Each control's Name holds its attribute name,
 * which links these three steps. InitUC must run before OK, because OK reads myItem. The
 * subclasses only pass other field lists to the protected constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Dialog that edits attributes of a widget's UCProperties, one row per attribute. Each field
    /// is "Attribute=Kind": T a text, F, I or U a number (float, integer, unsigned) in a TextBoxNum,
    /// C a check ("1" when checked), V a variable name, or the choices separated by '|'. OK writes
    /// back the attributes that changed.
    /// </summary>
    public class ucEditValue : ucItem
    {
        private string[] myFields;
        private Control[] myBoxes;
        private ucItem myItem;

        /// <summary>
        /// The default list has seventeen fields, so the dialog is 44 + 26 × 17 = 486 pixels high.
        /// </summary>
        public ucEditValue(VelnonorUC fi)
            : this(fi, "VarName=V", "VarLocal=C", "VarAlias=T", "VarFormatType=0|1|2", "VarDecimals=U",
                "AlarmVar=V", "AlarmLocal=C", "AlarmSnd=C", "AvgValue=|Avg|Max|Min", "AvgType=Moving|Flexi",
                "SecondsWidth=U", "IsAngle=C", "StartTimeVar=V", "StartTimeVar_IsLocal=C", "EndTimeVar=V",
                "EndTimeVar_IsLocal=C", "Frequency=U")
        {
        }

        protected ucEditValue(VelnonorUC fi, params string[] fields)
            : base(fi)
        {
            myFields = fields;
            myBoxes = new Control[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                // The text before '=' is the attribute name and the text after it is the kind.
                string[] f = fields[i].Split('=');
                Label lb = new Label();
                lb.Text = f[0];
                // Row i sits 26 × i pixels down. The OK and Cancel buttons follow the last row,
                // for example at 62 when there are two fields.
                lb.SetBounds(6, 9 + 26 * i, 140, 20);
                Controls.Add(lb);
                if (f[1] == "C") myBoxes[i] = new CheckBox();
                else if (f[1] == "T") myBoxes[i] = new TextBox();
                else if (f[1] == "F") myBoxes[i] = new TextBoxNum(TextBoxNum.TextNumType.Float);
                else if (f[1] == "I") myBoxes[i] = new TextBoxNum(TextBoxNum.TextNumType.Integer);
                else if (f[1] == "U") myBoxes[i] = new TextBoxNum(TextBoxNum.TextNumType.UnsignedInteger);
                else
                {
                    ComboBox cmb = new ComboBox();
                    // Kind V gives an editable combo that InitUC fills with variable names. Any
                    // other kind gives a fixed list of the choices split at '|', so "0|1|2" gives
                    // 0, 1 and 2.
                    if (f[1] != "V")
                    {
                        cmb.DropDownStyle = ComboBoxStyle.DropDownList;
                        cmb.Items.AddRange(f[1].Split('|'));
                    }
                    myBoxes[i] = cmb;
                }
                // OK and InitUC read and write the attribute through this Name, so it must stay
                // equal to the attribute name.
                myBoxes[i].Name = f[0];
                myBoxes[i].SetBounds(150, 6 + 26 * i, 160, 22);
                Controls.Add(myBoxes[i]);
            }
            Button btOK = new Button();
            btOK.Text = "OK";
            btOK.SetBounds(150, 10 + 26 * fields.Length, 75, 26);
            btOK.Click += new EventHandler(btOK_Click);
            Button btCancel = new Button();
            btCancel.Text = "Cancel";
            btCancel.SetBounds(235, 10 + 26 * fields.Length, 75, 26);
            btCancel.Click += new EventHandler(btCancel_Click);
            Controls.Add(btOK);
            Controls.Add(btCancel);
            Size = new Size(320, 44 + 26 * fields.Length);
        }

        public override void InitUC(ucItem item)
        {
            myItem = item;
            for (int i = 0; i < myFields.Length; i++)
            {
                string strValue = item.UCProperties.GetAttribute(myBoxes[i].Name);
                if (myBoxes[i] is CheckBox) ((CheckBox)myBoxes[i]).Checked = strValue == "1";
                else if (myBoxes[i] is TextBox) myBoxes[i].Text = strValue;
                else
                {
                    ComboBox cmb = (ComboBox)myBoxes[i];
                    // IndexOf gives -1 for a value that is not among the choices, which leaves
                    // nothing selected.
                    if (cmb.DropDownStyle == ComboBoxStyle.DropDownList) cmb.SelectedIndex = cmb.Items.IndexOf(strValue);
                    else
                    {
                        // The list is rebuilt on each call, first from the Velnonor variables and
                        // then from the local ones. Text is set afterwards, so a name found in
                        // neither list still shows.
                        cmb.Items.Clear();
                        for (int j = 0; j < FMng.VelnonorVars.Count; j++) cmb.Items.Add(FMng.VelnonorVars[j].ItemName);
                        for (int j = 0; j < FMng.LocalVars.Count; j++) cmb.Items.Add(FMng.LocalVars[j].ItemName);
                        cmb.Text = strValue;
                    }
                }
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < myFields.Length; i++)
            {
                string strValue = myBoxes[i].Text;
                // A check box writes "1" when checked, the same value InitUC tests for.
                if (myBoxes[i] is CheckBox) strValue = ((CheckBox)myBoxes[i]).Checked ? "1" : "";
                // Attributes that did not change are not set again.
                if (strValue != myItem.UCProperties.GetAttribute(myBoxes[i].Name))
                    myItem.UCProperties.SetAttribute(myBoxes[i].Name, strValue);
            }
            CloseControl(DialogResult.OK);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            CloseControl(DialogResult.Cancel);
        }
    }

    /// <summary>
    /// Settings of ccArtificialHorizon: its pitch, roll and heading variables.
    /// </summary>
    public class ucEditArtificialHorizon : ucEditValue
    {
        public ucEditArtificialHorizon(VelnonorUC fi)
            : base(fi, "PitchVarName=V", "PitchVarLocal=C", "RollVarName=V", "RollVarLocal=C", "YawVarName=V", "YawVarLocal=C")
        {
        }
    }

    /// <summary>
    /// The step that the buttons of ccSingleVarButtons add to or take from the value.
    /// </summary>
    public class ucEditStepButton : ucEditValue
    {
        public ucEditStepButton(VelnonorUC fi)
            : base(fi, "Step=F")
        {
        }
    }

    /// <summary>
    /// Place of a widget within its parent.
    /// </summary>
    public class ucMoveUC : ucEditValue
    {
        public ucMoveUC(VelnonorUC fi)
            : base(fi, "Left=I", "Top=I")
        {
        }
    }

    /// <summary>
    /// Size of a widget, given as an unsigned width and height.
    /// </summary>
    public class ucResizeUC : ucEditValue
    {
        public ucResizeUC(VelnonorUC fi)
            : base(fi, "Width=U", "Height=U")
        {
        }
    }
}
