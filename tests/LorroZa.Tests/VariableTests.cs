/*
 * xUnit tests of live variable values against a running StandIn. Each test starts the main form
 * and asserts that it connects. server.Type then pushes "name value" lines, and Ui.Pump waits
 * until the UI or the variable list reflects them. The tests cover the status bar labels, the disk
 * warning, the two-way tab selection variable, asking again for a variable the server dropped, the
 * older frame format and the time plots.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LorroZa;
using Xunit;
using ZedGraph;

namespace LorroZa.Tests
{
    /// <summary>
    /// Jobs of the live values: the variable list, the UDP data link and the status bar.
    /// </summary>
    public class VariableTests
    {
        /// <summary>
        /// Text of the status strip item with the given name.
        /// </summary>
        static string Label(frmMain main, string strName)
        {
            return Ui.Item(main.statusStrip1, strName).Text;
        }

        [Fact]
        public void StatusBarShowsAndFollowsTheServerValues()
        {
            using (StandIn server = new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    Assert.True(Ui.Pump(() => main.FMng.VelnonorVars.Count > 0));
                    // The variable list is checked to begin with SystemTime_Local.
                    Assert.Equal("SystemTime_Local", main.FMng.VelnonorVars[0].ItemName);
                    // Waits until the CPU label has left "--%" and the time label shows the
                    // current hour and minute.
                    Assert.True(Ui.Pump(() => Label(main, "CPULabel") != "--%" && Label(main, "TimeLabel").StartsWith(DateTime.Now.ToString("HH:mm"))));
                    server.Type("SystemDisk 42.5");
                    // The disk label shows the pushed value with a percent sign, and the variable
                    // holds the same number.
                    Assert.True(Ui.Pump(() => Label(main, "DiskLabel") == "42.5%"));
                    Assert.Equal(42.5, main.FMng.GetVariable("SystemDisk", false).ToDouble());
                });
        }

        [Fact]
        public void FullDiskFlashesAndReminds()
        {
            using (StandIn server = new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    ToolStripItem disk = Ui.Item(main.statusStrip1, "DiskLabel");
                    // The colour is captured before 95 is pushed, so any change of the label's
                    // fore colour afterwards counts as the flash.
                    System.Drawing.Color fore = disk.ForeColor;
                    server.Type("SystemDisk 95");
                    Assert.True(Ui.Pump(() => Ui.Dialogs.Any(d => d.StartsWith("LOW DISK SPACE!"))));
                    Assert.True(Ui.Pump(() => disk.ForeColor != fore));
                });
        }

        [Fact]
        public void TabVariableFollowsClicksAndTheServer()
        {
            using (StandIn server = new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    Assert.True(Ui.Pump(() => Ui.Item(main.VelnonorMenu, "Networks") != null));
                    // Opening two windows gives the tab strip two tabs, so index 1 exists.
                    // SystemTab appears once they are open.
                    Ui.Item(main.VelnonorMenu, "Logs").PerformClick();
                    Ui.Item(main.VelnonorMenu, "Networks").PerformClick();
                    Assert.True(Ui.Pump(() => main.FMng.VelnonorVars["SystemTab"] != null));
                    VelnonorVar tab = main.FMng.GetVariable("SystemTab", false);
                    main.tabWindows.SelectedIndex = 1;
                    // Selecting tab 1 and raising the click handler sends 1 to the variable.
                    // Pushing 0 from the server then selects tab 0 again.
                    Ui.Raise(main, "tabWindows_Click");
                    Assert.True(Ui.Pump(() => tab.ToInt() == 1));
                    server.Type("SystemTab 0");
                    Assert.True(Ui.Pump(() => main.tabWindows.SelectedIndex == 0));
                });
        }

        [Fact]
        public void StaleVariableIsAskedForAgainAndKeepsArriving()
        {
            using (StandIn server = new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    // AWS is asked for after the status bar's variables, so it is the last of the list.
                    Assert.True(Ui.Pump(() => Label(main, "TimeLabel") != "00:00:00" && Label(main, "TimeLabel") != "--:--:--"));
                    VelnonorVar aws = main.FMng.GetVariable("AWS", false);
                    VelnonorVar disk = main.FMng.GetVariable("SystemDisk", false);
                    Assert.True(Ui.Pump(() => aws.ToDouble() == 12.3));
                    // The server forgets the variable (the last of its list): the value stops.
                    main.FMng.FComm.SendCommand("VELNONOR", "UDP", "VELNONOR.0.VARS_" + main.FMng.FComm.LocalName + ".del.list AWS");
                    server.Type("AWS 7.5");
                    server.Type("SystemDisk 33");
                    // SystemDisk updates to 33 while AWS stays at 12.3, so only AWS was dropped.
                    Assert.True(Ui.Pump(() => disk.ToDouble() == 33));
                    Assert.Equal(12.3, aws.ToDouble());
                    // With a longer wait, AWS reaches 7.5, so the client asked for it again, and
                    // SystemDisk is left at 33.
                    Assert.True(Ui.Pump(() => aws.ToDouble() == 7.5, 20000));
                    Assert.Equal(33, disk.ToDouble());
                    // The default StandIn frames leave UdpConn.IsNew true; started with
                    // "--old-frames" it is false, and AWS still arrives at 12.3.
                    Assert.True(main.FMng.UdpConn.IsNew);
                });
        }

        [Fact]
        public void OldFramesCarryIdsAndValues()
        {
            using (StandIn server = new StandIn("--old-frames"))
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    Assert.True(Ui.Pump(() => main.FMng.VelnonorVars["AWS"] != null));
                    VelnonorVar aws = main.FMng.GetVariable("AWS", false);
                    Assert.True(Ui.Pump(() => aws.ToDouble() == 12.3));
                    Assert.False(main.FMng.UdpConn.IsNew);
                });
        }

        [Fact]
        public void TimePlotsGainAPointPerTickAtServerTime()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Ui.Start();
                    Assert.True(Ui.Connected(main));
                    VelnonorPPList list = main.FMng.GetMainList("AWS", false);
                    // Asking twice for the AWS list returns the same instance.
                    Assert.Same(list, main.FMng.GetMainList("AWS", false));
                    // XDate counts days, so 1 is 24 hours and 1/1440 is one minute.
                    double now = new XDate(DateTime.Now);
                    // Points taken before the first values arrived are older than 24 h and go, one a tick.
                    Assert.True(Ui.Pump(() => list.Count > 5 && list[0].X > now - 1 && list[list.Count - 1].Y == 12.3));
                    // The newest point is stamped within a minute of now.
                    Assert.InRange(list[list.Count - 1].X, now - 1.0 / 1440, now + 1.0 / 1440);
                    int n = list.Count;
                    Ui.Wait(1000);
                    // One second of waiting must add between 5 and 12 points, which allows for
                    // timing jitter in the tick rate.
                    Assert.InRange(list.Count - n, 5, 12);
                });
        }
    }
}
