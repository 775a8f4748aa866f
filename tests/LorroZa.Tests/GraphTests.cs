/*
 * Drives the Graphs window of a running frmMain end to end against a StandIn process, whose typed
 * lines change the values the program receives. Open copies the shipped LorroZa.xml beside the
 * test assembly with AutoConnect set and lets a test edit it first. It then starts frmMain, waits
 * for the Graphs menu item and the Lat variable, and clicks the item; Window and Child then find
 * the ccGraph, ccTimePlot and ccRaceMap controls in that window. Member, Field and Mouse reach
 * private fields and handlers by reflection, Answer, Keypad and In drive the modal dialogs, and
 * Drawn checks the rendered bitmap for a colour at a global point. Every test body runs inside
 * Ui.Run, so all of this happens on its single STA thread.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using LorroZa;
using Xunit;

namespace LorroZa.Tests
{
    /// <summary>
    /// Jobs of the graphs, the time plots and the race map, in the shipped "Graphs" window.
    /// </summary>
    public class GraphTests
    {
        /// <summary>
        /// Starts the program with the shipped configuration (changed by edit), connecting at
        /// start, and opens Dashboards > Graphs.
        /// </summary>
        static Control Open(out frmMain main, Action<XmlDocument> edit = null)
        {
            // Climbs five directories from the test output directory to reach the shipped
            // configuration under src, so each test starts from the same file.
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src/LorroZa.xml"));
            ((XmlElement)doc.SelectSingleNode("/Root/Profiles")).SetAttribute("AutoConnect", "1");
            // The edit runs after AutoConnect is set, so it sees the document as it will be saved
            // and may change anything in it, AutoConnect included.
            if (edit != null) edit(doc);
            // Written beside the test assembly, where frmMain looks for it, replacing whatever an
            // earlier test left there.
            doc.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LorroZa.xml"));
            main = new frmMain();
            main.Show();
            // A lambda cannot capture the out parameter main, so the window is copied into the
            // local m first.
            frmMain m = main;
            // Waits, for up to Pump's default 15 seconds, until the connection has built the
            // Graphs menu item and the Lat variable exists, so the window's items can find their
            // variables.
            Assert.True(Ui.Pump(() => Ui.Item(m.VelnonorMenu, "Graphs") != null && m.FMng.VelnonorVars["Lat"] != null), "menu");
            Ui.Item(main.VelnonorMenu, "Graphs").PerformClick();
            return Window(main);
        }

        static Control Window(frmMain main)
        {
            // The window's content is its first control; First throws if no child titled Graphs is
            // open.
            return main.MdiChildren.First(f => f.Text == "Graphs").Controls[0];
        }

        static T Child<T>(Control window) where T : Control
        {
            // Matches the exact type only, so a control of a subclass of T is skipped; First
            // throws if none matches.
            return window.Controls.OfType<T>().First(c => c.GetType() == typeof(T));
        }

        static MemberInfo Member(object o, string strName)
        {
            // Walks up the base types because GetMember with NonPublic and Instance does not
            // return private members declared in a base class.
            for (Type t = o.GetType(); ; t = t.BaseType)
            {
                MemberInfo[] mi = t.GetMember(strName, BindingFlags.NonPublic | BindingFlags.Instance);
                // The first type with the name wins, so the most derived declaration is used.
                if (mi.Length > 0) return mi[0];
            }
        }

        /// <summary>
        /// Casts the found member to FieldInfo, so the name must be a field, not a property or
        /// method.
        /// </summary>
        static T Field<T>(object o, string strName) => (T)((FieldInfo)Member(o, strName)).GetValue(o);

        /// <summary>
        /// Calls a mouse handler the designer wired, as a press on the control would.
        /// </summary>
        static void Mouse(object o, string strMethod, int x) =>
            ((MethodInfo)Member(o, strMethod)).Invoke(o, new object[] { o, new MouseEventArgs(MouseButtons.Left, 1, x, 50, 0) });

        /// <summary>
        /// Runs open and answers the modal dialog it shows, as DashboardTests does.
        /// </summary>
        static void Answer(Action open, Action<Form> answer) => DashboardTests.Answer(open, answer);

        /// <summary>
        /// Searches only the direct children of the dialog's first control, which holds its buttons
        /// and lists.
        /// </summary>
        static T In<T>(Form f, Func<T, bool> which) where T : Control => f.Controls[0].Controls.OfType<T>().First(which);

        /// <summary>
        /// Presses the keypad's keys for strValue, then OK.
        /// </summary>
        static void Keypad(Form f, string strValue)
        {
            // Each character becomes one button text, so "0.5" presses "0", "." and "5", then
            // "OK".
            foreach (string k in strValue.Select(c => c.ToString()).Concat(new[] { "OK" })) In<Button>(f, b => b.Text == k).PerformClick();
        }

        static byte[] Bytes(ccGraph g)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Saved as BMP so two snapshots can be compared byte for byte with SequenceEqual;
                // any changed pixel changes the array.
                g.Image.Save(ms, ImageFormat.Bmp);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The colour drawn at a global point, within one pixel (the view must not be turned).
        /// </summary>
        static bool Drawn(ccGraph g, double dX, double dY, Color c)
        {
            double x = 0, y = 0;
            // Converts in two steps, global to base coordinates and then base to picture pixels,
            // the same way the graph maps points.
            g.GlobalToBase(dX, dY, ref x, ref y);
            int px = (int)g.BaseToPicX(x), py = (int)g.BaseToPicY(y);
            // Points on the outer pixel row or outside the picture count as not drawn, which also
            // keeps the 3x3 look-up below inside the bitmap.
            if (px < 1 || py < 1 || px >= g.PicWidth - 1 || py >= g.PicHeight - 1) return false;
            // Checks the 3x3 block around the point so that rounding in the conversion or a thin
            // line beside it still matches.
            for (int i = -1; i <= 1; i++)
                for (int j = -1; j <= 1; j++)
                    if (((Bitmap)g.Image).GetPixel(px + i, py + j).ToArgb() == c.ToArgb()) return true;
            return false;
        }

        [Fact]
        public void GraphRedrawsFollowsItsItemsAndComesBackAfterReconnect()
        {
            // The StandIn is created before Ui.Run and disposed after it, so the server process
            // outlives the cleanup that disconnects and disposes the windows.
            using (StandIn server = new StandIn())
                Ui.Run(() =>
                {
                    frmMain main;
                    ccGraph graph = Child<ccGraph>(Open(out main));
                    // The shipped Graph section holds six items.
                    Assert.Equal(6, graph.GRList.Count);
                    // Waits until Lat has arrived and the red mark is drawn at its fixed point.
                    Assert.True(Ui.Pump(() => main.FMng.GetVariable("Lat", false).ToDouble() > 43 && Drawn(graph, 5.3635, 43.2958, Color.Red)), "mark");
                    // Waits until each listed variable has received a non-zero value.
                    Assert.True(Ui.Pump(() => new[] { "BSP", "TWS", "TWD", "AWA", "Heading", "Lon" }.All(v => main.FMng.GetVariable(v, false).ToDouble() != 0)), "values");
                    // A frame a second; the view settles in the frame after the centre moved.
                    Ui.Wait(3000);
                    // Snapshot taken after the view has settled, so the only change left to see is
                    // the one the next typed line causes.
                    byte[] before = Bytes(graph);
                    // Type writes one line to the StandIn's standard input; here BSP becomes 3.5,
                    // and some byte of the next frame must differ.
                    server.Type("BSP 3.5");
                    Assert.True(Ui.Pump(() => !Bytes(graph).SequenceEqual(before)), "redraw");

                    // View origin and height before Lat moves, to compare against after the
                    // change.
                    double y0 = graph.Y0, h0 = graph.BaseHeight;
                    server.Type("Lat 43.2990");
                    // Moving Lat must raise Y0 by more than 0.001 and more than double the view
                    // height while the mark stays drawn, so the graph both pans and zooms out.
                    Assert.True(Ui.Pump(() => graph.Y0 > y0 + 0.001 && graph.BaseHeight > 2 * h0 && Drawn(graph, 5.3635, 43.2958, Color.Red)), "pan and zoom");

                    // The window comes back at connect, before the variable list that replaces
                    // the old variables.
                    main.FMng.OnDisconnect();
                    // Reconnects to the same local address, TCP port and password as the shipped
                    // profile.
                    main.FMng.FComm.UserConnect("127.0.0.1", "50017", "55056", "Velnonor");
                    Assert.True(Ui.Pump(() => main.MdiChildren.Any(f => f.Text == "Graphs")), "reopened");
                    // The reopened window is a new control, so the graph is looked up again.
                    graph = Child<ccGraph>(Window(main));
                    // The StandIn still reports Lat 43.2990, so a Y0 above 43.297 shows that the
                    // new graph reads current values.
                    Assert.True(Ui.Pump(() => graph.Y0 > 43.297), "values");
                    server.Type("Lat 43.2930");
                    // Lowering Lat lowers Y0, so the new window's items follow the variables of
                    // the new connection.
                    Assert.True(Ui.Pump(() => graph.Y0 < 43.296), "after reconnect");
                });
        }

        [Fact]
        public void TimePlotShowsSharedHistoryPausesZoomsSelectsAndAverages()
        {
            using (StandIn server = new StandIn())
                Ui.Run(() =>
                {
                    frmMain main;
                    ccTimePlot plot = Child<ccTimePlot>(Open(out main));
                    // The shipped time plot has three panes.
                    grTimePlotPane[] panes = plot.GRList.Cast<grTimePlotPane>().ToArray();
                    Assert.Equal(3, panes.Length);
                    // Same instance, not equal contents: the pane plots the history list FMng
                    // keeps for BSP rather than a copy.
                    Assert.Same(main.FMng.GetMainList("BSP", false), panes[0].MainList);
                    server.Type("BSP 12.5");
                    // The newest plotted point must carry exactly the typed value.
                    Assert.True(Ui.Pump(() => panes[0].ViewList.Count > 0 && panes[0].ViewList.YVal == 12.5), "plotted");

                    // btStop toggles: the first call pauses, so MaxDate stays fixed for 2.5
                    // seconds; the second call resumes, and MaxDate moves on.
                    Ui.Raise(plot, "btStop_Click");
                    DateTime paused = plot.MaxDate;
                    Ui.Wait(2500);
                    Assert.Equal(paused, plot.MaxDate);
                    Ui.Raise(plot, "btStop_Click");
                    Assert.True(Ui.Pump(() => plot.MaxDate > paused), "running");

                    // A press at x 300 shows the cursor line in every pane; the release hides it
                    // again.
                    Mouse(plot, "pBox_MouseDown", 300);
                    Assert.True(panes.All(p => p.MouseVisible));
                    Mouse(plot, "pBox_MouseUp", 300);
                    Assert.False(panes[0].MouseVisible);

                    // Calling the handler directly does not toggle the box, so Checked is set
                    // first, as a click would have done.
                    Field<CheckBox>(plot, "chkAvg1").Checked = true;
                    Ui.Raise(plot, "chkAvg1_Click");
                    Field<CheckBox>(plot, "chkAvg2").Checked = true;
                    Ui.Raise(plot, "chkAvg2_Click");
                    Assert.True(panes.All(p => p.Avg1Visible && p.Avg2Visible));

                    Field<CheckBox>(plot, "chkZoom").Checked = true;
                    Ui.Raise(plot, "chkZoom_Click");
                    // With zoom on, releases at x 200 and then x 400 mark the two ends of the
                    // range to zoom into.
                    Mouse(plot, "pBox_MouseUp", 200);
                    Mouse(plot, "pBox_MouseUp", 400);
                    // Plot X values are in days, so multiplying by 24 and 60 gives minutes; the
                    // chosen range must cover under 1.5 minutes.
                    double span = (plot.MaxXPlot - plot.MinXPlot) * 24 * 60;
                    Assert.True(span > 0 && span < 1.5, span.ToString());
                    // A zoomed plot stops following time, so MaxDate does not move over 1.5
                    // seconds.
                    DateTime zoomed = plot.MaxDate;
                    Ui.Wait(1500);
                    Assert.Equal(zoomed, plot.MaxDate);
                });
        }

        [Fact]
        public void TimePlotVariablesGivePanesOfTheChosenVariablesFromTheSharedHistory()
        {
            using (StandIn server = new StandIn())
                Ui.Run(() =>
                {
                    frmMain main;
                    ccTimePlot plot = Child<ccTimePlot>(Open(out main));
                    // Answer clicks the context menu's Variables item and drives the modal chooser
                    // it opens.
                    Answer(() => plot.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "Variables").PerformClick(), f =>
                    {
                        // Selecting a row toggles it, as a click does.
                        foreach (ListViewItem i in In<VelnonorListView>(f, l => true).Items)
                            if (i.Text == "TWS" || i.Text == "AWA")
                            {
                                // Clearing first makes the true assignment a change even if the
                                // row was already selected.
                                i.Selected = false;
                                i.Selected = true;
                            }
                        In<Button>(f, b => b.Text == "OK").PerformClick();
                    });
                    grTimePlotPane[] panes = plot.GRList.Cast<grTimePlotPane>().ToArray();
                    // TWS was toggled off and AWA on, so the panes keep their order with AWA added
                    // at the end.
                    Assert.Equal(new[] { "BSP", "Heading", "AWA" }, panes.Select(p => p.GRProperties.ItemName));
                    // Sorted because only the set of labels matters, not their order in Controls.
                    Assert.Equal(new[] { "AWA", "BSP", "Heading" }, plot.Controls.OfType<Label>().Select(l => l.Text).OrderBy(t => t));
                    Assert.Equal(Color.Blue, plot.Controls.OfType<Label>().First(l => l.Text == "BSP").ForeColor);
                    // The new pane also shares FMng's history list, here for AWA.
                    Assert.Same(main.FMng.GetMainList("AWA", false), panes[2].MainList);
                    server.Type("AWA -20");
                    Assert.True(Ui.Pump(() => panes[2].ViewList.Count > 0 && panes[2].ViewList.YVal == -20), "plotted");
                });
        }

        [Fact]
        public void KeypadSetsTheTimeRangeTheFixedAngleAndTheCustomZoom()
        {
            // Only the running server is needed, so the StandIn is not named.
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main;
                    Control window = Open(out main);
                    ccTimePlot plot = Child<ccTimePlot>(window);
                    ccRaceMap map = Child<ccRaceMap>(window);
                    // The click has unchecked the range button when its handler runs.
                    Field<CheckBox>(plot, "chkTime").Checked = false;
                    // Keypad "5" sets a five-minute range, shown as "5m" on the button.
                    Answer(() => Ui.Raise(plot, "chkTime_Click"), f => Keypad(f, "5"));
                    Assert.Equal("5m", Field<CheckBox>(plot, "chkTime").Text);
                    // Compared to three decimal places, since the range is stored in days and
                    // converted back to minutes.
                    Assert.Equal(5, (plot.MaxXPlot - plot.MinXPlot) * 24 * 60, 3);
                    Answer(() => Ui.Raise(map, "btAngCustom_Click"), f => Keypad(f, "90"));
                    // The map stores the entered angle negated: 90 gives an Ang0 of -90.
                    Assert.Equal(-90f, map.Ang0);
                    // A custom zoom of 0.5 entered on the keypad gives a BaseWidth of 1852.
                    Answer(() => Ui.Raise(map, "btZoomCustom_Click"), f => Keypad(f, "0.5"));
                    Assert.Equal(1852, map.BaseWidth, 3);
                });
        }

        [Fact]
        public void TimePlotPaneIsEditedThroughItsDialog()
        {
            using (StandIn server = new StandIn())
                Ui.Run(() =>
                {
                    frmMain main;
                    ccTimePlot plot = Child<ccTimePlot>(Open(out main));
                    // The first pane is the BSP pane, whose label is clicked below.
                    grTimePlotPane pane = (grTimePlotPane)plot.GRList[0];
                    Label label = plot.Controls.OfType<Label>().First(l => l.Text == "BSP");
                    bool bKept = false;
                    // OnClick is protected, so it is invoked by reflection to raise the label's
                    // Click as a user's click would.
                    Answer(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(label, new object[] { EventArgs.Empty }), f =>
                    {
                        ucTimePlotPane uc = f.Controls.OfType<ucTimePlotPane>().First();
                        Field<TextBox[]>(uc, "txtColor")[0].Text = "Purple";
                        Field<ComboBox[]>(uc, "cmbName")[1].Text = "AWS";
                        // "x" is not a number, so the first OK must leave the dialog open; bKept
                        // records whether it did.
                        Field<TextBox>(uc, "txtMax").Text = "x";
                        Ui.Raise(uc, "btOK_Click");
                        bKept = f.Visible;
                        // A readable limit lets the second OK close the dialog and apply all three
                        // edits.
                        Field<TextBox>(uc, "txtMax").Text = "20";
                        Ui.Raise(uc, "btOK_Click");
                    });
                    Assert.True(bKept, "a limit the pane cannot read keeps the dialog open");
                    // The second variable and the limit are stored in the pane's properties as
                    // Name2 and PaneMax.
                    Assert.Equal("AWS", pane.GRProperties.GetAttribute("Name2"));
                    Assert.Equal("20", pane.GRProperties.GetAttribute("PaneMax"));
                    // The colour reaches the label, the new second variable gets its own label,
                    // and FMng gains a time-plot list for it.
                    Assert.Equal(Color.Purple, plot.Controls.OfType<Label>().First(l => l.Text == "BSP").ForeColor);
                    Assert.Contains(plot.Controls.OfType<Label>(), l => l.Text == "AWS");
                    Assert.Contains(main.FMng.TimePlotList, l => l.ListName == "AWS");
                });
        }

        [Fact]
        public void RaceMapTurnsZoomsGridsViewsAndDrawsBoatAndMark()
        {
            using (StandIn server = new StandIn())
                Ui.Run(() =>
                {
                    frmMain main;
                    ccRaceMap map = Child<ccRaceMap>(Open(out main, doc =>
                        ((XmlElement)doc.SelectSingleNode("//Map")).SetAttribute("AngleMode", "Custom")));
                    // The map's bounds in the window as the shipped layout places it.
                    Assert.Equal(new Rectangle(0, 330, 600, 370), map.Bounds);
                    Assert.Equal(-45f, map.Ang0);
                    // btAng0 sets the angle to 0, which Drawn needs because it works only on an
                    // unturned view.
                    Ui.Raise(map, "btAng0_Click");
                    Assert.Equal(0f, map.Ang0);
                    // The boat is drawn white at its position once Heading 267 has arrived.
                    Assert.True(Ui.Pump(() => Drawn(map, 5.3630, 43.2951, Color.White) && main.FMng.GetVariable("Heading", false).ToDouble() == 267), "boat");

                    // The mark is set through the keypad of its value labels.
                    foreach (string[] v in new[] { new[] { "MarkLatValue", "43.3" }, new[] { "MarkLonValue", "5.35" } })
                        Answer(() => Ui.Raise(map.Parent.Controls.OfType<ccLabelVar>().First(c => c.UCName == v[0]), "ccLabelVar_DoubleClick"), f => Keypad(f, v[1]));
                    // The mark set on the map must also appear red on the graph, so both read the
                    // same mark variables.
                    Assert.True(Ui.Pump(() => Drawn(map, 5.3500, 43.3000, Color.Red) && Drawn(Child<ccGraph>(map.Parent), 5.3500, 43.3000, Color.Red)), "mark");

                    // Boat-up mode uses the negated heading: 267 gives -267, and after Heading 10
                    // the angle follows to -10.
                    Ui.Raise(map, "btAngBoat_Click");
                    Assert.Equal(-267f, map.Ang0);
                    server.Type("Heading 10");
                    Assert.True(Ui.Pump(() => map.Ang0 == -10f), "course up");
                    Ui.Raise(map, "btAngCustom_Click");
                    Assert.Equal(-45f, map.Ang0);
                    // Back to 0 so the grid checks below can use Drawn.
                    Ui.Raise(map, "btAng0_Click");

                    double w = map.BaseWidth;
                    // One zoom-in release multiplies BaseWidth by 0.9.
                    Mouse(map, "btZoomIn_MouseUp", 0);
                    Assert.Equal(w * 0.9, map.BaseWidth, 6);
                    // A view this wide puts grid lines inside the picture; UpdateZoom applies the
                    // new size.
                    map.BaseWidth = map.BaseHeight = 200000;
                    map.UpdateZoom();
                    // Checking the grid box draws grey lines, one of them through x 5.0.
                    Field<CheckBox>(map, "chkGrid").Checked = true;
                    Assert.True(Ui.Pump(() => Drawn(map, 5.0, 43.2951, Color.Gray)), "grid");
                    // After btGridAdd the line through x 5.0 is gone, while one through x 6.0 is
                    // still drawn.
                    Ui.Raise(map, "btGridAdd_Click");
                    Assert.True(Ui.Pump(() => !Drawn(map, 5.0, 43.2951, Color.Gray) && Drawn(map, 6.0, 43.2951, Color.Gray)), "grid +");
                    Field<CheckBox>(map, "chkGrid").Checked = false;
                    Assert.True(Ui.Pump(() => !Drawn(map, 6.0, 43.2951, Color.Gray)), "no grid");

                    Ui.Raise(map, "btViewAll_Click");
                    // View-all fits both boat and mark: Y0 near 43.2975 is about halfway between
                    // the boat at 43.2951 and the mark at 43.3000.
                    Assert.True(Ui.Pump(() => map.BaseWidth < 3000 && Math.Abs(map.Y0 - 43.2975) < 0.001), "all");
                    Ui.Raise(map, "btViewBoat_Click");
                    // View-boat centres on the boat and turns AutoZoom off.
                    Assert.True(Ui.Pump(() => Math.Abs(map.Y0 - 43.2951) < 0.0002 && !map.AutoZoom), "boat");
                    Ui.Raise(map, "btViewFree_Click");
                    // Free view turns AutoCenter off.
                    Assert.False(map.AutoCenter);
                });
        }

        [Fact]
        public void GraphItemsSaveWhatTheyLoadedAndPointLinesLoad()
        {
            using (StandIn server = new StandIn())
                Ui.Run(() =>
                {
                    frmMain main;
                    ccGraph graph = Child<ccGraph>(Open(out main, doc =>
                    {
                        XmlDocument d = new XmlDocument();
                        // A closed, yellow-filled point line of three points; its third X names
                        // the Lon variable instead of a number.
                        d.LoadXml("<Area Type=\"grNPointLine\" Close=\"1\" FillColor=\"Yellow\"><A X=\"5.3625\" Y=\"43.2945\"/><B X=\"5.3625\" Y=\"43.2957\"/><C X=\"Lon\" Y=\"43.2957\"/></Area>");
                        doc.SelectSingleNode("//Graph").AppendChild(doc.ImportNode(d.DocumentElement, true));
                        // A point line of a single point, loaded to show that it loads and paints.
                        d.LoadXml("<Dot Type=\"grNPointLine\"><A X=\"5.3625\" Y=\"43.2945\"/></Dot>");
                        doc.SelectSingleNode("//Graph").AppendChild(doc.ImportNode(d.DocumentElement, true));
                    }));
                    // The six shipped items plus the two added ones.
                    Assert.Equal(8, graph.GRList.Count);
                    // A point inside the triangle is filled yellow.
                    Assert.True(Ui.Pump(() => Drawn(graph, 5.3627, 43.2955, Color.Yellow)), "polygon");
                    // An open line of one point draws nothing, as the graph paints it.
                    using (Graphics g = Graphics.FromImage(graph.Image)) graph.GRList[7].Paint(g);
                    // SaveProperties writes each item's settings back into its properties, which
                    // are then read back below.
                    graph.SaveProperties();
                    VelnonorItem wind = graph.GRList[1].GRProperties;
                    // Item 1 must save the same attributes it loaded, in this order of values.
                    Assert.Equal(new[] { "Lon", "Lat", "Blue", "2", "Solid", "1" },
                        new[] { "X1", "Y1", "Color", "PenWidth", "DashStyle", "UseToCenter" }.Select(a => wind.GetAttribute(a)));
                    Assert.Equal("1", graph.GRList[4].GRProperties.GetAttribute("Local"));
                    Assert.Equal("1", graph.UCProperties.GetAttribute("AutoZoom"));
                });
        }
    }
}
