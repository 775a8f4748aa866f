/*
 * Shared machinery for the UI tests. Ui queues each test body onto one background STA thread,
 * pumps messages while waiting on conditions, closes modal dialogs on a timer and records their
 * texts, writes a small configuration and starts frmMain, and finds menu items and private
 * handlers by name. StandIn launches VelnonorStandIn.exe under mono, waits for its first output
 * line, drains the rest, passes it lines typed by tests, and stops it on Dispose. Test
 * parallelization is off for the assembly, since all tests share the one thread and the
 * configuration file beside the assembly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LorroZa;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorroZa.Tests
{
    /// <summary>
    /// Runs test bodies on one STA thread, as the program runs its windows, and pumps its
    /// messages until a condition holds. Modal dialogs opened meanwhile are closed and their
    /// texts kept in Dialogs.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Filled by Run from the calling test thread and consumed only by the STA thread below.
        /// </summary>
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        /// <summary>
        /// Cleared at the start of each Run, so a test sees only the dialogs closed during its own
        /// body.
        /// </summary>
        public static readonly List<string> Dialogs = new List<string>();

        static Ui()
        {
            // One thread serves every test for the process lifetime; WinForms needs an STA thread,
            // and a background thread does not keep the process alive.
            Thread t = new Thread(() => { foreach (Action a in queue.GetConsumingEnumerable()) a(); });
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
        }

        public static void Run(Action body)
        {
            Exception error = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                queue.Add(() =>
                {
                    // Created on the STA thread, so its Tick fires there every 100 ms whenever
                    // messages are pumped, including inside a modal dialog's own loop.
                    System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
                    closer.Tick += (s, e) => CloseDialogs();
                    closer.Start();
                    Dialogs.Clear();
                    // The exception is caught on the STA thread and handed back, so the thread
                    // goes on to serve later tests.
                    try { body(); }
                    catch (Exception e) { error = e; }
                    finally
                    {
                        closer.Dispose();
                        // Copied first because disposing a form removes it from
                        // Application.OpenForms during the loop.
                        foreach (Form f in new List<Form>(OpenForms()))
                        {
                            // Each main window is disconnected before it is disposed.
                            if (f is frmMain) ((frmMain)f).FMng.OnDisconnect();
                            f.Dispose();
                        }
                        done.Set();
                    }
                });
                // Blocks the test thread until the body and its cleanup have finished.
                done.WaitOne();
            }
            // Rethrown on the test thread, with the original as inner exception so its stack trace
            // is kept.
            if (error != null) throw new Exception(error.Message, error);
        }

        static IEnumerable<Form> OpenForms()
        {
            // Application.OpenForms is a non-generic collection; this turns it into a sequence of
            // Form.
            foreach (Form f in Application.OpenForms) yield return f;
        }

        static void CloseDialogs()
        {
            foreach (Form f in new List<Form>(OpenForms()))
            {
                // Only modal forms are closed; the main window and non-modal hosts stay open.
                if (!f.Modal) continue;
                string text = f.Text;
                // Kept text is the title, then each direct control's text, each after a "|"; a
                // dialog titled Sailmon1 starts "Sailmon1|".
                foreach (Control c in f.Controls) text += "|" + c.Text;
                // Adds the private msgbox_text field's value when the form's type has one.
                FieldInfo msg = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (msg != null) text += "|" + msg.GetValue(f);
                Dialogs.Add(text);
                // A dialog with a No button is answered No; any other is simply closed.
                Button no = f.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "No");
                if (no != null) no.PerformClick();
                else f.Close();
            }
        }

        public static bool Pump(Func<bool> condition, int ms = 15000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // Polls every 20 ms, pumping messages in between, until the condition holds or ms
            // milliseconds have passed.
            while (!condition() && sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Checked once more, so a condition that becomes true right at the deadline still
            // counts.
            return condition();
        }

        public static void Wait(int ms)
        {
            // The condition never holds, so this pumps messages for the full time.
            Pump(() => false, ms);
        }

        /// <summary>
        /// Writes the configuration beside the test assembly, where the program looks for it,
        /// and opens the main window.
        /// </summary>
        public static frmMain Start(string strProfile = "<Local OldTCP=\"0\"><TCP _IP=\"127.0.0.1\" _Port=\"50017\" _Pass=\"Velnonor\"/><UDP _Port=\"55055\"/></Local>",
            bool bAuto = true, string strMore = "")
        {
            // Minimal configuration with one profile, AutoConnect from bAuto, a Setup menu of log
            // and network managers, and strMore added inside Root.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LorroZa.xml"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Root>" +
                "<Profiles AutoConnect=\"" + (bAuto ? "1" : "0") + "\" LastProfile=\"Local\">" + strProfile + "</Profiles>" +
                "<StatusInfo/><TabWindows/><DynLocals/><LocalVars><Gain Value=\"2.5\"/></LocalVars>" +
                "<Menu><Setup Type=\"StaticMenu\" MenuText=\"Setup\"><LogMenu Type=\"DynamicMenu\" VelnonorType=\"SpLogMng\"/><NetMenu Type=\"DynamicMenu\" VelnonorType=\"SpNetworkMng\"/></Setup></Menu>" +
                strMore + "</Root>");
            frmMain main = new frmMain();
            main.Show();
            return main;
        }

        public static bool Connected(frmMain main)
        {
            // Connected means the title shows the connection to the local address, reached within
            // Pump's timeout.
            return Pump(() => main.Text == "LorroZa - Connected to 127.0.0.1");
        }

        public static ToolStripItem Item(ToolStrip strip, string strName)
        {
            return Find(strip.Items, strName);
        }

        static ToolStripItem Find(ToolStripItemCollection items, string strName)
        {
            foreach (ToolStripItem item in items)
            {
                // Matches by Name, not by the shown text.
                if (item.Name == strName) return item;
                ToolStripMenuItem menu = item as ToolStripMenuItem;
                // Searches depth first into the drop-down items of menu items; null when nothing
                // matches.
                ToolStripItem found = menu != null ? Find(menu.DropDownItems, strName) : null;
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Calls a handler the designer wired, as a click on the window would.
        /// </summary>
        public static void Raise(object target, string strMethod)
        {
            // GetMethod on the runtime type finds private handlers declared on that type only, not
            // on its base types.
            target.GetType().GetMethod(strMethod, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(target, new object[] { target, EventArgs.Empty });
        }
    }

    /// <summary>
    /// The server stand-in of stubs/, run as its own process.
    /// </summary>
    sealed class StandIn : IDisposable
    {
        readonly Process myProcess;

        public StandIn(string strArgs = "")
        {
            // Runs the server executable from the test output directory under mono, with stdin and
            // stdout redirected.
            ProcessStartInfo psi = new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VelnonorStandIn.exe") + "\" " + strArgs);
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            myProcess = Process.Start(psi);
            // Blocks until the process writes its first line, so tests start only once the server
            // is up.
            myProcess.StandardOutput.ReadLine();
            // Drains the rest of the output so the process never blocks on a full pipe.
            new Thread(() => { while (myProcess.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();
        }

        public void Type(string strLine)
        {
            myProcess.StandardInput.WriteLine(strLine);
        }

        public void Dispose()
        {
            // Asks the process to quit and gives it up to 5 seconds; writing fails if it has
            // already exited, which is ignored.
            try
            {
                Type("quit");
                myProcess.WaitForExit(5000);
            }
            catch (Exception) { }
            // A process still running after the wait is killed, and the final wait returns only
            // once it has ended.
            if (!myProcess.HasExited) myProcess.Kill();
            myProcess.WaitForExit();
        }
    }
}
