/*
 * Shows a number box above a three-by-four grid of keys, plus back, OK and Cancel buttons. Each
 * key press edits the box through TextBoxNum, and the caller reads Value after the form closes.
 * InitKeypad sets the number type and the starting text. OnLoad makes Enter and Esc press OK and
 * Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// On-screen keypad behind FMng.GetKeypadValue. Keys go through TextBoxNum.InsertChar, so
    /// the box refuses what TextBoxNum refuses; the value starts selected, so the first key
    /// replaces it.
    /// </summary>
    public class ucKeypad : ucItem
    {
        private TextBoxNum txtValue;
        private Button btOK;
        private Button btCancel;

        public ucKeypad(VelnonorUC fi)
            : base(fi)
        {
            txtValue = new TextBoxNum();
            txtValue.SetBounds(6, 6, 180, 24);
            Controls.Add(txtValue);
            string strKeys = "789456123±0.";
            for (int i = 0; i < strKeys.Length; i++)
            {
                Button bt = new Button();
                bt.Text = strKeys[i].ToString();
                // Key i goes to column i % 3 and row i / 3, so "0" at index 10 lands in column 1,
                // row 3, at (68, 156).
                bt.SetBounds(6 + 62 * (i % 3), 36 + 40 * (i / 3), 56, 34);
                bt.Click += new EventHandler(Key_Click);
                Controls.Add(bt);
            }
            Button btBack = new Button();
            btBack.Text = "<-";
            btBack.SetBounds(6, 196, 56, 34);
            // The back key shares Key_Click, which tells it apart from the other keys by its text.
            btBack.Click += new EventHandler(Key_Click);
            btOK = new Button();
            btOK.Text = "OK";
            btOK.SetBounds(68, 196, 56, 34);
            btOK.Click += new EventHandler(btOK_Click);
            btCancel = new Button();
            btCancel.Text = "Cancel";
            btCancel.SetBounds(130, 196, 56, 34);
            btCancel.Click += new EventHandler(btCancel_Click);
            Controls.AddRange(new Control[] { btBack, btOK, btCancel });
            Size = new Size(192, 236);
        }

        public void InitKeypad(string strValue, TextBoxNum.TextNumType type)
        {
            txtValue.NumType = type;
            txtValue.Text = strValue;
        }

        public override void OnLoad()
        {
            base.OnLoad();
            // FindForm is called here rather than in the constructor, because in the constructor
            // the panel is not yet on a form.
            FindForm().AcceptButton = btOK;
            FindForm().CancelButton = btCancel;
            txtValue.SelectAll();
        }

        private void Key_Click(object sender, EventArgs e)
        {
            string strKey = ((Button)sender).Text;
            if (strKey == "±") txtValue.ChangeSig();
            else if (strKey == "<-") txtValue.InsertChar((char)Keys.Back);
            else txtValue.InsertChar(strKey[0]);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            CloseControl(DialogResult.OK);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            CloseControl(DialogResult.Cancel);
        }

        public string Value
        {
            get { return txtValue.Text; }
        }
    }
}
