/*
 * xUnit tests that open table windows for curve, 2D, polar and WTP variables against a running
 * StandIn. Each test connects the main form, then opens each table from a dashboard widget or from
 * a DynLocals entry. It checks the grid and chart for each interpolation mode, edits cells, and
 * closes with OK. It then reopens the tables to see that accepted edits were kept and rejected
 * ones were not. The helpers walk the control tree to reach the grid, chart, interpolation combo
 * box and buttons. Linear gives the piecewise-linear value that the drawn curves are compared
 * with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LorroZa;
using Xunit;
using ZedGraph;

namespace LorroZa.Tests
{
    /// <summary>
    /// Jobs of the tables of curve, polar and WTP variables, opened from a dashboard widget.
    /// </summary>
    public class TableTests
    {
        /// <summary>
        /// Yields every descendant of c, but not c itself, depth first: each child comes before its
        /// own subtree and before its next sibling. It is lazy, so First() stops the walk at the
        /// first match.
        /// </summary>
        static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control sub in All(child)) yield return sub;
            }
        }

        /// <summary>
        /// Starts the main form and asserts that it connects. It then pumps until CalcMng has a
        /// "Targets" sub child, which the second test opens as a table. The failure message names
        /// "CalcMng".
        /// </summary>
        static frmMain Connect()
        {
            frmMain main = Ui.Start();
            Assert.True(Ui.Connected(main));
            Assert.True(Ui.Pump(() => main.FMng.CalcMng.FindSubChild("Targets") != null), "CalcMng");
            return main;
        }

        /// <summary>
        /// A dashboard whose one widget shows the variable; a double-click on it opens the table.
        /// </summary>
        static ucTable Open(frmMain main, string strWidget, string strVar)
        {
            // The dashboard is named "Dash" plus the variable and is parented under DynLocals. Its
            // window title is found by that name on the next lines.
            VelnonorItem dash = new VelnonorItem("ccLayoutPanel", "Dash" + strVar, main.FMng.DynLocals);
            main.FMng.DynLocals.AddChild(dash);
            // strWidget doubles as the widget's item type and as the control's type name searched
            // for below.
            VelnonorItem widget = new VelnonorItem(strWidget, "w" + strVar, dash);
            widget.SetAttribute("VarName", strVar);
            dash.AddChild(widget);
            main.FMng.NewWindow(dash, false, dash.ItemName);
            Form form = main.MdiChildren.First(f => f.Text == dash.ItemName);
            // Calls the handler named after the widget type plus "_DoubleClick" on the first
            // control of that type in the dashboard window. This is what opens the table.
            Ui.Raise(All(form).First(c => c.GetType().Name == strWidget), strWidget + "_DoubleClick");
            return Loaded(main, strVar);
        }

        /// <summary>
        /// The table window is titled with the variable name, and its first control is assumed to
        /// be the ucTable. The pump waits until both the grid has rows and the chart has curves,
        /// that is, until the table data has arrived.
        /// </summary>
        static ucTable Loaded(frmMain main, string strVar)
        {
            Form form = main.MdiChildren.FirstOrDefault(f => f.Text == strVar);
            Assert.NotNull(form);
            ucTable table = (ucTable)form.Controls[0];
            Assert.True(Ui.Pump(() => Grid(table).RowCount > 0 && Chart(table).CurveList.Count > 0), strVar);
            return table;
        }

        static DataGridView Grid(ucTable table) { return All(table).OfType<DataGridView>().First(); }
        static GraphPane Chart(ucTable table) { return All(table).OfType<ZedGraphControl>().First().GraphPane; }

        /// <summary>
        /// The first combo box in the table picks the interpolation. In these tests index 0 is
        /// compared with linear, 1 with spline and 2 with polar. The curve is read right after the
        /// index changes, without pumping.
        /// </summary>
        static PointPairList Curve(ucTable table, int i, int iInterpolation)
        {
            All(table).OfType<ComboBox>().First().SelectedIndex = iInterpolation;
            return (PointPairList)Chart(table).CurveList[i].Points;
        }

        /// <summary>
        /// Writes text through the grid's editing control and reports whether EndEdit accepted it.
        /// A rejected value is cancelled, so the old cell value comes back and the grid is not left
        /// in edit mode for the next call.
        /// </summary>
        static bool Edit(ucTable table, int iRow, int iCol, string strText)
        {
            DataGridView grid = Grid(table);
            grid.CurrentCell = grid.Rows[iRow].Cells[iCol];
            grid.BeginEdit(true);
            grid.EditingControl.Text = strText;
            bool ok = grid.EndEdit();
            if (!ok) grid.CancelEdit();
            return ok;
        }

        static void Click(ucTable table, string strButton)
        {
            All(table).OfType<Button>().First(b => b.Text == strButton).PerformClick();
        }

        /// <summary>
        /// Piecewise-linear value at x over knots sorted by X; it needs at least two knots with
        /// distinct X. k stops at the first knot at or past x, capped at the last knot, so x
        /// outside the range extends the first or last segment. For example, with knots (4,1) and
        /// (6,3) and x = 5: k = 1, and the result is 1 + 1·(3−1)/2 = 2.
        /// </summary>
        static double Linear(PointPairList knots, double x)
        {
            int k = 1;
            while (k < knots.Count - 1 && knots[k].X < x) k++;
            return knots[k - 1].Y + (x - knots[k - 1].X) * (knots[k].Y - knots[k - 1].Y) / (knots[k].X - knots[k - 1].X);
        }

        [Fact]
        public void CurveFromDashboardDrawsItsInterpolationsAndSendsEditedCellBack()
        {
            // The StandIn is disposed only after Ui.Run returns, so it outlives the whole UI
            // session.
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Connect();
                    ucTable table = Open(main, "ccLabelVar", "TargetBSP");
                    // Row 0 holds the eight X headers as strings. Their count matches the eight
                    // knots of curve 0 below.
                    Assert.Equal(new[] { "4", "6", "8", "10", "12", "14", "16", "20" }, Grid(table).Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                    PointPairList knots = (PointPairList)Chart(table).CurveList[0].Points;
                    Assert.Equal(8, knots.Count);

                    // Curve 1 is the interpolated curve. Eight knots make 7 gaps, and at 10 points
                    // a gap that gives 70 points, hence "more than 60".
                    PointPairList linear = Curve(table, 1, 0);
                    Assert.True(linear.Count > 60);
                    Assert.All(linear, p => Assert.Equal(Linear(knots, p.X), p.Y, 3));
                    // The spline must pass through the first and last knots, yet somewhere differ
                    // from the straight segments by more than 0.05.
                    PointPairList spline = Curve(table, 1, 1);
                    Assert.Equal(knots[0].Y, spline[0].Y, 3);
                    Assert.Equal(knots[7].Y, spline[spline.Count - 1].Y, 3);
                    Assert.Contains(spline, p => Math.Abs(Linear(knots, p.X) - p.Y) > 0.05);
                    PointPairList polar = Curve(table, 1, 2);
                    // The polar mode must give at least one point that matches no spline point
                    // within the tolerances.
                    Assert.Contains(polar, p => spline.All(q => Math.Abs(q.X - p.X) > 1e-6 || Math.Abs(q.Y - p.Y) > 1e-3));

                    // Column 4 of row 1 is knot 4 of curve 0, so an accepted edit moves that knot
                    // at once.
                    Assert.True(Edit(table, 1, 4, "7.9"));
                    Assert.Equal(7.9, ((PointPairList)Chart(table).CurveList[0].Points)[4].Y);
                    // A non-number and an empty text are both refused, so row 1, column 3 keeps
                    // its value.
                    Assert.False(Edit(table, 1, 3, "abc"));
                    Assert.False(Edit(table, 1, 3, ""));
                    Click(table, "OK");
                    Assert.True(Ui.Pump(() => !main.MdiChildren.Any(f => f.Text == "TargetBSP")));

                    // Reopening reads the table again: the accepted 7.9 is back, and the cell
                    // whose edits were refused still shows 7.0.
                    table = Open(main, "ccLabelVar", "TargetBSP");
                    Assert.True(Ui.Pump(() => (string)Grid(table).Rows[1].Cells[4].Value == "7.9"));
                    Assert.Equal("7.0", Grid(table).Rows[1].Cells[3].Value);

                    // A long curve, whose interpolation passes 65535 bytes of text, is drawn whole.
                    table.DecodeResponse("table", string.Join("\t", Enumerable.Range(0, 600)) + "\n" + string.Join("\t", Enumerable.Range(0, 600).Select(i => i % 7 + ".125")));
                    // 600 knots give 599 gaps, and 599 × 10 = 5990 points.
                    Assert.Equal(5990, Curve(table, 1, 0).Count);
                });
        }

        [Fact]
        public void CurveTwoDPolarAndWtpTablesDrawTheirCurvesAndSendEditedCellsBack()
        {
            using (new StandIn())
                Ui.Run(() =>
                {
                    frmMain main = Connect();
                    // The polar opens from a DynLocals entry of type ucTable, the others from a widget.
                    VelnonorItem entry = new VelnonorItem("ucTable", "Polar", main.FMng.DynLocals);
                    main.FMng.DynLocals.AddChild(entry);
                    main.FMng.NewWindow(entry, false, "Polar");
                    ucTable[] tables = { Open(main, "ccSingleVar", "Upwash"), Loaded(main, "Polar"), Open(main, "ccSingleVar", "Targets") };
                    // A curve and its points per column (2D, polar) or line (WTP); WTP adds a line per (BSP, TWA) column.
                    Assert.Equal(new[] { 6, 6, 10 }, tables.Select(t => Chart(t).CurveList.Count));
                    // Upwash's points stay as in the table; the polar's (TWA 90, 6.0) is drawn at (6, 0).
                    PointPair upwash = ((PointPairList)Chart(tables[0]).CurveList[0].Points)[2];
                    Assert.Equal(new[] { 90, 2.5 }, new[] { upwash.X, upwash.Y });
                    // Point 3 of curve 0 is the TWA 90 row. Its value of 6.0 lands on the X axis,
                    // and the comparisons allow six decimal places.
                    PointPair p90 = ((PointPairList)Chart(tables[1]).CurveList[0].Points)[3];
                    Assert.Equal(6.0, p90.X, 6);
                    Assert.Equal(0.0, p90.Y, 6);
                    foreach (ucTable t in tables)
                    {
                        // Each interpolation mode of curve 1 is turned into a text of its points,
                        // and the three texts must all differ.
                        string[] curves = Enumerable.Range(0, 3).Select(i => string.Join(";", Curve(t, 1, i).Select(p => p.ToString()))).ToArray();
                        Assert.Equal(3, curves.Distinct().Count());
                        Assert.True(Curve(t, 1, 0).Count > 20);
                    }
                    // A column's curve has 10 points per gap between the lines after the header: 4, 6 and 2 gaps.
                    Assert.Equal(new[] { 40, 60, 20 }, new[] { 1, 1, 9 }.Select((c, i) => Chart(tables[i]).CurveList[c].Points.Count));

                    // One accepted edit is made per table. Row 0 of the WTP table is a read-only
                    // header, so edits there cannot be made.
                    Assert.True(Edit(tables[0], 3, 1, "3.5"));
                    Assert.True(Edit(tables[1], 4, 3, "9.3"));
                    Assert.True(Edit(tables[2], 2, 1, "6.6"));
                    Assert.True(Grid(tables[2]).Rows[0].Cells[1].ReadOnly);
                    // A comma with trailing letters is refused, so that cell keeps 7.4 after the
                    // reopen.
                    Assert.False(Edit(tables[1], 4, 2, "7,x"));
                    foreach (ucTable t in tables) Click(t, "OK");
                    // Pumps until no MDI child holds a ucTable, which means that OK has closed all
                    // three windows.
                    Assert.True(Ui.Pump(() => !main.MdiChildren.Any(f => f.Controls[0] is ucTable)));

                    // This time the polar is opened from a ccSingleVar widget named "Polar"
                    // instead of the DynLocals entry.
                    tables = new[] { Open(main, "ccSingleVar", "Upwash"), Open(main, "ccSingleVar", "Polar"), Open(main, "ccSingleVar", "Targets") };
                    Assert.True(Ui.Pump(() => (string)Grid(tables[0]).Rows[3].Cells[1].Value == "3.5"
                        && (string)Grid(tables[1]).Rows[4].Cells[3].Value == "9.3" && (string)Grid(tables[2]).Rows[2].Cells[1].Value == "6.6"));
                    Assert.Equal("7.4", Grid(tables[1]).Rows[4].Cells[2].Value);

                    // A long 2D column and a long WTP line, whose interpolations pass 65535 bytes of text, are drawn whole.
                    tables[0].DecodeResponse("table", "TWA\t6\n" + string.Join("\n", Enumerable.Range(0, 600).Select(i => i + "\t" + i % 7 + ".125")));
                    Assert.Equal(5990, Curve(tables[0], 1, 0).Count);
                    // One WTP line: TWS 6 followed by 300 BSP/TWA pairs, where BSP cycles through
                    // i % 7 + ".125" and TWA is i.
                    tables[2].DecodeResponse("table", "TWS\tBSP\tTWA\n6\t" + string.Join("\t", Enumerable.Range(0, 300).Select(i => i % 7 + ".125\t" + i)));
                    Assert.Equal(6000, Curve(tables[2], 1, 0).Count);
                });
        }
    }
}
