/*
 * Tests the Expedition exchange through the same library the program loads: SetExpVar writes a
 * slot, GetExpVar reads one, always for boat 0. Start writes ExpedTest.xml, then starts the
 * program pointed at that file and at a library name, and waits for server variables. Link answers
 * the slot chooser by queuing its driver with BeginInvoke before clicking the menu item, because
 * the click blocks in the dialog. Slots are set before or after Start depending on which value the
 * test needs first.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LorroZa;
using Xunit;

namespace LorroZa.Tests
{
    /// <summary>
    /// Jobs of the Expedition exchange, against the server stand-in and the Expedition stand-in
    /// library (the same one the program loads, so these calls see its table).
    /// </summary>
    public class ExpeditionTests
    {
        /// <summary>
        /// The same library name as Start's default, so the program and these calls share one
        /// table.
        /// </summary>
        [DllImport("ExpDLL.so")]
        static extern void SetExpVar(short id, double value, short boat);
        [DllImport("ExpDLL.so")]
        static extern void GetExpVar(short id, ref double value, short boat, ref short idOut);

        /// <summary>
        /// id serves as both the input and the ref output; only the value is returned.
        /// </summary>
        static double Exped(short id)
        {
            double d = 0;
            GetExpVar(id, ref d, 0, ref id);
            return d;
        }

        /// <summary>
        /// strDll lets a test name a library that does not exist.
        /// </summary>
        static frmMain Start(string strSettings, string strDll = "ExpDLL.so")
        {
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExpedTest.xml"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Root>" + strSettings + "</Root>");
            frmMain main = Ui.Start(strMore: "<Expedition _File=\"ExpedTest.xml\" _Dll=\"" + strDll + "\"/>");
            Assert.True(Ui.Connected(main));
            // Link looks variables up in VelnonorVars, so the list must be filled first.
            Assert.True(Ui.Pump(() => main.FMng.VelnonorVars.Count > 0));
            return main;
        }

        /// <summary>
        /// Opens Expedition > strItem and, in the dialog, links each slot to its variable and
        /// presses OK. The driver is queued first, so it runs before the harness closes dialogs.
        /// </summary>
        static void Link(frmMain main, string strItem, params object[] links)
        {
            Action drive = null;
            // The driver queues itself again until the chooser is visible; the modal loop keeps
            // processing the queued calls.
            drive = () =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && f.Controls.OfType<ucChooseExped>().Any());
                if (form == null) { main.BeginInvoke(drive); return; }
                Control uc = form.Controls.OfType<ucChooseExped>().First();
                ListView[] lists = uc.Controls.OfType<ListView>().ToArray();
                // links holds pairs of (slot index, variable name); the variable's row follows its
                // position in VelnonorVars.
                for (int i = 0; i < links.Length; i += 2)
                {
                    lists[0].Items[(int)links[i]].Selected = true;
                    lists[1].Items[main.FMng.VelnonorVars.IndexOf((string)links[i + 1])].Selected = true;
                    uc.Controls.OfType<Button>().First(b => b.Text == "Link").PerformClick();
                }
                uc.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            };
            // Queued before the click, because PerformClick does not return until the dialog
            // closes.
            main.BeginInvoke(drive);
            Ui.Item(main.VelnonorMenu, strItem).PerformClick();
        }

        [Fact]
        public void ExpedWriteSendsLinkedValuesEveryTickMobPositionAndNoGps()
        {
            using (StandIn server = new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Start("<ExpedWrite _DisableGps=\"1\" _MOBVar=\"MOB\"/>");
                    // The slots take Expedition's names, a short one after a longer one included.
                    Assert.Equal(new[] { "Var004", "TWS" }, new[] { main.FMng.Expedition.List[4].ItemName, main.FMng.Expedition.List[5].ItemName });
                    // -1 and 0 are preset so that any change the program makes to slots 48 and 205
                    // shows.
                    SetExpVar(48, -1, 0);
                    SetExpVar(205, 0, 0);
                    Link(main, "ExpedWriteMenuItem", 5, "TWS", 48, "Lat");
                    // OK rewrote the settings file with the linked name.
                    Assert.Contains("<!--TWS-->", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExpedTest.xml")));
                    // The linked slot takes the server's current TWS.
                    Assert.True(Ui.Pump(() => Exped(5) == 10.8));
                    server.Type("TWS 12.5");
                    Assert.True(Ui.Pump(() => Exped(5) == 12.5));
                    Assert.Equal(0, Exped(205));
                    server.Type("MOB 1");
                    // Raising MOB writes the MOB position into slots 205 and 206.
                    Assert.True(Ui.Pump(() => Exped(205) == 43.2951 && Exped(206) == 5.363));
                    // Slot 48 is a GPS slot: with _DisableGps it is left alone.
                    Assert.Equal(-1, Exped(48));
                });
        }

        [Fact]
        public void ExpedReadSendsChosenValuesToTheServerAndTheStartTimer()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    // The timer slot is cleared so that the timer starts at 0.
                    SetExpVar(204, 0, 0);
                    SetExpVar(5, 33.25, 0);
                    frmMain main = Start("<ExpedRead/>");
                    Link(main, "ExpedReadMenuItem", 5, "AWA");
                    VelnonorVar awa = main.FMng.GetVariable("AWA", false);
                    Assert.True(Ui.Pump(() => awa.ToDouble() == 33.25));
                    SetExpVar(5, 34.5, 0);
                    Assert.True(Ui.Pump(() => awa.ToDouble() == 34.5));
                    VelnonorVar timer = main.FMng.GetVariable("ExpedStartTimer", false);
                    VelnonorVar state = main.FMng.GetVariable("ExpedStartTimer_State", false);
                    Assert.Equal(0, timer.ToDouble());
                    SetExpVar(204, 0.5, 0);
                    // The slot's 0.5 becomes 43200 s (0.5 × 86400), and the state becomes 1.
                    Assert.True(Ui.Pump(() => timer.ToDouble() == 43200 && state.ToInt() == 1));
                });
        }

        [Fact]
        public void StartValuesFollowExpeditionUntilItsTimerRunsAndTheTimerStops()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    SetExpVar(204, 0, 0);
                    // Slot 6 is the source of ExpedTWDStart.
                    SetExpVar(6, 200, 0);
                    SetExpVar(1, 7, 0);
                    // One variable in two slots keeps every later value in its own place.
                    frmMain main = Start("<ExpedRead><!--AWA--><!--AWA--></ExpedRead>");
                    VelnonorVar twd = main.FMng.GetVariable("ExpedTWDStart", false);
                    VelnonorVar timer = main.FMng.GetVariable("ExpedStartTimer", false);
                    Assert.True(Ui.Pump(() => twd.ToDouble() == 200));
                    SetExpVar(6, 210, 0);
                    Assert.True(Ui.Pump(() => twd.ToDouble() == 210));
                    // The timer starts: Expedition keeps its start values and its flags say so.
                    SetExpVar(204, 0.25, 0);
                    // 0.25 × 86400 = 21600 s.
                    Assert.True(Ui.Pump(() => timer.ToDouble() == 21600));
                    SetExpVar(6, 220, 0);
                    Ui.Wait(1000);
                    // While the timer runs, the start value stays at 210 even though the slot says
                    // 220.
                    Assert.Equal(210, twd.ToDouble());
                    SetExpVar(204, 0, 0);
                    // Once the timer is back at 0 the start value follows the slot again.
                    Assert.True(Ui.Pump(() => timer.ToDouble() == 0 && twd.ToDouble() == 220));
                });
        }

        [Fact]
        public void WithoutTheLibraryTheStatusLineSaysSoAndTheProgramGoesOn()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Start("<ExpedWrite><!--TWS--><!--Lat--></ExpedWrite>", "NoSuchExpDLL.so");
                    // A missing library shows this message on the status line.
                    Assert.Equal("Expedition: Error loading ExpDLL!!", Ui.Item(main.statusStrip1, "MsgLabel").Text);
                    // Exped Write lists no slot, and OK rewrites the file with the links it did not list.
                    Link(main, "ExpedWriteMenuItem");
                    Assert.Matches(@"<!--TWS-->\s+<!--Lat-->", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExpedTest.xml")));
                    Assert.NotNull(Ui.Item(main.VelnonorMenu, "ExpedReadMenuItem"));
                    Assert.False(main.FMng.Expedition.Loaded);
                    // The program still connects: network items appear and server values such as
                    // AWS arrive.
                    Assert.True(Ui.Pump(() => Ui.Item(main.VelnonorMenu, "Networks") != null && main.FMng.GetVariable("AWS", false).ToDouble() == 12.3));
                });
        }
    }
}
