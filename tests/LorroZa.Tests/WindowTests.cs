/*
 * xUnit tests of the main form's windows against a running StandIn: the menu entries and tabbed
 * windows, the dynamic menus, the history windows opened from status bar labels, the status,
 * diagnosis and help dialogs, the status info editor and the About box. Most tests start the main
 * form, wait for the connection, act through menu clicks or raised handlers, check the open MDI
 * children, Ui.Dialogs or FMng state, and end with OnDisconnect.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using LorroZa;
using Xunit;

namespace LorroZa.Tests
{
    /// <summary>
    /// Jobs of the menus, the tab strip and the status bar's windows.
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// The first MDI child with this title, or null when none is open.
        /// </summary>
        static Form Child(frmMain main, string strTitle)
        {
            return main.MdiChildren.FirstOrDefault(f => f.Text == strTitle);
        }

        [Fact]
        public void MenuEntryOpensTabbedWindowThatComesBackAfterReconnect()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    Assert.True(Ui.Pump(() => Ui.Item(main.VelnonorMenu, "Networks") != null), "menu");
                    Ui.Item(main.VelnonorMenu, "Logs").PerformClick();
                    Ui.Item(main.VelnonorMenu, "Networks").PerformClick();
                    Assert.NotNull(Child(main, "Logs"));
                    // Tabs follow the order in which the windows were opened, and Logs is kept in
                    // TabWindows with baseType "1".
                    Assert.Equal(new[] { "Logs", "Networks" }, main.tabWindows.TabPages.Cast<TabPage>().Select(t => t.Name));
                    Assert.Equal("1", main.FMng.TabWindows["Logs"].GetAttribute("baseType"));

                    Form logs = Child(main, "Logs");
                    main.tabWindows.SelectedIndex = 1;
                    // In the MDI client's Controls, index 0 is the front of the z-order. Selecting
                    // the second tab puts Logs behind at index 1, and selecting the first brings
                    // it back to index 0.
                    Assert.True(Ui.Pump(() => logs.Parent.Controls.GetChildIndex(logs) == 1), "behind");
                    main.tabWindows.SelectedIndex = 0;
                    Assert.True(Ui.Pump(() => logs.Parent.Controls.GetChildIndex(logs) == 0), "front");

                    // Disconnecting closes every MDI child. Reconnecting to the same host, ports
                    // and name must reopen both windows.
                    main.FMng.OnDisconnect();
                    Assert.Empty(main.MdiChildren);
                    main.FMng.FComm.UserConnect("127.0.0.1", "50017", "55056", "Velnonor");
                    Assert.True(Ui.Connected(main));
                    Assert.True(Ui.Pump(() => Child(main, "Logs") != null && Child(main, "Networks") != null));
                    // After the reconnect, the Setup menu holds exactly one Logs entry. The count
                    // is 0 if Setup is missing or is not a ToolStripMenuItem.
                    Assert.Equal(1, Ui.Item(main.VelnonorMenu, "Setup") is ToolStripMenuItem setup ? setup.DropDownItems.Cast<ToolStripItem>().Count(i => i.Name == "Logs") : 0);

                    // A closed window, collected later, leaves the tab of the one opened again under its name.
                    Child(main, "Logs").Close();
                    Ui.Item(main.VelnonorMenu, "Logs").PerformClick();
                    // Forces the closed form's finalizers to run now instead of at an unknown
                    // later time. The TabWindows check after the wait can then see what they
                    // changed.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    Ui.Wait(200);
                    Assert.NotNull(main.FMng.TabWindows["Logs"]);
                    main.FMng.OnDisconnect();
                });
        }

        [Fact]
        public void DynamicMenusTakeEveryEntry()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    // A local dynamic menu with no window of its type, before the server ones.
                    XmlNode setup = main.FMng.Profiles.XmlNode.OwnerDocument.SelectSingleNode("/Root/Menu/Setup");
                    // The entry is put before the existing Setup entries in the profile XML before
                    // the connection, so the menu is built with it.
                    setup.InnerXml = "<DashMenu Type=\"DynamicMenu\" VelnonorType=\"ucCustomForm\" DynLocals=\"1\"/>" + setup.InnerXml;
                    Assert.True(Ui.Connected(main));
                    Assert.True(Ui.Pump(() => Ui.Item(main.VelnonorMenu, "Networks") != null && Ui.Item(main.VelnonorMenu, "Logs") != null), "menu");
                    // A reply that ends with a newline.
                    main.FMng.DecodeResponse("Menu.NetMenu", "0\tTcpStream1\tSpNetworkMng\n7\tNet2\tSpNetworkMng\n");
                    Assert.NotNull(Ui.Item(main.VelnonorMenu, "Net2"));
                    main.FMng.OnDisconnect();
                });
        }

        [Fact]
        public void HistoryLabelsOpenTheirLogs()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    // The status message must show up as "Test: hello" in the Message History.
                    main.FMng.StatusMsg("Test", "hello");
                    Ui.Raise(main, "TCPLabel_Click");
                    Ui.Raise(main, "MsgLabel_Click");
                    Ui.Raise(main, "UDPLabel_Click");
                    // Each history window keeps its ListBox as the first control of its first
                    // control.
                    ListBox tcp = (ListBox)Child(main, "TCP History").Controls[0].Controls[0];
                    ListBox msg = (ListBox)Child(main, "Message History").Controls[0].Controls[0];
                    ListBox udp = (ListBox)Child(main, "UDP History").Controls[0].Controls[0];
                    // The UDP history must log a received line, marked " << ". TCP history logs
                    // the LogMenu request as ">>" and its reply as "<<".
                    Assert.True(Ui.Pump(() => udp.Items.Cast<string>().Any(l => l.Contains(" << "))));
                    Assert.Contains(tcp.Items.Cast<string>(), l => l.Contains(">> #VELNONOR,Menu.LogMenu# VELNONOR.0.ls.type SpLogMng"));
                    Assert.Contains(tcp.Items.Cast<string>(), l => l.Contains("<< #VELNONOR,Menu.LogMenu# 0\tLogs\tSpLogMng"));
                    Assert.Contains("Test: hello", msg.Items.Cast<string>());

                    Child(main, "TCP History").Close();
                    // Clicking the label after the window was closed opens a new one.
                    Ui.Raise(main, "TCPLabel_Click");
                    Assert.NotNull(Child(main, "TCP History"));
                    main.FMng.OnDisconnect();
                });
        }

        [Fact]
        public void StatusDiagnosisAndHelpOpenTheirDialogs()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    // Extra profile XML adds one Diagnosis entry for the diagnosis dialog.
                    frmMain main = Ui.Start(strMore: "<Diagnosis><Pump Type=\"Sensor\" State=\"ok\"/></Diagnosis>");
                    Assert.True(Ui.Connected(main));
                    Ui.Raise(main, "StatusInfo_Click");
                    Ui.Raise(main, "DiagLabel_Click");
                    Ui.Raise(main, "mathDesignerToolStripMenuItem_Click");
                    // The three handlers record their dialogs in Ui.Dialogs in call order, each
                    // text starting with its caption and "|".
                    Assert.Equal(3, Ui.Dialogs.Count);
                    Assert.StartsWith("Status Info|", Ui.Dialogs[0]);
                    Assert.StartsWith("Disagnosis|", Ui.Dialogs[1]);
                    Assert.Contains("Help file not found", Ui.Dialogs[2]);
                    main.FMng.OnDisconnect();
                });
        }

        [Fact]
        public void StatusInfoEditorRenamesTheShownVariables()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    VelnonorUC uc = new VelnonorUC("ucStatusInfo", "StatusInfo", main.FMng);
                    ((ucStatusInfo)uc.UC).InitItem(main.FMng.StatusInfo);
                    uc.UC.Controls.OfType<TextBox>().First().Text = "AWS";
                    uc.UC.Controls.OfType<Button>().First().PerformClick();
                    Assert.Equal("AWS", main.FMng.StatusInfo.GetAttribute("_CPUVar"));
                    Assert.True(Ui.Pump(() => Ui.Item(main.statusStrip1, "CPULabel").Text == "12.3%"));
                    main.FMng.OnDisconnect();
                });
        }

        [Fact]
        public void AboutListsTheServerLibrariesAndDeviceId()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    frmAbout about = new frmAbout(main.FMng);
                    about.Show();
                    ListView libs = about.Controls.OfType<ucAbout>().First().Controls.OfType<ListView>().First();
                    Label id = about.Controls.OfType<Label>().First(l => l.Text.StartsWith("Device ID"));
                    // Waits until the device id text is longer than its "Device ID: " prefix and
                    // the library list has items. One of those items must be VelnonorStandIn.
                    Assert.True(Ui.Pump(() => id.Text.Length > "Device ID: ".Length && libs.Items.Count > 0));
                    Assert.Contains(libs.Items.Cast<ListViewItem>(), i => i.Text == "VelnonorStandIn");
                    about.Close();
                    // After the About form closes, FComm no longer has an "About" entry.
                    Assert.Null(main.FMng.FComm["About"]);
                    main.FMng.OnDisconnect();
                });
        }
    }
}
