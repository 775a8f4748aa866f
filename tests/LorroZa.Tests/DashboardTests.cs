/*
 * Drives the main window against a StandIn server using a settings file that Start writes before
 * it creates frmMain, then opens the DynLocals window "Board" from its menu and checks its
 * widgets. Tests reach widgets through a depth-first walk of the control tree (All, W, Shows) and
 * press their menus, buttons and editor fields by text or name. Answer nests the action that opens
 * a modal dialog inside the closing of a throwaway dialog, and a timer answers the new dialog, so
 * the harness's closer never sees it. Each test keeps its StandIn alive across the whole Ui.Run
 * body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LorroZa;
using Xunit;

namespace LorroZa.Tests
{
    /// <summary>
    /// Jobs of the user's windows (DynLocals dashboards) and of their widgets and editors.
    /// </summary>
    public class DashboardTests
    {
        /// <summary>
        /// Reaches private instance handlers and fields, so the tests can raise mouse and key
        /// events and read the horizon's angles through reflection.
        /// </summary>
        const BindingFlags Priv = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// The settings file and the picture path both resolve here, and later tests read the saved
        /// file back from the same place.
        /// </summary>
        static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// The main window, with a menu that lists the DynLocals window "Board"; strMore adds widgets to it.
        /// </summary>
        static frmMain Start(string strMore = "")
        {
            // Padded with a space on each side so it can sit between an element name and the next
            // attribute; every label shares these attributes.
            string strLabel = " Type='ccLabelVar' Frequency='10' Width='60' Height='18' ";
            // strMore lands just before </Board>, so extra elements become widgets of the board.
            // The local variables Start and End have no value, and Gain starts at 2.5. Bsp's alarm
            // comes from BSP_Alarm. PicBsp is nested inside Pic, so it belongs to the picture
            // panel.
            File.WriteAllText(Path.Combine(Dir, "LorroZa.xml"), "<Root><Profiles AutoConnect='1' LastProfile='Local'><Local OldTCP='0'><TCP _IP='127.0.0.1' _Port='50017' _Pass='Velnonor'/>" +
                "<UDP _Port='55055'/></Local></Profiles><LocalVars><Gain Value='2.5'/><Start/><End/></LocalVars>" +
                "<Menu><Dash Type='StaticMenu'><LogMenu Type='DynamicMenu' VelnonorType='SpLogMng'/><DashMenu Type='DynamicMenu' VelnonorType='ucCustomForm' DynLocals='1'/></Dash></Menu>" +
                "<DynLocals><Board Type='ucCustomForm' MenuText='Board' Save='LocalXml' Width='700' Height='450'>" +
                "<Bsp" + strLabel + "VarName='BSP' VarDecimals='2' AlarmVar='BSP_Alarm' Top='5' Left='5'/>" +
                "<Gain" + strLabel + "VarName='Gain' VarLocal='1' VarDecimals='2' Top='30' Left='5'/>" +
                "<Hor Type='ccArtificialHorizon' PitchVarName='Pitch' RollVarName='Roll' YawVarName='Heading' Frequency='10' Left='400'/>" +
                "<List Type='ccListView' Frequency='10' Top='60' Left='5' Width='330' Height='200'><VarList><v0 Type='VelnonorVar' VarName='BSP'/></VarList></List>" +
                "<Pic Type='ccPicturePanel' PictureFile='" + Path.Combine(Dir, "Boat.png") + "' Top='200' Left='380' Width='300' Height='225'>" +
                "<PicBsp" + strLabel + "VarName='BSP' VarDecimals='1' Top='100' Left='110'/></Pic>" + strMore + "</Board></DynLocals></Root>");
            // The window is shown and returned without waiting for a connection; OpenBoard does
            // the waiting.
            frmMain main = new frmMain();
            main.Show();
            return main;
        }

        static Form OpenBoard(frmMain main)
        {
            Assert.True(Ui.Connected(main));
            // Clicking before the server's BSP_Alarm variable and the Board menu item both exist
            // would find no item, so this pumps until both are present.
            Assert.True(Ui.Pump(() => main.FMng.VelnonorVars["BSP_Alarm"] != null && Ui.Item(main.VelnonorMenu, "Board") != null), "menu");
            Ui.Item(main.VelnonorMenu, "Board").PerformClick();
            // First throws if the click opened no child titled Board.
            return main.MdiChildren.First(f => f.Text == "Board");
        }

        static IEnumerable<Control> All(Control c)
        {
            // Pre-order walk: each control is yielded before its descendants, so First over All
            // picks the outermost match.
            foreach (Control k in c.Controls)
            {
                yield return k;
                foreach (Control d in All(k)) yield return d;
            }
        }

        /// <summary>
        /// Throws when no widget has that UCName.
        /// </summary>
        static ccItem W(Control c, string strName) => All(c).OfType<ccItem>().First(w => w.UCName == strName);

        /// <summary>
        /// Exact text match, so the number of decimals counts: "7.9" and "7.90" differ.
        /// </summary>
        static bool Shows(Control c, string strText) => All(c).OfType<Label>().Any(l => l.Text == strText);

        /// <summary>
        /// Presses the context-menu item whose text matches exactly; throws if none does.
        /// </summary>
        static void Menu(ccItem c, string strText) => c.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == strText).PerformClick();

        /// <summary>
        /// Presses the first button with this text found in the form's tree.
        /// </summary>
        static void Click(Form f, string strText) => All(f).OfType<Button>().First(b => b.Text == strText).PerformClick();

        /// <summary>
        /// Fills the editor rows (attribute, value, ...) and presses OK; a number is typed, as the keys would.
        /// </summary>
        static void Edit(Form f, params string[] values)
        {
            // Values come in name/value pairs; an odd count would index past the end.
            for (int i = 0; i < values.Length; i += 2)
            {
                // Fields are found by control Name, so the names must match the editor's own.
                Control c = All(f).First(k => k.Name == values[i]);
                // "1" checks the box; any other value clears it.
                if (c is CheckBox) ((CheckBox)c).Checked = values[i + 1] == "1";
                else if (c is TextBoxNum) { c.Text = ""; ((TextBoxNum)c).InsertStr(values[i + 1]); }
                else if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDownList) ((ComboBox)c).SelectedItem = values[i + 1];
                else c.Text = values[i + 1];
            }
            // OK is pressed only after every row is filled.
            Click(f, "OK");
        }

        /// <summary>
        /// Runs open, which shows a modal dialog, and answers it. open runs while the harness closes
        /// a dialog of ours, so the harness's closer leaves the new one alone.
        /// </summary>
        internal static void Answer(Action open, Action<Form> answer)
        {
            // Holds the first failure from either callback; it is rethrown only after all dialogs
            // have closed, so a failed assertion never leaves a modal open.
            Exception error = null;
            // A Forms timer ticks on the UI thread, so it runs inside the modal loop that open
            // starts and polls every 10 ms.
            Timer t = new Timer { Interval = 10 };
            t.Tick += (s, e) =>
            {
                // Picks the newest modal form and skips the sync dialog.
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Text != "sync");
                if (f == null) return;
                // Stopping first makes answer run at most once.
                t.Stop();
                // On failure the dialog is closed so that open can return.
                try { answer(f); }
                catch (Exception ex) { error = ex; f.Close(); }
            };
            // The harness closes this dialog, and its closing becomes the moment at which open
            // runs.
            Form sync = new Form { Text = "sync" };
            // open runs inside FormClosing, so its dialog is nested in sync's closing and the
            // harness's closer has already dealt with sync.
            sync.FormClosing += (s, e) =>
            {
                t.Start();
                try { open(); }
                catch (Exception ex) { error = error ?? ex; }
                // Also covers the case where open returned without showing any dialog.
                t.Stop();
            };
            // Blocks until the harness closes sync.
            sync.ShowDialog();
            sync.Dispose();
            t.Dispose();
            // The original exception is kept as the inner one.
            if (error != null) throw new Exception(error.Message, error);
        }

        [Fact]
        public void DashboardOpensFromItsMenuWithLiveValuesAndBlinksPastItsLimits()
        {
            using (StandIn standIn = new StandIn())
                Ui.Run(() =>
                {
                    // With the StandIn's initial BSP the board should show 7.90; Gain shows 2.50,
                    // its local 2.5 at VarDecimals 2.
                    Form board = OpenBoard(Start());
                    ccItem bsp = W(board, "Bsp");
                    Assert.True(Ui.Pump(() => Shows(bsp, "7.90") && Shows(W(board, "Gain"), "2.50")), "values");
                    // Captured before the alarm, because a blink swaps the colours: the background
                    // takes the former foreground.
                    System.Drawing.Color fore = bsp.ForeColor, back = bsp.BackColor;
                    // 16 is past the limits in BSP_Alarm, so the label starts blinking.
                    standIn.Type("BSP 16");
                    Assert.True(Ui.Pump(() => Shows(bsp, "16.00") && bsp.BackColor == fore), "blink");
                    // The blink then has to return to the original background.
                    Assert.True(Ui.Pump(() => bsp.BackColor == back), "blinks back");
                    standIn.Type("BSP 7.9");
                    // Back at 7.9 the value is in range, so the alarm level drops to 0.
                    Assert.True(Ui.Pump(() => Shows(bsp, "7.90") && bsp.GetAlarm() == 0));
                    // The wait shows that the blinking has stopped rather than happening to be in
                    // phase.
                    Ui.Wait(300);
                    Assert.Equal(back, bsp.BackColor);
                });
        }

        [Fact]
        public void EditModeLayoutAndVariableStayAfterTheWindowReopens()
        {
            // The tile ends with "/>", so each element is complete once it follows the name.
            string strTile = " Type='ccSingleVar' VarName='BSP' Font='Microsoft Sans Serif, 12pt'/>";
            using (new StandIn())
                Ui.Run(() =>
                {
                    // Three tiles TA, TB and TC in a 330-px layout panel at Left 360.
                    frmMain main = Start("<Tiles Type='ccLayoutPanel' Font='Microsoft Sans Serif, 12pt' Top='300' Left='360' Width='330' Height='60'><TA" + strTile + "<TB" + strTile + "<TC" + strTile + "</Tiles>");
                    Form board = OpenBoard(main);
                    // A long press opens a widget's menu, a short one does not; the flags gate the entries.
                    ccItem bsp = W(board, "Bsp"), root = (ccItem)board.Controls[0];
                    // The left button at (5,5) inside the label; the same arguments serve both
                    // down and up.
                    object[] press = { bsp, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) };
                    // 0 ms is a short press and 600 ms a long one; only the long press may open
                    // the menu.
                    foreach (int ms in new[] { 0, 600 })
                    {
                        typeof(ccLabelVar).GetMethod("ccLabelVar_MouseDown", Priv).Invoke(bsp, press);
                        Ui.Wait(ms);
                        typeof(ccLabelVar).GetMethod("ccLabelVar_MouseUp", Priv).Invoke(bsp, press);
                        Ui.Wait(100);
                        Assert.Equal(ms > 0, bsp.ContextMenuStrip.Visible);
                    }
                    // Lists only available items with text, so separators and hidden entries drop
                    // out.
                    Func<ccItem, string> shown = c => string.Join(",", c.ContextMenuStrip.Items.Cast<ToolStripItem>().Where(i => i.Available && i.Text != "").Select(i => i.Text));
                    Assert.Equal("Bring to front,Variable,Anchor,Font...,Move...,Size...", shown(bsp));
                    bsp.ContextMenuStrip.Close();
                    // The root menu is shown directly at (1,1).
                    root.ContextMenuStrip.Show(root, 1, 1);
                    Assert.Equal("Bring to front,Add,Font...", shown(root));
                    root.ContextMenuStrip.Close();

                    // A 96-px tile with 5-px margins (106-px slots) dropped at x 200 of its 330-px panel takes the second slot.
                    ccItem ta = W(board, "TA");
                    // X is relative to the tile, so subtracting ta.Left gives a drop point of 200
                    // in the panel; 200 / 106 falls in slot 1.
                    typeof(ccSingleVar).GetMethod("ccSingleVar_MouseUp", Priv).Invoke(ta, new object[] { ta, new MouseEventArgs(MouseButtons.Left, 1, 200 - ta.Left, 10, 0) });
                    // TA moves to index 1 and TB slides to the front.
                    Assert.Equal(new[] { "TB", "TA", "TC" }, ta.Parent.Controls.Cast<ccItem>().Select(c => c.UCName));

                    // Adding on the root with the defaults creates a new label named ccLabelVar1.
                    Answer(() => Menu(root, "Add"), f => Click(f, "OK"));
                    ccItem cc = W(board, "ccLabelVar1");
                    Answer(() => Menu(cc, "Move..."), f => Edit(f, "Left", "120", "Top", "300"));
                    Answer(() => Menu(cc, "Font..."), f =>
                    {
                        // The font dialog's size list is found as the ListBox that contains "14".
                        ListBox sizes = f.Controls.OfType<ListBox>().First(l => l.FindStringExact("14") >= 0);
                        sizes.SelectedIndex = sizes.FindStringExact("14");
                        Click(f, "OK");
                    });
                    Answer(() => Menu(cc, "Size..."), f => Edit(f, "Width", "130", "Height", "40"));
                    // A number field refuses what is not a number.
                    Answer(() => Menu(cc, "Variable"), f => Edit(f, "VarName", "AWA", "VarDecimals", "1x", "Frequency", "abc"));
                    // The label shows the server's AWA at one decimal, so "1x" still yields 1.
                    Assert.True(Ui.Pump(() => Shows(cc, "-35.0")));
                    // Closing the board triggers the Save='LocalXml' write of its layout.
                    board.Close();

                    Ui.Item(main.VelnonorMenu, "Board").PerformClick();
                    cc = W(main.MdiChildren.First(f => f.Text == "Board"), "ccLabelVar1");
                    // The rectangle (120, 300, 130, 40) is Left, Top, Width and Height from the
                    // Move and Size edits.
                    Assert.Equal(new System.Drawing.Rectangle(120, 300, 130, 40), cc.Bounds);
                    Assert.Equal(14, cc.Font.Size);
                    Assert.True(Ui.Pump(() => Shows(cc, "-35.0")), "reopened");
                    // The saved element must carry the edited bounds in this exact attribute
                    // order.
                    Assert.Contains("<ccLabelVar1 Type=\"ccLabelVar\" Width=\"130\" Height=\"40\" Top=\"300\" Left=\"120\"", File.ReadAllText(Path.Combine(Dir, "LorroZa.xml")));
                });
        }

        [Fact]
        public void KeypadSetsServerVariablesByCommandAndLocalOnesInTheClient()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Start();
                    Form board = OpenBoard(main);
                    ccItem bsp = W(board, "Bsp");
                    Assert.True(Ui.Pump(() => Shows(bsp, "7.90")));
                    // A plain double-click lets the harness close the dialog, which it records
                    // with an entry containing "BSP|".
                    Ui.Raise(bsp, "ccLabelVar_DoubleClick");
                    Assert.Contains("BSP|", Ui.Dialogs);
                    Answer(() => Ui.Raise(bsp, "ccLabelVar_DoubleClick"), f =>
                    {
                        TextBoxNum box = All(f).OfType<TextBoxNum>().First();
                        // 'x' is not a digit, so the keypad keeps the current value it opened
                        // with.
                        typeof(TextBoxNum).GetMethod("TextBoxNum_KeyPress", Priv).Invoke(box, new object[] { box, new KeyPressEventArgs('x') });
                        Assert.Equal("7.90", box.Text);
                        // The first key replaces the prefilled 7.90, so the keys give 12.5.
                        foreach (string k in new[] { "1", "2", ".", "5" }) Click(f, k);
                        Click(f, "OK");
                    });
                    Assert.True(Ui.Pump(() => Shows(bsp, "12.50")), "server value");
                    Answer(() => Ui.Raise(W(board, "Gain"), "ccLabelVar_DoubleClick"), f =>
                    {
                        foreach (string k in new[] { "3", ".", "7", "5" }) Click(f, k);
                        Click(f, "OK");
                    });
                    // A local variable is set inside the client and stored as the string "3.75".
                    Assert.Equal("3.75", ((VelnonorVar)main.FMng.LocalVars["Gain"]).Value);

                    Ui.Raise(main, "TCPLabel_Click");
                    // The history window's list sits two levels down. Each line is cut at ">>" so
                    // the prefix before it is dropped, and any line that mentions Gain is kept.
                    string[] sent = ((ListBox)main.MdiChildren.First(f => f.Text == "TCP History").Controls[0].Controls[0]).Items.Cast<string>()
                        .Where(l => l.Contains(">> #Bsp,") || l.Contains("Gain")).Select(l => l.Substring(l.IndexOf(">>"))).ToArray();
                    // Only BSP's set and save commands went out; nothing mentions Gain, so the
                    // local value never reached the server.
                    Assert.Equal(new[] { ">> #Bsp,set# VELNONOR.4.BSP.set 12.5", ">> #Bsp,save# VELNONOR.4.BSP.save" }, sent);
                });
        }

        [Fact]
        public void ListViewChoosesVariablesShowsAveragesAndExports()
        {
            // Stored lists live in a folder named after today's date under the program's
            // directory.
            string strDay = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), DateTime.Now.ToString("yyyyMMdd"));
            // Removes rows left by earlier runs so that every list starts empty.
            foreach (string strList in new[] { "List", "Seq", "Flagged" }) File.Delete(Path.Combine(strDay, strList + ".xml"));
            string strBsp = "<VarList><v0 Type='VelnonorVar' VarName='BSP'/></VarList>";
            using (StandIn standIn = new StandIn())
                Ui.Run(() =>
                {
                    // Seq waits on the local Start, which has no value; Flagged opens a row when
                    // MOB is raised.
                    frmMain main = Start("<Seq Type='ccListView' TestVar='Start' FlagIsLocal='1' Frequency='10'>" + strBsp + "</Seq><Flagged Type='ccListView' FlagVar='MOB' Frequency='10'>" + strBsp + "</Flagged>");
                    Form board = OpenBoard(main);
                    ccItem list = W(board, "List"), flagged = W(board, "Flagged");
                    ListView lv = list.Controls.OfType<ListView>().First(), flv = flagged.Controls.OfType<ListView>().First();
                    // A sequence list whose test variable has no value yet waits, with no row.
                    Ui.Wait(300);
                    Assert.Empty(W(board, "Seq").Controls.OfType<ListView>().First().Items);
                    // The row a raised flag opens keeps its values when the variables are chosen again.
                    standIn.Type("MOB 1");
                    Assert.True(Ui.Pump(() => flv.Items.Count == 1 && flv.Items[0].SubItems[0].Text == "7.90"), "flag");
                    Answer(() => Menu(flagged, "Variables"), f => Click(f, "OK"));
                    Assert.True(Ui.Pump(() => flv.Items.Count == 2 && flv.Items[1].SubItems[0].Text == "7.90"), "kept");

                    // Without Answer the harness closes the chooser, so the columns stay as they
                    // were.
                    Menu(list, "Variables");
                    Assert.Equal(new[] { "BSP" }, lv.Columns.Cast<ColumnHeader>().Select(c => c.Text));
                    Answer(() => Menu(list, "Variables"), f =>
                    {
                        // The two names are picked in the list's own order, not the click order.
                        foreach (ListViewItem i in All(f).OfType<VelnonorListView>().First().Items) if (i.Text == "TWS" || i.Text == "AWS") i.Selected = true;
                        Click(f, "OK");
                    });
                    // The names kept come first, the new ones follow in the list's order.
                    Assert.Equal(new[] { "BSP", "AWS", "TWS" }, lv.Columns.Cast<ColumnHeader>().Select(c => c.Text));

                    // OnColumnClick is protected, so it is invoked through reflection to open the
                    // column editor.
                    MethodInfo columnClick = typeof(ListView).GetMethod("OnColumnClick", Priv);
                    // Column 2 is TWS; it now shows the maximum over 60 seconds.
                    Answer(() => columnClick.Invoke(lv, new object[] { new ColumnClickEventArgs(2) }), f => Edit(f, "AvgValue", "Max", "SecondsWidth", "60"));
                    standIn.Type("TWS 30");
                    Assert.True(Ui.Pump(() => lv.Items[0].SubItems[2].Text == "30.00"), "max");
                    standIn.Type("TWS 5");
                    // Waits until the client holds the lower value, so the 30.00 checked below
                    // comes from the maximum.
                    Assert.True(Ui.Pump(() => ((VelnonorVar)main.FMng.VelnonorVars["TWS"]).ToDouble() == 5));
                    Ui.Wait(300);
                    Assert.Equal("30.00", lv.Items[0].SubItems[2].Text);
                    // Without its average settings the column shows the plain value again.
                    Answer(() => columnClick.Invoke(lv, new object[] { new ColumnClickEventArgs(2) }), f => Edit(f, "AvgValue", ""));
                    Assert.True(Ui.Pump(() => lv.Items[0].SubItems[2].Text == "5.00"), "plain");

                    // A flexible average between two local variables (seconds after midnight).
                    Answer(() => columnClick.Invoke(lv, new object[] { new ColumnClickEventArgs(0) }), f => Edit(f, "AvgValue", "Avg", "AvgType", "Flexi",
                        "StartTimeVar", "Start", "StartTimeVar_IsLocal", "1", "EndTimeVar", "End", "EndTimeVar_IsLocal", "1"));
                    // Start and End are set only after the editor has closed and the wait has
                    // passed.
                    Ui.Wait(1000);
                    double now = DateTime.Now.TimeOfDay.TotalSeconds;
                    ((VelnonorVar)main.FMng.LocalVars["Start"]).SetValue(now - 60);
                    ((VelnonorVar)main.FMng.LocalVars["End"]).SetValue(now + 60);
                    Assert.True(Ui.Pump(() => lv.Items[0].SubItems[0].Text == "7.90"), "flexi");

                    // Export writes tab-separated text: a header with the column names, then a row
                    // of three fields.
                    Menu(list, "Export");
                    string[] lines = File.ReadAllLines(Path.Combine(strDay, "List.txt"));
                    Assert.Equal(new[] { "BSP", "AWS", "TWS" }, lines[0].Split('\t'));
                    Assert.Equal(3, lines[1].Split('\t').Length);

                    // A row chosen through SelectItem stays chosen.
                    Answer(() => Menu(list, "Variables"), f =>
                    {
                        VelnonorListView v = All(f).OfType<VelnonorListView>().First();
                        // SelectItem takes an index, so AWA's position is looked up first.
                        v.SelectItem(v.Items.Cast<ListViewItem>().ToList().FindIndex(i => i.Text == "AWA"));
                        Click(f, "OK");
                    });
                    Assert.Equal(new[] { "BSP", "AWS", "TWS", "AWA" }, lv.Columns.Cast<ColumnHeader>().Select(c => c.Text));
                });
        }

        [Fact]
        public void HorizonFollowsItsVariablesAndSettingsAndPicturePanelHoldsItsWidgets()
        {
            using (StandIn standIn = new StandIn())
                Ui.Run(() =>
                {
                    Form board = OpenBoard(Start());
                    ccItem hor = W(board, "Hor");
                    // Reads a private double field of the horizon.
                    Func<string, double> field = n => (double)typeof(ccArtificialHorizon).GetField(n, Priv).GetValue(hor);
                    // Radians to degrees with the sign flipped and rounded to 6 places: a roll of
                    // 30 is stored as -π/6. Pitch is compared as stored.
                    Func<string, double> deg = n => Math.Round(-field(n) * 180 / Math.PI, 6);
                    foreach (string v in new[] { "Pitch 12", "Roll 30", "Heading 90" }) standIn.Type(v);
                    Assert.True(Ui.Pump(() => field("myPitchAngle") == 12 && deg("myRollAngle") == 30 && deg("myYawAngle") == 90));
                    // Roll now comes from the local Gain, 2.5.
                    Answer(() => Menu(hor, "Settings"), f => Edit(f, "RollVarName", "Gain", "RollVarLocal", "1"));
                    Assert.True(Ui.Pump(() => deg("myRollAngle") == 2.5));

                    ccItem pic = W(board, "Pic"), label = W(board, "PicBsp");
                    Assert.NotNull(pic.Controls.OfType<PictureBox>().First().Image);
                    // The nested label sits at child index 0, the front of the panel's z-order.
                    Assert.Equal(0, pic.Controls.GetChildIndex(label));
                    // Left 110 and Top 100 are taken relative to the panel.
                    Assert.Equal(new System.Drawing.Point(110, 100), label.Location);
                    // VarDecimals 1 gives "7.9".
                    Assert.True(Ui.Pump(() => Shows(label, "7.9")));
                });
        }

        [Fact]
        public void DashboardReopenedAtConnectFollowsTheNewVariables()
        {
            using (StandIn standIn = new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Start();
                    OpenBoard(main);
                    // Waits for Board to reappear by itself, without a menu click.
                    Func<Form> reopened = () =>
                    {
                        Assert.True(Ui.Connected(main));
                        Assert.True(Ui.Pump(() => main.MdiChildren.Any(f => f.Text == "Board")));
                        return main.MdiChildren.First(f => f.Text == "Board");
                    };
                    // Reconnects on UDP port 55056 instead of 55055.
                    main.FMng.OnDisconnect();
                    main.FMng.FComm.UserConnect("127.0.0.1", "50017", "55056", "Velnonor");
                    Form board = reopened();
                    standIn.Type("BSP 9.1");
                    Assert.True(Ui.Pump(() => Shows(W(board, "Bsp"), "9.10")));

                    // Stored with its tab, it comes back at the next start, its list with values too.
                    main.Close();
                    // A new window on the same settings file, so the board reopens from what was
                    // stored.
                    main = new frmMain();
                    main.Show();
                    ListView lv = W(reopened(), "List").Controls.OfType<ListView>().First();
                    Assert.True(Ui.Pump(() => lv.Items.Count > 0 && lv.Items[0].SubItems[0].Text == "9.10"));
                });
        }
    }
}
