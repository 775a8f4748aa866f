using System.Windows.Forms;
using LorroZa;
using Xunit;

namespace LorroZa.Tests
{
    /// <summary>
    /// Jobs of the main window: start, connect, disconnect, lose the server and reconnect.
    /// </summary>
    public class ConnectionTests
    {
        [Fact]
        public void StartsDisconnected()
        {
            Ui.Run(() =>
            {
                frmMain main = Ui.Start(bAuto: false);
                Ui.Wait(300);
                Assert.Equal("LorroZa - Disconnected", main.Text);
                Assert.True(Ui.Item(main.VelnonorMenu, "connectMenuItem").Enabled);
            });
        }

        [Fact]
        public void AutoConnectsOverUdpAndDisconnectsTwice()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    Assert.Equal("55055", Ui.Item(main.statusStrip1, "UDPLabel").Text);
                    Assert.Equal("127.0.0.1:50017", Ui.Item(main.statusStrip1, "TCPLabel").Text);
                    main.FMng.OnDisconnect();
                    main.FMng.OnDisconnect();
                    Assert.Equal("LorroZa - Disconnected", main.Text);
                    Assert.Equal(-1, main.FMng.FComm.IndexOf(main.FMng));
                });
        }

        [Fact]
        public void ConnectsOverOldTcpWithTheConnectDialog()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start(bAuto: false);
                    VelnonorForm ff = new VelnonorForm("ucConnect", "Connect", main.FMng);
                    ff.Form.Show();
                    Control uc = ff.UC;
                    foreach (Control c in uc.Controls)
                        if (c is CheckBox && c.Text == "Old TCP protocol") ((CheckBox)c).Checked = true;
                    foreach (Control c in uc.Controls)
                        if (c is Button) ((Button)c).PerformClick();
                    Assert.True(Ui.Connected(main));
                    Assert.True(main.FMng.FComm.OldTCP);
                    Assert.Equal("1", main.FMng.Profiles["Local"].GetAttribute("OldTCP"));
                    Assert.Contains("OldTCP=\"1\"", System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LorroZa.xml")));
                    main.FMng.OnDisconnect();
                });
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start("<Local OldTCP=\"0\"><TCP _IP=\"127.0.0.1\" _Port=\"50017\" _Pass=\"wrong\"/><UDP _Port=\"55055\"/></Local>");
                    Assert.True(Ui.Pump(() => Ui.Dialogs.Count > 0));
                    Assert.Contains("Password Incorrect!", Ui.Dialogs[0]);
                });
        }

        [Fact]
        public void LostServerShowsLostAndReconnects()
        {
            Ui.Run(() =>
            {
                frmMain main;
                using (new StandIn())
                {
                    main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                }
                Assert.True(Ui.Pump(() => main.Text == "LorroZa - Lost Connection to 127.0.0.1"));
                ToolStripItem connect = Ui.Item(main.VelnonorMenu, "connectMenuItem");
                Assert.Equal("&Reconnect", connect.Text);
                using (new StandIn())
                {
                    connect.PerformClick();
                    Assert.True(Ui.Connected(main));
                    main.FMng.OnDisconnect();
                }
            });
        }

        [Fact]
        public void ConnectsOverOldTcpByHostName()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start("<Local OldTCP=\"1\"><TCP _IP=\"localhost\" _Port=\"50017\" _Pass=\"Velnonor\"/><UDP _Port=\"55055\"/></Local>");
                    Assert.True(Ui.Pump(() => main.Text == "LorroZa - Connected to localhost"));
                });
        }
    }
}
