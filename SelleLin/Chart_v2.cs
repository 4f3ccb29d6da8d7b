/*
 * Wraps a WinForms Chart to give mouse-wheel zoom centred on the cursor, a live cursor readout,
 * and an optional right-click menu that copies the cursor X value into caller-supplied labels.
 * chartInit, run by the constructor, stores the chart, hooks MouseWheel and MouseMove, and sets up
 * zooming on both axes. MouseMove records MouseX/MouseY, which the wheel zoom and the menu
 * handlers later read. Static templates build styled line series, and DisplayCal and ToDataTable
 * turn a calibration table's points into Distance/Signal/SNR data, either as direct points or
 * through data binding. Other methods add and remove series, set axis ranges, reset or set zoom,
 * enlarge one marker, and scan all series for their extents.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using System.Data;

namespace SelleLin
{
    public class clsChart_v2
    {
        /// <summary>
        /// Chart that every instance method except the DisplayCal overloads works on; those take
        /// their own chart argument.
        /// </summary>
        Chart chart;
        Label lblMousePosition = null;
        /// <summary>
        /// Last cursor position in axis units, written only by chart_MouseMove; it stays 0 until
        /// the mouse first moves over the chart.
        /// </summary>
        double MouseX, MouseY;
        /// <summary>
        /// Each of these four labels receives MouseX when its matching calScan menu item is
        /// clicked; left null, that click does nothing.
        /// </summary>
        public Label NearLinStart = null;
        public Label NearLinEnd = null;
        public Label FarLinStart = null;
        public Label FarLinEnd = null;
        public  clsChart_v2(Chart cht, Label lblMousePos = null, E_ContextMenu Econtext = E_ContextMenu.none)
        {
            chartInit(cht,lblMousePos,Econtext);
        }

        /// <summary>
        /// Line series on "ChartArea1"/"Legend1" with a 2px border and size-4 circle markers; it
        /// binds to no data columns, so points must be added directly.
        /// </summary>
        public static Series TemplateCalScan(string name, Color color, ChartDashStyle style = ChartDashStyle.Solid)
        {
            Series ser = new Series(name);
            ser.BorderColor = color;
            ser.BorderWidth = 2;
            ser.ChartArea = "ChartArea1";
            ser.ChartType = SeriesChartType.Line;
            ser.BorderDashStyle = style;
            ser.Color = color;
            ser.Legend = "Legend1";
            ser.MarkerColor = color;
            ser.MarkerStyle = MarkerStyle.Circle;
            ser.MarkerSize = 4;
            ser.XValueType = ChartValueType.Double;
            ser.YValueType = ChartValueType.Double;
            return ser;
        }
        /// <summary>
        /// Same look as TemplateCalScan, but hidden from the legend and pre-bound to the
        /// Distance/Signal columns so it can be filled by Chart.DataBind.
        /// </summary>
        public static Series TemplateCal(string name, Color color, ChartDashStyle style = ChartDashStyle.Solid)
        {
            Series ser = new Series(name);
            ser.BorderColor = color;
            ser.BorderWidth = 2;
            ser.ChartArea = "ChartArea1";
            ser.ChartType = SeriesChartType.Line;
            ser.BorderDashStyle = style;
            ser.Color = color;
            ser.Legend = "Legend1";
            ser.MarkerColor = color;
            ser.MarkerStyle = MarkerStyle.Circle;
            ser.MarkerSize = 4;
            ser.XValueType = ChartValueType.Double;
            ser.YValueType = ChartValueType.Double;
            ser.XValueMember = "Distance";
            ser.YValueMembers = "Signal";
            ser.IsVisibleInLegend = false;
            return ser;
        }
        /// <summary>
        /// Scope traces are always solid and have no markers, unlike the two calibration templates.
        /// </summary>
        public static Series TemplateScope(string name, Color color)
        {
            Series ser = new Series(name);
            ser.BorderColor = color;
            ser.BorderWidth = 2;
            ser.ChartArea = "ChartArea1";
            ser.ChartType = SeriesChartType.Line;
            ser.BorderDashStyle = ChartDashStyle.Solid;
            ser.Color = color;
            ser.Legend = "Legend1";
            ser.MarkerColor = color;
            ser.MarkerStyle = MarkerStyle.None;
            ser.MarkerSize = 2;
            ser.XValueType = ChartValueType.Double;
            ser.YValueType = ChartValueType.Double;
            return ser;
        }
        /// <summary>
        /// Needs at least one chart area, because every setting here goes to ChartAreas[0];
        /// existing series are cleared first.
        /// </summary>
        public void chartInit(Chart cht, Label lblMousePos = null, E_ContextMenu context= E_ContextMenu.none)
        {
            chart = cht;
            lblMousePosition = lblMousePos;
            cht.Series.Clear();
            cht.ChartAreas[0].AxisX.Minimum = 0;
            cht.MouseWheel += chart_MouseWheel;
            cht.MouseMove += chart_MouseMove;

            // Both axes are zoomable with small-step scroll buttons; MinSize 0 puts no lower limit
            // on the zoomed span.
            cht.ChartAreas[0].CursorX.AutoScroll = true;
            cht.ChartAreas[0].AxisX.ScaleView.Zoomable = true;
            cht.ChartAreas[0].AxisX.ScrollBar.ButtonStyle = ScrollBarButtonStyles.SmallScroll;
            cht.ChartAreas[0].AxisX.ScaleView.MinSize = 0;
            cht.ChartAreas[0].AxisX.IsMarginVisible = false;
            cht.ChartAreas[0].CursorY.AutoScroll = true;
            cht.ChartAreas[0].AxisY.ScaleView.Zoomable = true;
            cht.ChartAreas[0].AxisY.ScrollBar.ButtonStyle = ScrollBarButtonStyles.SmallScroll;
            cht.ChartAreas[0].AxisY.ScaleView.MinSize = 0;
            cht.ChartAreas[0].AxisY.IsMarginVisible = false;


            cht.ContextMenu = null;
            // Only calScan builds a menu: four items, each writing the current MouseX into one of
            // the four public labels.
            switch (context)
            {
                case E_ContextMenu.none:
                    cht.ContextMenu = null;
                    break;

                case E_ContextMenu.calScan:
                    ContextMenu cMenu = new ContextMenu();
                    cMenu.MenuItems.Add(  "Near Start",new EventHandler(NearLinStartToolStripMenuItem_Click));
                    cMenu.MenuItems.Add(  "Near End",new EventHandler(NearLinEndToolStripMenuItem_Click));
                    cMenu.MenuItems.Add(  "Far Start", new EventHandler(FarLinStartToolStripMenuItem_Click));
                    cMenu.MenuItems.Add(  "Far End", new EventHandler(FarLinEndToolStripMenuItem_Click));
                    cht.ContextMenu = cMenu;
                    break;
            }
            // Cursor positions snap to 0.001, so MouseX/MouseY carry three decimals, matching the
            // readout format and the rounding in ChartSpanZoom.
            cht.ChartAreas[0].CursorX.Interval = 0.001;
            cht.ChartAreas[0].CursorY.Interval = 0.001;
        }
        private void chart_MouseWheel(object sender, MouseEventArgs e)
        {
            // One standard wheel notch is 120, so a notch gives +1 forward or -1 back; integer
            // division turns a partial delta such as 60 into 0, which leaves the view unchanged.
            int Ddelta = e.Delta / 120;
            // Shift alone keeps the X span and Ctrl alone keeps the Y span; because these are
            // equality tests, Shift+Ctrl together locks neither axis.
            bool lockX = Control.ModifierKeys == Keys.Shift;
            bool lockY = Control.ModifierKeys == Keys.Control;

            ChartSpanZoom(Ddelta, MouseX, MouseY, lockX, lockY);
        }
        /// <summary>
        /// Shrinks or grows the view on each side in proportion to where the focus lies, so the
        /// focus keeps its place on screen. Example: view 0..10, focus 2, Zdelta 1 gives fX 0.2 and
        /// Zpcnt 0.1, so min rises by 0.2 and max falls by 0.8, giving 0.2..9.2, where 2 is still
        /// 20% across.
        /// </summary>
        private void ChartSpanZoom(int Zdelta, double focusX, double focusY, bool lockX, bool lockY)
        {
            double xViewMin; double xViewMax;
            double yViewMin; double yViewMax;

            // A zoomed axis reports its view as Position plus Size; an unzoomed one uses the full
            // axis limits.
            if (chart.ChartAreas[0].AxisX.ScaleView.IsZoomed)
            {
                xViewMin = chart.ChartAreas[0].AxisX.ScaleView.Position;
                xViewMax = chart.ChartAreas[0].AxisX.ScaleView.Size + xViewMin;
            }
            else
            {
                xViewMin = chart.ChartAreas[0].AxisX.Minimum;
                xViewMax = chart.ChartAreas[0].AxisX.Maximum;
            }
            if (chart.ChartAreas[0].AxisY.ScaleView.IsZoomed)
            {
                yViewMin = chart.ChartAreas[0].AxisY.ScaleView.Position;
                yViewMax = chart.ChartAreas[0].AxisY.ScaleView.Size + yViewMin;
            }
            else
            {
                yViewMin = chart.ChartAreas[0].AxisY.Minimum;
                yViewMax = chart.ChartAreas[0].AxisY.Maximum;
            }

            double rngX = xViewMax - xViewMin;
            double rngY = yViewMax - yViewMin;
            double fX = (focusX - xViewMin) / rngX;
            double fY = (focusY - yViewMin) / rngY;

            // A focus outside the view, for example before the mouse has entered the plot, falls
            // back to the centre.
            if (fX > 1 || fX < 0) fX = .5;
            if (fY > 1 || fY < 0) fY = .5;

            // Each notch is worth 10% of the span; negative values widen the view instead.
            if (Zdelta > 100) Zdelta = 100;
            if (Zdelta < -100) Zdelta = -100;
            double Zpcnt = 0.1 * Zdelta;

            // A zero span makes both offsets zero, so a locked axis keeps its view apart from the
            // clamping below.
            if (lockX == true) rngX = 0;
            if (lockY == true) rngY = 0;

            // Offsets are rounded to three decimals, matching the 0.001 cursor interval.
            xViewMin = xViewMin + Math.Round(rngX * Zpcnt * fX, 3);
            xViewMax = xViewMax - Math.Round(rngX * Zpcnt * (1 - fX), 3);
            yViewMin = yViewMin + Math.Round(rngY * Zpcnt * fY, 3);
            yViewMax = yViewMax - Math.Round(rngY * Zpcnt * (1 - fY), 3);
            ChartArea area = chart.ChartAreas[0];
            // Zooming out cannot pass the axis limits. Example: view 0..10, focus 2, Zdelta -1
            // gives -0.2..10.8, which is clamped to 0..10.
            if (xViewMin < area.AxisX.Minimum) xViewMin = area.AxisX.Minimum;
            if (xViewMax > area.AxisX.Maximum) xViewMax = area.AxisX.Maximum;
            if (yViewMin < area.AxisY.Minimum) yViewMin = area.AxisY.Minimum;
            if (yViewMax > area.AxisY.Maximum) yViewMax = area.AxisY.Maximum;

            chart.ChartAreas[0].AxisX.ScaleView.Zoom(xViewMin, xViewMax);
            chart.ChartAreas[0].AxisY.ScaleView.Zoom(yViewMin, yViewMax);
            // The scroll buttons step by 1% of the new view.
            chart.ChartAreas[0].AxisX.ScaleView.SmallScrollSize = (xViewMax - xViewMin) / 100;
            chart.ChartAreas[0].AxisY.ScaleView.SmallScrollSize = (yViewMax - yViewMin) / 100;
        }
        /// <summary>
        /// Removes every series and resets both axes to 0..1 through AxisRange.
        /// </summary>
        public void ClearChart()
        {
            while (chart.Series.Count > 0) chart.Series.RemoveAt(0);
            this.AxisRange(0, 1, 0, 1);
        }
        /// <summary>
        /// Reversed bounds are swapped and an empty range is widened to width 1, so (5, 5) becomes
        /// 5..6; Invalidate makes the chart repaint with the new limits.
        /// </summary>
        public void AxisRange(double Xmin, double Xmax, double Ymin, double Ymax)
        {
            if (Xmin > Xmax) clsUtil2.swap(ref Xmin, ref Xmax);
            if (Ymin > Ymax) clsUtil2.swap(ref Ymin, ref Ymax);
            if (Xmin == Xmax) Xmax = Xmin + 1;
            if (Ymin == Ymax) Ymax = Ymin + 1;
            chart.ChartAreas[0].AxisX.Minimum = Xmin;
            chart.ChartAreas[0].AxisX.Maximum = Xmax;
            chart.ChartAreas[0].AxisY.Minimum = Ymin;
            chart.ChartAreas[0].AxisY.Maximum = Ymax;
            chart.Invalidate();
        }

        /// <summary>
        /// The column names match TemplateCal's bound members and dgvTemplateCal. Distance is
        /// converted to the requested unit through ToDbl, and SNR is stored as uint.
        /// </summary>
        public System.Data.DataTable ToDataTable(clsUOMv3.E_UOM uom,clsDMSv3.CalTable ct)
        {
            //Build the DataTable
            DataTable table = new DataTable("CalTable");
            DataRow row;

            //Build the header
            table.Columns.Add("Distance", typeof(double));
            table.Columns.Add("Signal", typeof(double));
            table.Columns.Add("SNR", typeof(uint));

            //Build and add the lines
            if (ct.Pnts != null)
            {
                for (int i = 0; i < ct.Pnts.Length; i++)
                {
                    row = table.NewRow();
                    row["Distance"] = ct.Pnts[i].Distance.ToDbl(uom);
                    row["Signal"] = ct.Pnts[i].signal;
                    row["SNR"] = ct.Pnts[i].snr;
                    table.Rows.Add(row);
                }
            }
            return table;
        }

        /// <summary>
        /// Works on the chart it is given, not the stored one. Series are cleared first, so a table
        /// that fails ValidData(24, true) leaves an empty chart and the text controls unchanged.
        /// </summary>
        public void DisplayCal(clsUOMv3.E_UOM uom,clsDMSv3.CalTable ct, Chart cht, Control txtGain, Control txtRCgain=null,
                Control txtSlot = null,Control txtDescr = null, Control txtCh = null)
        {
            cht.Series.Clear();
            if(!ct.ValidData(24, true))return;
            Series serSignal = clsChart_v2.TemplateCal("Signal", clsUtil2.Colors.Red, ChartDashStyle.Solid);
            Series serSNR = clsChart_v2.TemplateCal("SNR", clsUtil2.Colors.Green, ChartDashStyle.Solid);
            if (ct.Pnts != null)
            {
                for (int i = 0; i < ct.Pnts.Length; i++)
                {
                    // Points are added directly instead of bound, and both series use the same
                    // unit-converted distance as X; SNR is cast to double for the Y value.
                    serSignal.Points.AddXY(ct.Pnts[i].Distance.ToDbl(uom), ct.Pnts[i].signal);
                    serSNR.Points.AddXY(ct.Pnts[i].Distance.ToDbl(uom), (double)ct.Pnts[i].snr);
                }
            }
            cht.Series.Add(serSignal);
            cht.Series.Add(serSNR);
            // Each text control is optional and is only written when supplied.
            if(txtGain != null)txtGain.Text = ct.Gain.ToString();
            if(txtRCgain != null)txtRCgain.Text = ct.RCgain.ToString();
            if(txtSlot != null)txtSlot.Text = ct.slot.ToString();
            if(txtDescr != null)txtDescr.Text = ct.descr;
            if(txtCh != null)txtCh.Text= ct.channel.ToString();

        }
        /// <summary>
        /// Data-bound version: the table behind dtUOM must have Distance, Signal and SNR columns.
        /// The SNR series overrides its Y member from the template default. Unlike the other
        /// overload, it makes no validity check before binding.
        /// </summary>
        public void DisplayCal(clsDMSv3.clsDTUOM dtUOM, Chart cht, Control txtGain, Control txtRCgain=null,
            Control txtSlot = null,Control txtDescr = null, Control txtCh = null)
        {
            cht.Series.Clear();
            cht.DataSource = dtUOM.Dt;


            Series serSignal = clsChart_v2.TemplateCal("Signal", clsUtil2.Colors.Red, ChartDashStyle.Solid);
            serSignal.XValueMember = "Distance";
            serSignal.YValueMembers = "Signal";

            Series serSNR = clsChart_v2.TemplateCal("SNR", clsUtil2.Colors.Green, ChartDashStyle.Solid);
            serSNR.XValueMember = "Distance";
            serSNR.YValueMembers = "SNR";

            cht.Series.Add(serSignal);
            cht.Series.Add(serSNR);

            // DataBind reads the rows of the DataSource set above into both series.
            cht.DataBind();

            if(txtGain != null)txtGain.Text = dtUOM.CalGain.ToString();
            if(txtRCgain != null)txtRCgain.Text = dtUOM.CalRCgain.ToString();
            if(txtSlot != null)txtSlot.Text = dtUOM.slot.ToString();
            if(txtDescr != null)txtDescr.Text = dtUOM.descr;
            if(txtCh != null)txtCh.Text= dtUOM.channel.ToString();

        }

        public void AddSeries(System.Windows.Forms.DataVisualization.Charting.Series ser)
        {
            // Null, empty and unnamed series are skipped silently; IsXValueIndexed is still
            // cleared on an empty or unnamed one before it is rejected.
            if (ser == null) return;
            ser.IsXValueIndexed = false;  //Needed for X scroll bar to work properly.
            if (ser.Points.Count() < 1) return;
            if (ser.Name == "") return;
            chart.Series.Add(ser);
        }
        public void AddSeries(System.Windows.Forms.DataVisualization.Charting.Series[] serA)
        {
            // Each element goes through the single-series overload, so its skip rules apply to
            // every entry.
            if (serA == null) return;
            foreach (Series ser in serA) AddSeries(ser);
        }
        public bool DelSeries(string SerName)  //Returns True if Series named "SerName" is found and deleted
        {
            Series ser = null;
            // The scan keeps the last series with a matching name, and only that one is removed.
            foreach (Series s in chart.Series)
            {
                if (s.Name == SerName) ser = s;
            }
            if (ser == null)
            {
                return false;
            }
            else
            {
                chart.Series.Remove(ser);
                return true;
            }
        }

        /// <summary>
        /// ZoomReset undoes one step of the view's zoom history at a time, so each axis loops until
        /// no zoom remains.
        /// </summary>
        public void ZoomFull()
        {
            while (chart.ChartAreas[0].AxisX.ScaleView.IsZoomed) chart.ChartAreas[0].AxisX.ScaleView.ZoomReset();
            while (chart.ChartAreas[0].AxisY.ScaleView.IsZoomed) chart.ChartAreas[0].AxisY.ScaleView.ZoomReset();
        }
        /// <summary>
        /// Sets the view as given, with none of the ordering or axis-limit clamping that
        /// ChartSpanZoom applies.
        /// </summary>
        public void Zoom(double Xmin, double Xmax, double Ymin, double Ymax)
        {
            chart.ChartAreas[0].AxisX.ScaleView.Zoom(Xmin, Xmax);
            chart.ChartAreas[0].AxisY.ScaleView.Zoom(Ymin, Ymax);
        }

        public bool CirclePnt(string SerName, int Index, bool CircleOn)//Circles a data point. Returns True if Series found and Index valid
        {

            Series ser = null;
            foreach (Series s in chart.Series)
            {
                if (s.Name == SerName) ser = s;
            }
            if (ser == null)
            {
                return false;
            }
            else
            {
                // Valid indexes run from 0 to Count-1. The un-circled size of 4 matches the marker
                // size set by the calibration templates.
                if (Index < 0 || Index > chart.Series[SerName].Points.Count() - 1) return false;
                else
                {
                    if (CircleOn) chart.Series[SerName].Points[Index].MarkerSize = 10; //enlarge the marker so it will be shown as "circled"
                    else chart.Series[SerName].Points[Index].MarkerSize = 4;
                    return true;
                }
            }
        }
        /// <summary>
        /// Starts inverted, with the maxima at MinValue and the minima at MaxValue, so the first
        /// point replaces them. If the chart has no points, Xmin stays greater than Xmax, which
        /// callers can test for.
        /// </summary>
        public class MinMaxPtsRtn
        {
            public double Xmax = double.MinValue;
            public double Ymax = double.MinValue;
            public double Xmin = Double.MaxValue;
            public double Ymin = Double.MaxValue;
            public MinMaxPtsRtn()
            {

            }
        }
        
        /// <summary>
        /// Series with no points are skipped, and only the first Y value of each point is compared.
        /// </summary>
        public MinMaxPtsRtn MinMaxPts()  //Return the +/- max/min values of all points loaded in the Chart
        {
            MinMaxPtsRtn Rtn = new MinMaxPtsRtn();
            double X; double Y;

            foreach (Series ser in chart.Series)
            {
                if (ser.Points.Count() == 0) continue;
                X = ser.Points.Max(o => o.XValue);
                Y = ser.Points.Max(o => o.YValues[0]);
                if (X > Rtn.Xmax) Rtn.Xmax = X;
                if (Y > Rtn.Ymax) Rtn.Ymax = Y;
                X = ser.Points.Min(o => o.XValue);
                Y = ser.Points.Min(o => o.YValues[0]);
                if (X < Rtn.Xmin) Rtn.Xmin = X;
                if (Y < Rtn.Ymin) Rtn.Ymin = Y;
            }
            return Rtn;
        }

        private void chart_MouseMove(object sender, MouseEventArgs e)
        {

            // Both cursor lines are made transparent, so the cursor tracks the mouse without
            // drawing lines.
            chart.ChartAreas[0].CursorX.LineColor = Color.Transparent;
            chart.ChartAreas[0].CursorY.LineColor = Color.Transparent;
            // The second argument keeps the cursor inside the plot area; any exception is ignored,
            // and the previous cursor position is then read below.
            try
            {
                chart.ChartAreas[0].CursorX.SetCursorPixelPosition(new Point(e.X, e.Y), true);
                chart.ChartAreas[0].CursorY.SetCursorPixelPosition(new Point(e.X, e.Y), true);
            }
            catch (Exception)
            {
            }
            MouseX = chart.ChartAreas[0].CursorX.Position;
            MouseY = chart.ChartAreas[0].CursorY.Position;
            // Three decimals with thousands separators, so 1234.5 is shown as "1,234.500".
            string Xstr = MouseX.ToString("###,##0.000");
            string Ystr = MouseY.ToString("###,##0.000");
            if(lblMousePosition != null)lblMousePosition.Text = "X:" + Xstr + "  Y:" + Ystr;
            // Focus is taken so that wheel events, which go to the focused control, reach
            // chart_MouseWheel.
            chart.Focus();
        }

        private void NearLinStartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Two decimals with separators, so an X of 1234.567 is written as "1,234.57".
            if (NearLinStart != null) NearLinStart.Text = MouseX.ToString("#,##0.00");
        }

        private void NearLinEndToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (NearLinEnd != null) NearLinEnd.Text = MouseX.ToString("#,##0.00");
        }

        private void FarLinStartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FarLinStart != null) FarLinStart.Text = MouseX.ToString("#,##0.00");
        }

        private void FarLinEndToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FarLinEnd != null) FarLinEnd.Text = MouseX.ToString("#,##0.00");
        }

        /// <summary>
        /// Expects the columns built by ToDataTable: Distance is shown to six significant digits,
        /// Signal to six decimals, and SNR as a whole number.
        /// </summary>
        public static void dgvTemplateCal(DataGridView dgv)
        {
            dgv.Columns["Distance"].DefaultCellStyle.Format = "G6";
            dgv.Columns["Signal"].DefaultCellStyle.Format = "F6";
            dgv.Columns["SNR"].DefaultCellStyle.Format = "##0";
        }

        /// <summary>
        /// Chooses which context menu chartInit attaches.
        /// </summary>
        public enum E_ContextMenu {none, calScan};
    }
}
