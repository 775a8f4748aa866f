using System;
using System.Drawing;
using System.IO.Ports;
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
            // The size the editors lay their controls out in, set before they add them so their
            // anchors keep to it.
            Size = new Size(320, 245);
        }

        public ucAttributes(VelnonorUC fi)
            : base(fi)
        {
            Size = new Size(320, 245);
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

        /// <summary>
        /// Under Mono picking an entry of a list raises no TextChanged, so a pick counts as a change.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is ComboBox) ((ComboBox)e.Control).SelectedIndexChanged += new EventHandler(field_Changed);
        }

        /// <summary>
        /// A label and its field in the left column.
        /// </summary>
        protected T AddField<T>(string strLabel, int x, int y, int width) where T : Control, new()
        {
            Label lb = new Label();
            lb.AutoSize = true;
            lb.Location = new Point(x - 3, y);
            lb.Text = strLabel;
            T field = new T();
            field.Location = new Point(x, y + 16);
            field.Size = new Size(width, 21);
            field.TextChanged += new EventHandler(field_Changed);
            Controls.Add(lb);
            Controls.Add(field);
            return field;
        }

        private void field_Changed(object sender, EventArgs e)
        {
            OnChange();
        }

        /// <summary>
        /// Selects the entry of a drop-down list that has the given text, or none.
        /// </summary>
        protected static void SelectText(ComboBox cmb, string strText)
        {
            cmb.SelectedIndex = cmb.Items.IndexOf(strText);
        }
    }

    /// <summary>
    /// Editors of network objects: the host address (bHost), the port and a time out (bTime).
    /// Port is the port the editor starts with when the object has none.
    /// </summary>
    public class ucAttrNetwork : ucAttributes
    {
        private bool mybHost;
        private bool mybTime;
        private TextBox txtHost;
        private TextBox txtPort;
        private TextBox txtTime;

        public ucAttrNetwork()
        {
            InitializeComponent(true, true);
        }

        public ucAttrNetwork(VelnonorUC fi, bool bHost)
            : this(fi, bHost, false)
        {
        }

        public ucAttrNetwork(VelnonorUC fi, bool bHost, bool bTime)
            : base(fi)
        {
            InitializeComponent(bHost, bTime);
        }

        public override void InitAttr(VelnonorItem item)
        {
            base.InitAttr(item);
            txtHost.Text = item.GetAttribute("_IP");
            if (item.GetAttribute("_Port") != "") txtPort.Text = item.GetAttribute("_Port");
            txtTime.Text = item.GetAttribute("_TimeOut");
        }

        public override void UpdateItem(VelnonorItem item)
        {
            base.UpdateItem(item);
            if (mybHost) item.SetAttribute("_IP", txtHost.Text.Trim());
            item.SetAttribute("_Port", txtPort.Text);
            if (mybTime) item.SetAttribute("_TimeOut", txtTime.Text);
        }

        public override bool IsCorrect()
        {
            bool bIsCorrect = base.IsCorrect();
            int port;
            uint time;
            if (mybHost) bIsCorrect &= txtHost.Text.Trim().Length > 0;
            bIsCorrect &= int.TryParse(txtPort.Text, out port) && port > 0 && port < 65536;
            if (mybTime) bIsCorrect &= uint.TryParse(txtTime.Text, out time);
            return bIsCorrect;
        }

        public string Port
        {
            get { return txtPort.Text; }
            set { txtPort.Text = value; }
        }

        private void txtPort_Click(object sender, EventArgs e)
        {
            txtPort.Text = FMng.GetKeypadValue("Port", txtPort.Text, TextBoxNum.TextNumType.UnsignedInteger);
        }

        private void txtTime_Click(object sender, EventArgs e)
        {
            txtTime.Text = FMng.GetKeypadValue("Time Out", txtTime.Text, TextBoxNum.TextNumType.UnsignedInteger);
        }

        private void InitializeComponent(bool bHost, bool bTime)
        {
            SuspendLayout();
            mybHost = bHost;
            mybTime = bTime;
            txtHost = AddField<TextBox>(bHost ? "Host" : "", 6, 0, 138);
            txtPort = AddField<TextBox>("Port", 6, 40, 66);
            txtTime = AddField<TextBox>(bTime ? "Time Out" : "", 78, 40, 66);
            txtHost.Visible = bHost;
            txtTime.Visible = bTime;
            txtPort.Click += new EventHandler(txtPort_Click);
            txtTime.Click += new EventHandler(txtTime_Click);
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Editors of serial objects: the COM port, chosen among this machine's serial ports or typed.
    /// </summary>
    public class ucAttrSerial : ucAttributes
    {
        protected ComboBox cmbComName;

        public ucAttrSerial()
        {
            InitializeComponent();
        }

        public ucAttrSerial(VelnonorUC fi, bool bOut)
            : base(fi)
        {
            InitializeComponent();
        }

        public override void InitAttr(VelnonorItem item)
        {
            base.InitAttr(item);
            cmbComName.Text = item.GetAttribute("_ComName");
        }

        public override void UpdateItem(VelnonorItem item)
        {
            base.UpdateItem(item);
            item.SetAttribute("_ComName", cmbComName.Text.Trim());
        }

        public override bool IsCorrect()
        {
            return base.IsCorrect() && cmbComName.Text.Trim().Length > 0;
        }

        private void InitializeComponent()
        {
            cmbComName = AddField<ComboBox>("Port", 6, 0, 138);
            string[] ports = SerialPort.GetPortNames();
            Array.Sort(ports);
            cmbComName.Items.AddRange(ports);
        }
    }

    /// <summary>
    /// Generic port settings of plain serial sensors: baud rate, byte size, parity and stop bits.
    /// </summary>
    public class ucAttrSerialSettings : ucAttrSerial
    {
        private ComboBox cmbBaudRate;
        private ComboBox cmbByteSize;
        private ComboBox cmbParity;
        private ComboBox cmbStopBits;

        public ucAttrSerialSettings()
        {
            InitializeComponent();
        }

        public ucAttrSerialSettings(VelnonorUC fi, bool bOut)
            : base(fi, bOut)
        {
            InitializeComponent();
        }

        public override void InitAttr(VelnonorItem item)
        {
            base.InitAttr(item);
            SelectText(cmbBaudRate, item.GetAttribute("_BaudRate"));
            SelectText(cmbByteSize, item.GetAttribute("_ByteSize"));
            SelectText(cmbParity, item.GetAttribute("_Parity"));
            SelectText(cmbStopBits, item.GetAttribute("_StopBits"));
        }

        public override void UpdateItem(VelnonorItem item)
        {
            base.UpdateItem(item);
            item.SetAttribute("_BaudRate", cmbBaudRate.Text);
            item.SetAttribute("_ByteSize", cmbByteSize.Text);
            item.SetAttribute("_Parity", cmbParity.Text);
            item.SetAttribute("_StopBits", cmbStopBits.Text);
        }

        public override bool IsCorrect()
        {
            return base.IsCorrect() && cmbBaudRate.SelectedIndex > -1 && cmbByteSize.SelectedIndex > -1 &&
                cmbParity.SelectedIndex > -1 && cmbStopBits.SelectedIndex > -1;
        }

        private ComboBox AddList(string strLabel, int x, int y, object[] items)
        {
            ComboBox cmb = AddField<ComboBox>(strLabel, x, y, 66);
            cmb.DropDownStyle = ComboBoxStyle.DropDownList;
            cmb.Items.AddRange(items);
            return cmb;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            cmbBaudRate = AddList("Baud Rate", 6, 40, new object[] { "2400", "4800", "9600", "19200", "38400", "57600", "115200", "230400" });
            cmbByteSize = AddList("Byte Size", 78, 40, new object[] { "5", "6", "7", "8" });
            cmbParity = AddList("Parity", 6, 80, new object[] { "NO", "ODD", "EVEN", "MARK", "SPACE" });
            cmbStopBits = AddList("Stop Bits", 78, 80, new object[] { "1", "1.5", "2" });
            ResumeLayout(false);
        }
    }
}
