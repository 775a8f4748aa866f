/*
 * Lists library names and versions and passes the device ID to the owning about form, using two
 * requests sent at construction. When FMng is set, the constructor with arguments registers itself
 * as its VelnonorUC's control and sends an "ls" and an "ID" command. Replies come back through
 * DecodeResponse under those same ids and go to WriteVersions or WriteDeviceID. The parameterless
 * constructor only builds the controls.
 */
using System;
using System.Windows.Forms;

namespace LorroZa
{
    public partial class ucAbout : ucItem
    {

        private VelnonorUC myUC;
        frmAbout myFA;


        public ucAbout(VelnonorUC fi, frmAbout fa)
            : base(fi)
        {
            InitializeComponent();
            // Without FMng no command is sent and myFA stays null, so WriteDeviceID would ignore
            // any reply.
            if (FMng != null)
            {
                myFA = fa;
                myUC = fi;
                // Registers this control as the UC of the owning VelnonorUC.
                myUC.UC = this;
                FMng.FComm.SendCommand(UCName, "ls", "VELNONOR.1.ls");
                FMng.FComm.SendCommand(UCName, "ID", "VELNONOR.get.deviceID");
            }
        }

        public ucAbout()
        {
            InitializeComponent();
        }

        public override void DecodeResponse(string strId, string strResponse)
        {
            switch (strId)
            {
                case "ls":
                    WriteVersions(strResponse);
                    break;
                case "ID":
                    WriteDeviceID(strResponse);
                    break;
            }
        }

        void WriteVersions(string strResponse)
        {
            string[] vRes = strResponse.Split(new char[] { '\n' });
            for (int i=0;i<vRes.Length;i++)
            {
                // Only lines that start with a digit are read. Tab runs are collapsed so that
                // fields 1 and 2 are the name and version, for example "1\tcore\t\t2.0" gives core
                // and 2.0.
                if (vRes[i].Length > 0 && char.IsNumber(vRes[i][0]))
                {
                    while (vRes[i].Contains("\t\t"))
                    {
                        vRes[i] = vRes[i].Replace("\t\t","\t");
                    }
                    string[] tmp = vRes[i].Split(new char[] { '\t' });
                    if (tmp.Length > 2)
                    {
                        ListViewItem lvi = new ListViewItem();
                        lvi.Text = tmp[1];
                        lvi.SubItems.Add(tmp[2]);
                        lvLibs.Items.Add(lvi);
                    }
                }

            }

        }

        void WriteDeviceID(string strResponse)
        {
            if (myFA!=null)
            {
                string[] vResponse = strResponse.Split(new char[] { '\n' });
                if (vResponse.Length != 0)
                {
                    // Only the first line of the reply is passed on as the ID.
                    myFA.UpdateDeviceID(vResponse[0]);
                }
            }
        }
    }
}
