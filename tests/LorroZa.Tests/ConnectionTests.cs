using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
                    // The profile's TCP settings written as elements of their own.
                    frmMain main = Ui.Start("<Local OldTCP=\"0\"><TCP><_IP>127.0.0.1</_IP><_Port>50017</_Port><_Pass>Velnonor</_Pass></TCP><UDP _Port=\"55055\"/></Local>");
                    Assert.True(Ui.Connected(main));
                    // The UDP label shows the profile's UDP port, and the TCP label shows the IP
                    // and port taken from the TCP child elements.
                    Assert.Equal("55055", Ui.Item(main.statusStrip1, "UDPLabel").Text);
                    Assert.Equal("127.0.0.1:50017", Ui.Item(main.statusStrip1, "TCPLabel").Text);
                    // The second OnDisconnect is made on a link that is already closed, and the
                    // title must still read Disconnected after it.
                    main.FMng.OnDisconnect();
                    main.FMng.OnDisconnect();
                    Assert.Equal("LorroZa - Disconnected", main.Text);
                    // After disconnecting, FMng must no longer be among FComm's entries.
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
                    // The checkbox is found by its text and ticked before any button is clicked,
                    // so the connection is made with the old protocol.
                    foreach (Control c in uc.Controls)
                        if (c is CheckBox && c.Text == "Old TCP protocol") ((CheckBox)c).Checked = true;
                    foreach (Control c in uc.Controls)
                        if (c is Button) ((Button)c).PerformClick();
                    Assert.True(Ui.Connected(main));
                    Assert.True(main.FMng.FComm.OldTCP);
                    // The choice must reach both the in-memory profile and the LorroZa.xml file
                    // written to the base directory.
                    Assert.Equal("1", main.FMng.Profiles["Local"].GetAttribute("OldTCP"));
                    Assert.Contains("OldTCP=\"1\"", System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LorroZa.xml")));
                    main.FMng.OnDisconnect();

                    // A new profile whose name starts with a digit and holds a space is saved under a name XML takes;
                    // old TCP takes a host name.
                    ff = new VelnonorForm("ucConnect", "Connect", main.FMng);
                    ff.Form.Show();
                    foreach (Control c in ff.UC.Controls)
                        if (c is ComboBox) c.Text = "2 boat";
                        else if (c is TextBox && c.Text == "127.0.0.1") c.Text = "localhost";
                    foreach (Control c in ff.UC.Controls)
                        if (c is Button) ((Button)c).PerformClick();
                    // The wait ends only once the title names the host as it was typed, localhost.
                    Assert.True(Ui.Pump(() => main.Text == "LorroZa - Connected to localhost"));
                    Assert.Contains("<_2_boat ", System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "LorroZa.xml")));
                    main.FMng.OnDisconnect();
                });
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    // The password "wrong" differs from Velnonor, the password used by the other
                    // profiles.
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
                // The ampersand marks the menu mnemonic, so the item now offers a reconnect.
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
        public void UdpRepliesEndingInAnEmptyFrameAreTaken()
        {
            using (UdpServer server = new UdpServer())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(server.Receive("H,"));
                    server.Send("H,Connected to: 127.0.0.1");
                    // Four C frames are sent with 0, 2, 1, 3 as their first field, out of order.
                    // The frames for 0 and 2 end in an empty field, and the connection must still
                    // complete.
                    server.Send("C,0,1,");
                    server.Send("C,2,1,");
                    server.Send("C,1,1,ACK");
                    server.Send("C,3,1,ACK 0 0 1 1");
                    Assert.True(Ui.Connected(main));
                });
        }

        [Fact]
        public void UdpOutOfRangeReplyResendsThePendingFrame()
        {
            using (UdpServer server = new UdpServer())
                Ui.Run(() =>
                {
                    Ui.Start();
                    Assert.True(server.Receive("H,"));
                    server.Send("H,Connected to: 127.0.0.1");
                    Assert.True(server.Receive("C,0,"));
                    server.Send("A,0");
                    Assert.True(server.Receive("C,1,"));
                    server.Send("A,1");
                    Assert.True(server.Receive("C,2,"));
                    // After A,0 and A,1 the client moves on, but the O,2 reply must bring C,2 back
                    // within 2500 ms.
                    server.Send("O,2");
                    Assert.True(server.Receive("C,2,", 2500));
                });
        }

        /// <summary>
        /// The server's end of the framed UDP link, played on the server's port, for frames the
        /// stand-in does not send.
        /// </summary>
        sealed class UdpServer : IDisposable
        {
            /// <summary>
            /// The socket binds loopback port 50017, the port the profiles point at, and the
            /// constructor throws if that port is taken.
            /// </summary>
            readonly UdpClient myUdp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 50017));
            IPEndPoint myClient;

            public void Send(string strPayload)
            {
                // For the payload "A,0", b is "$50017,A,0*HH\0". The XOR of "50017,A,0" is 0x42,
                // so "42" replaces "HH".
                byte[] b = Encoding.ASCII.GetBytes("$50017," + strPayload + "*HH\0");
                byte x = 0;
                // The checksum covers the bytes after '$' up to '*'. The last four bytes, '*', two
                // placeholders and NUL, are left out.
                for (int i = 1; i < b.Length - 4; i++) x ^= b[i];
                // The two hex digits go at b.Length - 3, over the two 'H' placeholders.
                Encoding.ASCII.GetBytes(x.ToString("X2")).CopyTo(b, b.Length - 3);
                myUdp.Send(b, b.Length, myClient);
            }

            /// <summary>
            /// Pumps the window until the client sends a frame whose payload starts with strStart.
            /// </summary>
            public bool Receive(string strStart, int ms = 15000)
            {
                bool bFound = false;
                Ui.Pump(() =>
                {
                    while (!bFound && myUdp.Available > 0)
                    {
                        // The ref argument records the sender, which is the endpoint later Sends
                        // reply to. A frame with no comma is matched whole, because IndexOf gives
                        // -1 and so the substring starts at 0.
                        string s = Encoding.ASCII.GetString(myUdp.Receive(ref myClient));
                        // Frames that do not match are read and thrown away, so Receive only finds
                        // a frame that arrives after the ones it skipped.
                        bFound = s.Substring(s.IndexOf(',') + 1).StartsWith(strStart);
                    }
                    return bFound;
                }, ms);
                return bFound;
            }

            public void Dispose()
            {
                myUdp.Close();
            }
        }
    }
}
