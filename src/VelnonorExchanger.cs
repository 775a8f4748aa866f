/*
 * Base for items that exchange data on a clock. Both constructors register the instance through
 * FMng.AddToComm and attach a 100 ms WinForms timer whose Tick calls the virtual OnTimer. The
 * timer is created disabled, so nothing runs until Enabled is set true, and ticks arrive on the UI
 * thread.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace LorroZa
{
    public class VelnonorExchanger : VelnonorLog
    {
        private System.Windows.Forms.Timer myTimer;

        public VelnonorExchanger(string strFrmType, string strName, VelnonorItem fiParent)
            : base(strFrmType, strName, fiParent)
        {
            FMng.AddToComm(this);
            myTimer = new Timer();
            myTimer.Interval = 100;
            myTimer.Tick += new EventHandler(OnTimer);
        }

        public VelnonorExchanger(XmlNode pNode, VelnonorItem fiParent)
            : base(pNode, fiParent)
        {
            FMng.AddToComm(this);
            myTimer = new Timer();
            myTimer.Interval = 100;
            myTimer.Tick += new EventHandler(OnTimer);
        }

        ~VelnonorExchanger()
        {
        }

        /// <summary>
        /// Does nothing here; subclasses override it to do their per-tick work.
        /// </summary>
        public virtual void OnTimer(object sender, EventArgs e)
        {
        }

        public virtual bool Enabled
        {
            get { return myTimer.Enabled; }
            set { myTimer.Enabled = value; }
        }

        public virtual int Interval
        {
            get { return myTimer.Interval; }
            set { myTimer.Interval = value; }
        }
    }
}
