using System;
using System.IO;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// History of messages or of the TCP/UDP traffic. It lives for the whole run and is hosted
    /// by a window only while that window is open; with Save checked it also writes every line
    /// to a file beside the program.
    /// </summary>
    public class ucMsgLog : ucItem
    {
        const int MAX_TEXT = 100000;

        private TextBox txtLog;
        private CheckBox chkSave;
        private string myText = "";
        private object myLock = new object();

        public ucMsgLog(VelnonorUC fi)
            : base(fi)
        {
            txtLog = new TextBox();
            txtLog.Multiline = true;
            txtLog.ReadOnly = true;
            txtLog.ScrollBars = ScrollBars.Both;
            txtLog.WordWrap = false;
            txtLog.Dock = DockStyle.Fill;
            chkSave = new CheckBox();
            chkSave.Text = "Save to " + UCName + ".log";
            chkSave.Dock = DockStyle.Bottom;
            Controls.Add(txtLog);
            Controls.Add(chkSave);
            Size = new System.Drawing.Size(500, 300);
        }

        /// <summary>
        /// May be called from any thread; the text box is updated on the UI thread.
        /// </summary>
        public void Append(string strMsg)
        {
            lock (myLock)
            {
                myText += strMsg;
                if (myText.Length > MAX_TEXT) myText = myText.Substring(myText.Length - MAX_TEXT);
                if (Saving)
                {
                    try { File.AppendAllText(Path.Combine(Application.StartupPath, UCName + ".log"), strMsg); }
                    catch { }
                }
            }
            if (Showing && IsHandleCreated) BeginInvoke(new MethodInvoker(ShowText));
        }

        private void ShowText()
        {
            lock (myLock) txtLog.Text = myText;
            txtLog.SelectionStart = txtLog.TextLength;
            txtLog.ScrollToCaret();
        }

        public override void OnLoad()
        {
            base.OnLoad();
            ShowText();
        }

        public bool Saving
        {
            get { return chkSave.Checked; }
        }
    }
}
