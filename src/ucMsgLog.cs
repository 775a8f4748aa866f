using System;
using System.Collections.Generic;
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
        const int MAX_LINES = 1000;

        private ListBox lbLog;
        private CheckBox chkSave;
        private List<string> myLines = new List<string>();
        private int myNew;

        public ucMsgLog(VelnonorUC fi)
            : base(fi)
        {
            lbLog = new ListBox();
            lbLog.Dock = DockStyle.Fill;
            lbLog.HorizontalScrollbar = true;
            chkSave = new CheckBox();
            chkSave.Text = "Save to " + UCName + ".log";
            chkSave.Dock = DockStyle.Bottom;
            Controls.Add(lbLog);
            Controls.Add(chkSave);
            Size = new System.Drawing.Size(500, 300);
        }

        /// <summary>
        /// May be called from any thread; the list is updated on the UI thread. Only the last
        /// MAX_LINES lines are kept.
        /// </summary>
        public void Append(string strMsg)
        {
            lock (myLines)
            {
                string[] lines = strMsg.TrimEnd('\r', '\n').Split('\n');
                myLines.AddRange(lines);
                myNew += lines.Length;
                if (myLines.Count > MAX_LINES) myLines.RemoveRange(0, myLines.Count - MAX_LINES);
                if (Saving)
                {
                    try { File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, UCName + ".log"), strMsg); }
                    catch { }
                }
            }
            if (Showing && IsHandleCreated) BeginInvoke(new MethodInvoker(ShowLines));
        }

        private void ShowLines()
        {
            lbLog.BeginUpdate();
            lock (myLines)
            {
                for (int i = myLines.Count - Math.Min(myNew, myLines.Count); i < myLines.Count; i++)
                    lbLog.Items.Add(myLines[i]);
                myNew = 0;
            }
            while (lbLog.Items.Count > MAX_LINES) lbLog.Items.RemoveAt(0);
            lbLog.EndUpdate();
            lbLog.TopIndex = Math.Max(0, lbLog.Items.Count - 1);
        }

        public override void OnLoad()
        {
            base.OnLoad();
            lbLog.Items.Clear();
            lock (myLines) myNew = myLines.Count;
            ShowLines();
        }

        public bool Saving
        {
            get { return chkSave.Checked; }
        }
    }
}
