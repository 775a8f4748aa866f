/*
 * OnLoad settles the variable's type and sends get.buffer under the id "table"; DecodeResponse
 * passes the reply with that id to ShowTable, which fills the grid and records how many fields
 * each line had. TableText turns the grid back into tab- and newline-separated text using those
 * counts, and that text feeds both DrawChart and the reload.buffer command sent on OK. DrawChart
 * rebuilds the whole chart after loading, after each committed cell change and when the
 * interpolation changes, while myLoading keeps the cell-change handler from redrawing during
 * ShowTable's fill.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ZedGraph;

namespace LorroZa
{
    /// <summary>
    /// The table of a calculation variable (SpCurve1DVar, SpDynXCurve1DVar, SpCurve2DVar, SpPolarVar,
    /// SpWtpTableVar), named like the window and typed by its entry in FMng.CalcMng. The table comes
    /// from the server ("get.buffer"), is edited in a grid and goes back on OK ("reload.buffer", then
    /// "save"). The chart draws its points and their interpolated curves through the chart series;
    /// polar and WTP tables are drawn as polar diagrams.
    /// </summary>
    public class ucTable : ucItem
    {
        // Interpolated points per gap between two points of the table
        private const int XFactor = 10;
        private static readonly Color[] myColors = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple, Color.Brown };

        private DataGridView myGrid;
        private ZedGraphControl myChart;
        private ComboBox cmbInterpolation;
        /// <summary>
        /// Field count of each table line, so that TableText writes back only the cells a line
        /// really had and never the padding cells of shorter rows; it is empty until ShowTable
        /// runs.
        /// </summary>
        private int[] myFieldCounts = new int[0];
        /// <summary>
        /// Chooses the drawing branch in DrawChart and decides IsPolar; it is set in OnLoad.
        /// </summary>
        private string myType;
        /// <summary>
        /// True only while ShowTable fills the grid, so that setting each cell does not trigger a
        /// redraw.
        /// </summary>
        private bool myLoading;

        public ucTable(VelnonorUC fi)
            : base(fi)
        {
            InitTable();
        }

        public ucTable(VelnonorUC fi, VelnonorItem baseItem)
            : base(fi)
        {
            // The properties are set before InitTable builds the controls.
            UCProperties = baseItem;
            InitTable();
        }

        private void InitTable()
        {
            myGrid = new DataGridView();
            myGrid.Dock = DockStyle.Top;
            myGrid.AllowUserToAddRows = false;
            myGrid.AllowUserToDeleteRows = false;
            myGrid.ColumnHeadersVisible = false;
            myGrid.RowHeadersVisible = false;
            myGrid.CellValidating += new DataGridViewCellValidatingEventHandler(myGrid_CellValidating);
            myGrid.CellValueChanged += new DataGridViewCellEventHandler(myGrid_CellValueChanged);

            myChart = new ZedGraphControl();
            myChart.Dock = DockStyle.Fill;
            myChart.GraphPane.XAxis.Title.Text = "";
            myChart.GraphPane.YAxis.Title.Text = "";

            Panel bar = new Panel();
            bar.Dock = DockStyle.Bottom;
            bar.Height = 34;
            cmbInterpolation = new ComboBox();
            cmbInterpolation.DropDownStyle = ComboBoxStyle.DropDownList;
            // The index is the series' Interpolation: 0 linear, 1 spline, 2 polar.
            cmbInterpolation.Items.AddRange(new object[] { "Linear", "Spline", "Polar" });
            cmbInterpolation.SelectedIndex = 0;
            cmbInterpolation.SelectedIndexChanged += new EventHandler(cmbInterpolation_SelectedIndexChanged);
            cmbInterpolation.SetBounds(6, 6, 120, 22);
            Button btOK = new Button();
            btOK.Text = "OK";
            btOK.SetBounds(360, 4, 90, 26);
            btOK.Click += new EventHandler(btOK_Click);
            Button btCancel = new Button();
            btCancel.Text = "Cancel";
            btCancel.SetBounds(460, 4, 90, 26);
            btCancel.Click += new EventHandler(btCancel_Click);
            bar.Controls.AddRange(new Control[] { cmbInterpolation, btOK, btCancel });

            Controls.Add(myChart);
            Controls.Add(myGrid);
            Controls.Add(bar);
            Size = new Size(560, 520);
        }

        public override void OnLoad()
        {
            base.OnLoad();
            // The parent's item type is the fallback when CalcMng has no sub-child named like this
            // window.
            myType = UCParent.ItemType;
            VelnonorItem fi = FMng.CalcMng.FindSubChild(UCName);
            if (fi != null) myType = fi.ItemType;
            // Only this id is handled by DecodeResponse, so the reply comes back into ShowTable.
            FMng.FComm.SendCommand(UCName, "table", "VELNONOR.4." + UCName + ".get.buffer");
        }

        public override void DecodeResponse(string strId, string strResponse)
        {
            // Replies to the "reload" and "save" commands sent on OK are ignored.
            if (strId == "table") ShowTable(strResponse);
        }

        #region Table
        /// <summary>
        /// One grid row per line, one cell per tab-separated field; only numbers can be edited.
        /// </summary>
        private void ShowTable(string strTable)
        {
            // A trailing newline yields an empty last line; it becomes a row with one read-only
            // empty cell, and TableText writes it back as an empty line, which keeps the trailing
            // newline.
            string[] lines = strTable.Split('\n');
            myLoading = true;
            myGrid.Rows.Clear();
            myFieldCounts = new int[lines.Length];
            // The column count is that of the widest line and is at least 1: for the lines
            // "x\t1\t2" and "y\t3" it is 3, and the second row gets a padded third cell.
            int iColumns = 1;
            for (int i = 0; i < lines.Length; i++)
                iColumns = Math.Max(iColumns, lines[i].Split('\t').Length);
            myGrid.ColumnCount = iColumns;
            for (int j = 0; j < iColumns; j++) myGrid.Columns[j].Width = 56;
            for (int i = 0; i < lines.Length; i++)
            {
                string[] fields = lines[i].Split('\t');
                myFieldCounts[i] = fields.Length;
                DataGridViewRow row = myGrid.Rows[myGrid.Rows.Add()];
                for (int j = 0; j < iColumns; j++)
                {
                    row.Cells[j].Value = j < fields.Length ? fields[j] : "";
                    // Padding cells and cells that do not parse as numbers (labels, keys such as
                    // "TWS") are read-only and greyed; a numeric header key stays editable.
                    row.Cells[j].ReadOnly = j >= fields.Length || !IsNumber(fields[j]);
                    if (row.Cells[j].ReadOnly) row.Cells[j].Style.BackColor = SystemColors.Control;
                }
            }
            // The grid's height is the row count times the row height plus 20 pixels, capped at
            // 200, and the chart fills what is left.
            myGrid.Height = Math.Min(lines.Length * myGrid.RowTemplate.Height + 20, 200);
            // myLoading is cleared before the single explicit redraw of the freshly loaded table.
            myLoading = false;
            DrawChart();
        }

        private string TableText()
        {
            string[] lines = new string[myFieldCounts.Length];
            for (int i = 0; i < lines.Length; i++)
            {
                string[] fields = new string[myFieldCounts[i]];
                for (int j = 0; j < fields.Length; j++)
                    fields[j] = Convert.ToString(myGrid.Rows[i].Cells[j].Value);
                lines[i] = string.Join("\t", fields);
            }
            return string.Join("\n", lines);
        }

        private bool IsNumber(string strValue)
        {
            double d;
            // The separators accepted are those of FMng.Format, the same provider the grid check
            // uses.
            return double.TryParse(strValue, NumberStyles.Float, FMng.Format, out d);
        }

        private void myGrid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            DataGridViewCell cell = myGrid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            cell.ErrorText = "";
            // Read-only cells are never checked; for any other cell, setting e.Cancel keeps the
            // editor on the bad value until it is corrected or the edit is cancelled.
            if (cell.ReadOnly || IsNumber(Convert.ToString(e.FormattedValue))) return;
            cell.ErrorText = "Not a number";
            FMng.StatusMsg(UCName, "Not a number: " + e.FormattedValue);
            e.Cancel = true;
        }

        private void myGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!myLoading) DrawChart();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // EndEdit fails when the cell being edited does not validate, so a pending non-number
            // stops anything from being sent.
            if (!myGrid.EndEdit()) return;
            // The whole table text follows the command after a space; both commands are queued in
            // this order, and the window closes without waiting for either reply.
            FMng.FComm.SendCommand(UCName, "reload", "VELNONOR.4." + UCName + ".reload.buffer " + TableText());
            FMng.FComm.SendCommand(UCName, "save", "VELNONOR.4." + UCName + ".save");
            CloseControl(DialogResult.OK);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            CloseControl(DialogResult.Cancel);
        }
        #endregion

        #region Chart
        private void cmbInterpolation_SelectedIndexChanged(object sender, EventArgs e)
        {
            DrawChart();
        }

        /// <summary>
        /// 1D curves: x on the first line, y on the second. 2D curves and polars: a header of column
        /// keys, then lines "key values...", one curve per column. WTP tables: a header, then lines
        /// "TWS y x y x ...", one curve per line, and one line per (y, x) column across the TWS.
        /// </summary>
        private void DrawChart()
        {
            GraphPane pane = myChart.GraphPane;
            // The chart is rebuilt from scratch from the grid text on every call.
            pane.CurveList.Clear();
            pane.Title.Text = UCName;
            string strTable = TableText();
            string[] lines = strTable.Split('\n');
            // An error from a malformed table, such as a line shorter than the header in Column,
            // is shown in the status bar; the series added before the failure stay drawn.
            try
            {
                switch (myType)
                {
                    case "SpCurve2DVar":
                    case "SpPolarVar":
                        // The first line holds the keys, with keys[0] being the corner field, so a
                        // header of three fields gives two curves, coloured 0 and 1.
                        string[] keys = lines[0].Split('\t');
                        for (int j = 1; j < keys.Length; j++)
                        {
                            VelnonorChartSerie points = new VelnonorChartSerie(UCName, UCParent, 1);
                            // The row keys (column 0) serve as x and column j as y, in the same
                            // two-line form a 1D curve uses.
                            points.AddPoints(Column(lines, 0) + "\n" + Column(lines, j));
                            VelnonorInterpSerie curve = NewCurve(new Velnonor2DInterpVertSerie(UCName, UCParent));
                            curve.AddPoints(strTable, j, XFactor);
                            AddSeries(keys[j], points, curve, j - 1);
                        }
                        break;
                    case "SpWtpTableVar":
                        for (int i = 1; i < lines.Length; i++)
                        {
                            VelnonorChartSerie points = new VelnonorChartSerie(UCName, UCParent, 1);
                            points.AddWtpPoints(lines[i]);
                            VelnonorInterpSerie curve = NewCurve(new VelnonorWtpInterpSerie(UCName, UCParent));
                            curve.AddPoints(lines[i], XFactor);
                            AddSeries("TWS " + lines[i].Split('\t')[0], points, curve, i - 1);
                        }
                        // Header fields are taken in (y, x) pairs from index 1; a header of 5
                        // fields gives j = 1 and 3, and a lone final field is skipped.
                        for (int j = 1; j + 1 < lines[0].Split('\t').Length; j += 2)
                            AddWtpColumn(strTable, j);
                        break;
                    default:
                        // Any type not named above, including an empty one, is drawn as a 1D
                        // curve.
                        VelnonorChartSerie knots = new VelnonorChartSerie(UCName, UCParent, 1);
                        knots.AddPoints(strTable);
                        VelnonorInterpSerie line = NewCurve(new Velnonor1DInterpSerie(UCName, UCParent));
                        line.AddPoints(strTable, XFactor);
                        AddSeries(UCName, knots, line, 0);
                        break;
                }
            }
            catch (Exception exc)
            {
                FMng.StatusMsg(UCName, exc.Message);
            }
            myChart.AxisChange();
            myChart.Invalidate();
        }

        private bool IsPolar
        {
            get { return myType == "SpPolarVar" || myType == "SpWtpTableVar"; }
        }

        private static string Column(string[] lines, int iCol)
        {
            // The header line is skipped, so a table of a single line returns an empty string; a
            // line with too few fields throws here.
            string[] values = new string[lines.Length - 1];
            for (int i = 1; i < lines.Length; i++)
                values[i - 1] = lines[i].Split('\t')[iCol];
            return string.Join("\t", values);
        }

        private VelnonorInterpSerie NewCurve(VelnonorInterpSerie curve)
        {
            // The combo index is copied before any point is added to the curve.
            curve.Interpolation = cmbInterpolation.SelectedIndex;
            return curve;
        }

        private void AddSeries(string strLabel, VelnonorChartSerie points, VelnonorChartSerie curve, int iColor)
        {
            GraphPane pane = myChart.GraphPane;
            // Colours cycle through the six entries, so iColor 7 gives Red.
            Color color = myColors[iColor % myColors.Length];
            // The polar transform is applied point by point, and only for polar and WTP tables.
            for (int i = 0; IsPolar && i < points.PointList.Count; i++) points.PolarTransform(i);
            for (int i = 0; IsPolar && i < curve.PointList.Count; i++) curve.PolarTransform(i);
            // The points go in first and the curve last, so the label below lands on the
            // interpolated curve.
            points.AddSerieToChart(pane, color, false);
            curve.AddSerieToChart(pane, color, true);
            pane.CurveList[pane.CurveList.Count - 1].Label.Text = strLabel;
        }

        /// <summary>
        /// The (y, x) pair at fields iCol and iCol + 1 of every line, interpolated across the TWS.
        /// </summary>
        private void AddWtpColumn(string strTable, int iCol)
        {
            // Two vertical interpolations run across the TWS lines, one for field iCol and one for
            // iCol + 1.
            VelnonorInterpSerie y = NewCurve(new VelnonorWtpInterpVertSerie(UCName, UCParent));
            VelnonorInterpSerie x = NewCurve(new VelnonorWtpInterpVertSerie(UCName, UCParent));
            y.AddPoints(strTable, iCol, XFactor);
            x.AddPoints(strTable, iCol + 1, XFactor);
            VelnonorChartSerie column = new VelnonorChartSerie(UCName, UCParent, 0);
            // Point i pairs x's interpolated value with y's, and the count is limited by the
            // shorter of the two series.
            for (int i = 0; i < x.PointList.Count && i < y.PointList.Count; i++)
            {
                column.AddPoint(x.PointList[i].Y, y.PointList[i].Y);
                column.PolarTransform(i);
            }
            column.AddSerieToChart(myChart.GraphPane, Color.Gray, false);
        }
        #endregion
    }
}
