/*
 * Tests clsChart_v2 on a 400 by 200 Chart with one chart area. A three-point cal table is drawn as
 * Signal and SNR series, with its values written to text boxes. Further tests cover axis bounds,
 * point markers, min and max over all series, adding and deleting series, and wheel zoom with the
 * calScan context menu. The chart tests run their bodies through UI.Run as async lambdas, and the
 * last test checks change notification on clsInotifyTest without a form.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;
using static SelleLin.clsDMSv3;

namespace SelleLin.Tests
{
    public class ChartTests
    {
        static Chart NewChart()
        {
            var chart = new Chart { Size = new Size(400, 200) };
            chart.ChartAreas.Add(new ChartArea("ChartArea1"));
            return chart;
        }

        /// <summary>
        /// Three points at 1, 2 and 4 mm; the last two numbers of each AddPnt call come back as the
        /// Signal and SNR y values in the asserts, and slot, descr, Gain, RCgain and channel feed
        /// the text boxes.
        /// </summary>
        static CalTable Cal()
        {
            var cal = new CalTable { slot = 3, descr = "chart cal", Gain = 40, RCgain = 9, channel = 2 };
            cal.AddPnt(1, clsUOMv3.E_UOM.mm, 0.5, 10);
            cal.AddPnt(2, clsUOMv3.E_UOM.mm, 1.5, 30);
            cal.AddPnt(4, clsUOMv3.E_UOM.mm, 2.5, 20);
            return cal;
        }

        /// <summary>
        /// OnMouseMove and OnMouseWheel are protected members of Control, so reflection is used to
        /// hand the chart a made-up mouse event without a real cursor.
        /// </summary>
        static void Raise(Control c, string method, MouseEventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
        }

        /// <summary>
        /// Each point as its x value paired with its first y value, the form every assert below
        /// compares.
        /// </summary>
        static IEnumerable<(double, double)> Pts(Chart chart, string name)
        {
            return chart.Series[name].Points.Select(p => (p.XValue, p.YValues[0]));
        }

        [Fact]
        public void DisplayCalFillsSeriesAndBoxesOrNothing()
        {
            UI.Run(async () =>
            {
                Chart chart = NewChart();
                var cc = new clsChart_v2(chart);
                TextBox gain = new TextBox(), rc = new TextBox(), slot = new TextBox(), descr = new TextBox(), ch = new TextBox();
                // Asked for micron, the mm points come out a thousand times larger (1 mm gives x
                // 1000, 4 mm gives 4000), while the y values keep their numbers.
                cc.DisplayCal(clsUOMv3.E_UOM.micron, Cal(), chart, gain, rc, slot, descr, ch);
                Assert.Equal(new[] { (1000.0, 0.5), (2000.0, 1.5), (4000.0, 2.5) }, Pts(chart, "Signal"));
                Assert.Equal(new[] { (1000.0, 10.0), (2000.0, 30.0), (4000.0, 20.0) }, Pts(chart, "SNR"));
                // The boxes hold gain, RCgain, slot, descr and channel in that order.
                Assert.Equal(new[] { "40", "9", "3", "chart cal", "2" }, new[] { gain, rc, slot, descr, ch }.Select(t => t.Text));

                var dt = new clsDTUOM();
                // The same cal, turned into a DataTable in microns, must draw the same points and
                // fill the same boxes through the DataTable overload.
                dt.ToDataTable(clsUOMv3.E_UOM.micron, Cal());
                Chart bound = NewChart();
                cc.DisplayCal(dt, bound, gain, rc, slot, descr, ch);
                Assert.Equal(Pts(chart, "Signal"), Pts(bound, "Signal"));
                Assert.Equal(Pts(chart, "SNR"), Pts(bound, "SNR"));
                Assert.Equal(new[] { "40", "9", "3", "chart cal", "2" }, new[] { gain, rc, slot, descr, ch }.Select(t => t.Text));

                CalTable invalid = Cal();
                // Two points are one too few for DisplayCal.
                invalid.Pnts = invalid.Pnts.Take(2).ToArray();
                var box = UI.CloseNextBox();
                cc.DisplayCal(clsUOMv3.E_UOM.mm, invalid, chart, gain);
                Assert.Equal("Cal point count must be 3 or greater", box());
                // The series left by the earlier calls are gone as well, so a rejected table
                // leaves the chart empty.
                Assert.Empty(chart.Series);
                await Task.Yield();
            });
        }

        [Fact]
        public void AxisRangeSwapsAndWidensEqualBounds()
        {
            UI.Run(async () =>
            {
                Chart chart = NewChart();
                var cc = new clsChart_v2(chart);
                // Given x from 10 to 2 and y from 5 to 5, the x bounds come back swapped as 2..10
                // and the equal y bounds widen by one to 5..6.
                cc.AxisRange(10, 2, 5, 5);
                Axis x = chart.ChartAreas[0].AxisX, y = chart.ChartAreas[0].AxisY;
                Assert.Equal((2.0, 10.0, 5.0, 6.0), (x.Minimum, x.Maximum, y.Minimum, y.Maximum));
                chart.Series.Add(new Series("s"));
                // ClearChart removes the series and also puts both axes back to 0..1.
                cc.ClearChart();
                Assert.Empty(chart.Series);
                Assert.Equal((0.0, 1.0, 0.0, 1.0), (x.Minimum, x.Maximum, y.Minimum, y.Maximum));
                await Task.Yield();
            });
        }

        [Fact]
        public void SeriesMarkersAndExtremes()
        {
            UI.Run(async () =>
            {
                Chart chart = NewChart();
                var cc = new clsChart_v2(chart);
                // A null gain box is accepted; only the series matter here.
                cc.DisplayCal(clsUOMv3.E_UOM.mm, Cal(), chart, null);
                // Circling point 2 sets its marker size to 10 and uncircling sets 4; the false
                // results below show the call fails for index 3 (past the last of three points),
                // for -1 and for an unknown series name.
                Assert.True(cc.CirclePnt("SNR", 2, true));
                Assert.Equal(10, chart.Series["SNR"].Points[2].MarkerSize);
                Assert.True(cc.CirclePnt("SNR", 2, false));
                Assert.Equal(4, chart.Series["SNR"].Points[2].MarkerSize);
                Assert.False(cc.CirclePnt("SNR", 3, true));
                Assert.False(cc.CirclePnt("SNR", -1, true));
                Assert.False(cc.CirclePnt("nope", 0, true));

                clsChart_v2.MinMaxPtsRtn mm = cc.MinMaxPts();
                // The bounds span both series: x 1..4 from the points, y 0.5 from Signal and 30
                // from SNR.
                Assert.Equal((1.0, 4.0, 0.5, 30.0), (mm.Xmin, mm.Xmax, mm.Ymin, mm.Ymax));

                var extra = clsChart_v2.TemplateScope("extra", Color.Blue);
                cc.AddSeries(extra);
                // Still two series, so extra, which holds no points yet, was not added.
                Assert.Equal(2, chart.Series.Count);
                chart.Series.Add(new Series("empty"));
                mm = cc.MinMaxPts();   // a series with no points adds no bounds
                Assert.Equal((1.0, 4.0, 0.5, 30.0), (mm.Xmin, mm.Xmax, mm.Ymin, mm.Ymax));
                Assert.True(cc.DelSeries("empty"));
                // Once it holds the point (9, -1), extra is added and the bounds stretch to x 9
                // and y -1.
                extra.Points.AddXY(9, -1);
                cc.AddSeries(extra);
                mm = cc.MinMaxPts();
                Assert.Equal((9.0, -1.0), (mm.Xmax, mm.Ymin));
                Assert.True(cc.DelSeries("SNR"));
                // Deleting a series that is already gone returns false.
                Assert.False(cc.DelSeries("SNR"));
                Assert.Equal(new[] { "Signal", "extra" }, chart.Series.Select(s => s.Name));
                await Task.Yield();
            });
        }

        [Fact]
        public void MouseWheelZoomsAtTheCursorAndMenuWritesIt()
        {
            UI.Run(async () =>
            {
                Chart chart = NewChart();
                // The calScan menu writes the cursor's x value into the four labels set below.
                var cc = new clsChart_v2(chart, null, clsChart_v2.E_ContextMenu.calScan);
                Label[] labels = { new Label(), new Label(), new Label(), new Label() };
                cc.NearLinStart = labels[0]; cc.NearLinEnd = labels[1]; cc.FarLinStart = labels[2]; cc.FarLinEnd = labels[3];
                cc.AxisRange(0, 100, 0, 10);
                // The cursor at pixel (100, 100) sits at x 25 of the 0..100 axis, which each menu
                // item writes with two decimals.
                Raise(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 100, 100, 0));
                foreach (MenuItem item in chart.ContextMenu.MenuItems) item.PerformClick();
                Assert.Equal(new[] { "25.00", "25.00", "25.00", "25.00" }, labels.Select(l => l.Text));

                // One wheel notch (delta 120) shrinks x to 90 percent around the cursor: the start
                // becomes 25 - 0.9 * 25 = 2.5 and the size 90, so x 25 keeps the same place.
                Raise(chart, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 100, 100, 120));
                AxisScaleView view = chart.ChartAreas[0].AxisX.ScaleView;
                Assert.True(view.IsZoomed);
                Assert.Equal(2.5, view.Position, 9);
                Assert.Equal(90.0, view.Size, 9);
                cc.Zoom(10, 20, 1, 2);
                // ZoomFull undoes both the wheel zoom and the Zoom call, on both axes.
                cc.ZoomFull();
                Assert.False(view.IsZoomed);
                Assert.False(chart.ChartAreas[0].AxisY.ScaleView.IsZoomed);
                await Task.Yield();
            });
        }

        [Fact]
        public void PropertyChangedFiresOncePerChange()
        {
            // Runs outside UI.Run, since no form is involved.
            var test = new RCsigProc.clsInotifyTest();
            var names = new List<string>();
            test.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            test.strTest = "a";
            // Setting the value it already holds raises no event, so each repeat adds no name.
            test.strTest = "a";
            test.clrTest = Color.Red;
            test.clrTest = Color.Red;
            test.strTest = "b";
            Assert.Equal(new[] { "strTest", "clrTest", "strTest" }, names);
        }
    }
}
