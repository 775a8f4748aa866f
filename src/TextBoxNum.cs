using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// TextBox que solo puede insertar caracteres numéricos: floats, integers o strings
    /// </summary>
   public class TextBoxNum : System.Windows.Forms.TextBox
    {
        //Constantes para manejar el portapapeles
        const int WM_CUT = 0x0300;
        const int WM_COPY = 0x0301;
        const int WM_PASTE = 0x0302;

        private TextNumType myNumberType;
        System.ComponentModel.IContainer components = null;

        public TextBoxNum()
        {
            InitializeComponent();
            myNumberType = TextNumType.Float;
        }
        public TextBoxNum(TextNumType newType)
        {
            InitializeComponent();
            myNumberType = newType;
        }
        //Control de teclas especiales o caracteres numéricos
        #region Events
        #region PrivateMethods
        private void TextBoxNum_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Ctrl+V is handled here and WM_PASTE again in WndProc; both routes go through the
            // same digit filter.
            if(e.KeyCode == Keys.V && e.Modifiers == Keys.Control)
            {
                PasteString();
            }
            // A cut copies the selection first, because DelChar removes it from the text.
            if(e.KeyCode == Keys.X && e.Modifiers == Keys.Control)
            {
                Clipboard.SetDataObject(this.SelectedText);
                DelChar();
            }
            else
                if(e.KeyCode == Keys.Delete)
            {
                SupChar();
            }
            	
        }
        private void TextBoxNum_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            InsertChar(e.KeyChar);
        }
        /// <summary>
        /// Intercepts menu paste and cut so clipboard text cannot bypass InsertChar.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
         
            switch(m.Msg)
            {
                case WM_PASTE:
                    PasteString();
                    break;

                case WM_CUT:
                    Clipboard.SetDataObject(this.SelectedText);
                    DelChar();
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }

        }

        #endregion
        #endregion
        #region PublicMethods
        public void InsertChar(char newChar)
        {//Toma la tecla recibida y la inserta en el lugar correspondiente teniendo en cuenta 
            //De que numeros se trata y cuales son caracteres especiales
            if(newChar >= '0' && newChar <= '9')
            {
                AddNumber(newChar);
            }
            else
                switch(newChar)
            {
                // Backspace comes through KeyPress as a character, so it is handled here rather
                // than in KeyDown.
                case (char)Keys.Back://Tecla de borrado hacia atras
                    DelChar();
                    break;
                // A comma is treated like a dot, so both decimal keys insert a dot.
                case ',':
                    if(myNumberType == TextNumType.Float)
                        AddPoint();
                    break;
                case '.':
                    if(myNumberType == TextNumType.Float)
                        AddPoint();
                    break;
                // Minus only adds a sign and never removes one; plus only removes one.
                case '-':
                    if(this.Text.Length > 0)
                    {
                        if(this.Text[0] != '-')
                            ChangeSig();
                    }
                    else
                        ChangeSig();
                    break;
                case '+':
                    if(this.Text.Length > 0)
                    {
                        if(this.Text[0] == '-')
                            ChangeSig();
                    }
                    break;

            }
        }//InsertChar

        /// <summary>
        /// For integer types, reading stops at the first dot or comma, so pasting "12.7" gives 12
        /// and not 127.
        /// </summary>
        public void InsertStr(string newString)
        {
            for(int i = 0; i < newString.Length; i++)
            {
                if(myNumberType != TextNumType.Float && (newString[i] == '.' || newString[i] == ','))
                {//Si tengo integers y en el string externo leo un simbolo de punto podria asumir
                 //Erroneamente que tengo un numero flotante en lugar de un integer
                    i = newString.Length;
                }
                else
                {
                    InsertChar(newString[i]);
                }
            }
        }//InsertStr

        public void ChangeSig()
        {//Cambia el signo del numero actual
            if(myNumberType != TextNumType.UnsignedInteger)
            {
                if(this.Text.Length > 0)
                {
                    // Setting Text resets the caret, so its place is taken first.
                    int iPos = this.SelectionStart;
                    if(this.Text[0] == '-')
                    {//si ya tengo "- de signo, lo remuevo
                        this.Text = this.Text.Substring(1);
                        // Keeps the caret on the same digit after removing the leading sign.
                        if(iPos > 0)
                            this.SelectionStart = iPos - 1;
                    }
                    else
                    {//sino simplemente meto un - al principio
                        this.Text = "-" + this.Text;
                        this.SelectionStart = iPos + 1;
                    }
                }
                else
                {//Si no habia nada puedo tener un - de numero negativo
                    this.Text = "-";
                    this.SelectionStart = 1;
                }
            }
        }//ChangeSig
        #endregion
        #region Properties
        public TextNumType NumType
        {
            get
            {
                return myNumberType;
            }
            set
            {
                myNumberType = value;
            }
        }
        #endregion
        #region PrivateMethods
        /// <summary>
        /// Replaces any selection with the digit and adds a 0 before a leading point, so ".5"
        /// becomes "0.5" and "-.5" becomes "-0.5"; the caret moves past the added zero.
        /// </summary>
        private void AddNumber(char newChar)
        {
            int i = 0;
            if(this.Text.Length > 0)//si la cadena no esta vacia puedo Insertar
            {//Este IF-2 tambien se podria hacer en el procedimiento que genera el
                //Evento (KeyPress o WM_VM_PASTE).

                i = this.SelectionStart;
                if(this.SelectionLength > 0)
                {//Sino simplemente quiero pegar sobre lo que esta seleccionado
                    this.Text = this.Text.Remove(i, this.SelectionLength);
                }
                this.Text = this.Text.Insert(i, newChar.ToString());
                i++;//aumento el caracter actual
                if(this.Text[0] == '.')
                {
                    this.Text = this.Text.Insert(0, "0");
                    i++;
                }
                else
                    if(this.Text.StartsWith("-."))
                {
                    this.Text = this.Text.Insert(1, "0");
                    i++;
                }
            }
            else//Insertar si esta vacia, i = 1 caracter actual
            {
                this.Text = newChar.ToString();
                i = 1;
            }
            this.SelectionStart = i;//Avanzo
        }

        /// <summary>
        /// Only one point is allowed: an existing point is removed and the new one goes at the
        /// caret. Example: "1.23" with the caret at the end gives "123." and the caret after it.
        /// </summary>
        private void AddPoint()
        {
            int CurrentPos = this.SelectionStart;
            if(this.SelectionLength > 0)
            {//Sino simplemente quiero pegar sobre lo que esta seleccionado
                this.Text = this.Text.Remove(CurrentPos, this.SelectionLength);
            }
            int PointPos = this.Text.IndexOf('.');
            
            if(PointPos > -1)
            {//Si ya hay un punto
                this.Text = this.Text.Remove(PointPos, 1);//Lo saco
                // If the removed point was before the caret, every later position shifts one place
                // to the left.
                if(PointPos < CurrentPos)
                    CurrentPos--;//Si estoy trabajando despues del punto
                //necesito que mi posición actual se reduzca pues ahora estoy un caracter antes
            }
            this.Text = this.Text.Insert(CurrentPos, ".");
            CurrentPos++;
            // A leading point gets a 0 in front of it, so "." becomes "0." and "-." becomes "-0.".
            if(this.Text.StartsWith(".") || this.Text.StartsWith("-."))
            {
                this.Text = this.Text.Insert(CurrentPos - 1, "0");
                CurrentPos++;
            }
            this.SelectionStart = CurrentPos;//avanzo el caracter
        }

        /// <summary>
        /// Backspace behaviour: deletes the selection, or else the character before the caret; does
        /// nothing at position 0.
        /// </summary>
        private void DelChar()
        {
            if(this.Text.Length > 0)
            {
                int i = this.SelectionStart;
                if(this.SelectionLength > 0)
                {
                    this.Text = this.Text.Remove(i, this.SelectionLength);
                }
                else
                    if(i > 0)
                {
                    i--;
                    this.Text = this.Text.Remove(i, 1);
                }
                this.SelectionStart = i;
            }
        }//DelChar

        /// <summary>
        /// Delete key behaviour: deletes the selection, or else the character after the caret; does
        /// nothing at the end of the text.
        /// </summary>
        private void SupChar()
        {
            if (this.Text.Length > 0)
            {
                int i = this.SelectionStart;
                if (this.SelectionLength > 0)
                {
                    this.Text = this.Text.Remove(i, this.SelectionLength);
                }
                else
                    if (i < this.Text.Length)
                {
                    this.Text = this.Text.Remove(i, 1);
                }
                this.SelectionStart = i;
            }
        }//SupChar

        private void PasteString()
        {
            IDataObject ClipboardData = Clipboard.GetDataObject();
            // Only text clipboard data is inserted; other formats are ignored.
            if(ClipboardData.GetDataPresent(System.Windows.Forms.DataFormats.Text))
            {//Si el usuario quiere pegar un texto con el puntero del portapapeles, pego todo el texto
                InsertStr((string)ClipboardData.GetData(System.Windows.Forms.DataFormats.Text));
            }

        }//PasteString

        #endregion
        #region Types
        public enum TextNumType:int
        {
            Float = 0,
            Integer = 1,
            UnsignedInteger = 2
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ReadOnly stops the native control from editing, so every change goes through the
        /// handlers above, which set Text themselves.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ReadOnly = true;
           
            this.KeyDown += new KeyEventHandler(TextBoxNum_KeyDown);
            this.KeyPress += new KeyPressEventHandler(TextBoxNum_KeyPress);
        }
    }
}
