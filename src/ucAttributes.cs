using System;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Base of the attribute editors of server objects. The hosting panel calls InitAttr to fill
    /// the editor from an item, IsCorrect to validate it and UpdateItem to write it back.
    /// </summary>
    public class ucAttributes : ucItem
    {
        public event EventHandler Changed;

        public ucAttributes()
        {
        }

        public ucAttributes(VelnonorUC fi)
            : base(fi)
        {
        }

        public virtual void InitAttr(VelnonorItem item)
        {
        }

        public virtual void UpdateItem(VelnonorItem item)
        {
        }

        public virtual bool IsCorrect()
        {
            return true;
        }

        protected void OnChange()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Editors of network objects; Port is the port the editor starts with.
    /// </summary>
    public class ucAttrNetwork : ucAttributes
    {
        private string myPort = "";

        public ucAttrNetwork()
        {
        }

        public ucAttrNetwork(VelnonorUC fi, bool bHost)
            : base(fi)
        {
        }

        public ucAttrNetwork(VelnonorUC fi, bool bHost, bool bTime)
            : base(fi)
        {
        }

        public string Port
        {
            get { return myPort; }
            set { myPort = value; }
        }
    }

    /// <summary>
    /// Editors of serial objects: the COM port.
    /// </summary>
    public class ucAttrSerial : ucAttributes
    {
        protected ComboBox cmbComName = new ComboBox();

        public ucAttrSerial()
        {
            Controls.Add(cmbComName);
        }

        public ucAttrSerial(VelnonorUC fi, bool bOut)
            : base(fi)
        {
            Controls.Add(cmbComName);
        }
    }

    /// <summary>
    /// Generic port settings of plain serial sensors.
    /// </summary>
    public class ucAttrSerialSettings : ucAttrSerial
    {
        public ucAttrSerialSettings()
        {
        }

        public ucAttrSerialSettings(VelnonorUC fi, bool bOut)
            : base(fi, bOut)
        {
        }
    }
}
