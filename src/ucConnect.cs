/*
 * Shows the profiles kept under FMng.Profiles and fills the fields from the one chosen. On Connect
 * it writes the fields back into that profile, creating the profile and its TCP and UDP children
 * when they are missing. It then saves the profiles and the configuration and starts the
 * connection. The constructor and the combo's SelectedIndexChanged both fill the fields through
 * ShowProfile, and btConnect_Click is the only method that writes to the profiles. The UDP port
 * sent on is one above the one typed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorroZa
{
    /// <summary>
    /// Velnonor > Connect: picks or edits a profile of FMng.Profiles and connects with it, the
    /// way the main window's auto-connect does. The profile becomes LastProfile.
    /// </summary>
    public class ucConnect : ucItem
    {
        private ComboBox cmbProfile;
        private TextBox txtIP, txtPort, txtPass, txtUDP;
        private CheckBox chkOldTCP, chkAuto;

        public ucConnect(VelnonorUC fi)
            : base(fi)
        {
            cmbProfile = new ComboBox();
            txtIP = new TextBox();
            txtPort = new TextBox();
            txtPass = new TextBox();
            txtPass.UseSystemPasswordChar = true;
            txtUDP = new TextBox();
            chkOldTCP = new CheckBox();
            chkOldTCP.Text = "Old TCP protocol";
            chkAuto = new CheckBox();
            chkAuto.Text = "Connect at start";
            Button btConnect = new Button();
            btConnect.Text = "Connect";
            btConnect.Click += new EventHandler(btConnect_Click);

            // Each row is 30 pixels below the last, so rows 0 to 4 end at 150 and the check boxes
            // start below them at 160. Labels sit 2 pixels lower than their fields.
            AddRow("Profile", cmbProfile, 0);
            AddRow("IP", txtIP, 1);
            AddRow("Port", txtPort, 2);
            AddRow("Password", txtPass, 3);
            AddRow("UDP Port", txtUDP, 4);
            chkOldTCP.SetBounds(100, 160, 150, 22);
            chkAuto.SetBounds(100, 184, 150, 22);
            btConnect.SetBounds(100, 212, 90, 26);
            Controls.AddRange(new Control[] { chkOldTCP, chkAuto, btConnect });
            Size = new Size(280, 250);

            VelnonorItem fiProfiles = FMng.Profiles;
            for (int i = 0; i < fiProfiles.Count; i++)
                cmbProfile.Items.Add(fiProfiles[i].ItemName);
            // The handler is attached before Text is set, so a stored LastProfile that matches an
            // item can already fill the fields. The explicit ShowProfile call after it fills them
            // even when no event fires.
            cmbProfile.SelectedIndexChanged += new EventHandler(cmbProfile_SelectedIndexChanged);
            cmbProfile.Text = fiProfiles.GetAttribute("LastProfile");
            chkAuto.Checked = fiProfiles.GetAttribute("AutoConnect") == "1";
            ShowProfile(fiProfiles[cmbProfile.Text]);
        }

        private void AddRow(string strLabel, Control ctrl, int iRow)
        {
            Label lb = new Label();
            lb.Text = strLabel;
            lb.SetBounds(8, 10 + iRow * 30, 90, 22);
            ctrl.SetBounds(100, 8 + iRow * 30, 160, 22);
            Controls.Add(lb);
            Controls.Add(ctrl);
        }

        private void cmbProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowProfile(FMng.Profiles[cmbProfile.Text]);
        }

        private void ShowProfile(VelnonorItem fi)
        {
            // Defaults are written first, so a missing profile, or one without a TCP or UDP child,
            // shows them instead of the previous profile's values.
            txtIP.Text = "127.0.0.1";
            txtPort.Text = "50017";
            txtPass.Text = "Velnonor";
            txtUDP.Text = "55055";
            chkOldTCP.Checked = false;
            if (fi == null) return;
            // Any value but "0" checks the box, so only an explicit "0" clears it.
            chkOldTCP.Checked = fi.GetAttribute("OldTCP") != "0";
            if (fi["TCP"] != null)
            {
                txtIP.Text = fi["TCP"].GetAttribute("_IP");
                txtPort.Text = fi["TCP"].GetAttribute("_Port");
                txtPass.Text = fi["TCP"].GetAttribute("_Pass");
            }
            if (fi["UDP"] != null) txtUDP.Text = fi["UDP"].GetAttribute("_Port");
        }

        /// <summary>
        /// A child of the profile, made when the profile does not have it yet.
        /// </summary>
        private VelnonorItem ProfileChild(VelnonorItem fi, string strName)
        {
            // The child is looked up again after adding, so the same lookup serves both the new
            // and the existing case.
            if (fi[strName] == null) fi.AddChild(new VelnonorItem("", strName, fi));
            return fi[strName];
        }

        private void btConnect_Click(object sender, EventArgs e)
        {
            ushort uUDP;
            // The port must parse as a ushort and be below its maximum because one is added before
            // sending: 55055 goes out as 55056, while 65535 would give 65536, past the ushort
            // range.
            if (cmbProfile.Text.Trim() == "" || !ushort.TryParse(txtUDP.Text, out uUDP) || uUDP == ushort.MaxValue)
            {
                MessageBox.Show("Give a profile name and a UDP port");
                return;
            }
            VelnonorItem fiProfiles = FMng.Profiles;
            VelnonorItem fi = fiProfiles[cmbProfile.Text];
            // A typed name that is not yet a profile becomes a new profile under Profiles.
            if (fi == null)
            {
                fi = new VelnonorItem("", cmbProfile.Text, fiProfiles);
                fiProfiles.AddChild(fi);
            }
            fi.SetAttribute("OldTCP", chkOldTCP.Checked ? "1" : "0");
            VelnonorItem fiTCP = ProfileChild(fi, "TCP");
            fiTCP.SetAttribute("_IP", txtIP.Text);
            fiTCP.SetAttribute("_Port", txtPort.Text);
            fiTCP.SetAttribute("_Pass", txtPass.Text);
            ProfileChild(fi, "UDP").SetAttribute("_Port", txtUDP.Text);
            fiProfiles.SetAttribute("LastProfile", fi.ItemName);
            fiProfiles.SetAttribute("AutoConnect", chkAuto.Checked ? "1" : "0");
            fiProfiles.SaveXml(true);
            FMng.SaveConfig();

            // The dialog is told to close before UserConnect is called, so the connection starts
            // after the close request.
            FMng.Config = fi;
            FMng.FComm.OldTCP = chkOldTCP.Checked;
            CloseControl(DialogResult.OK);
            FMng.FComm.UserConnect(txtIP.Text, txtPort.Text, (uUDP + 1).ToString(), txtPass.Text);
        }
    }
}
