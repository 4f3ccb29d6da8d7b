// Stand-in for System.Windows.Forms.DataVisualization.Charting: Mono's assembly throws
// NotImplementedException as soon as a ChartArea or Series is added, and no package serves a
// working one. Only the types and members that the library uses: it holds what it is given,
// zooms, places the cursors from pixel positions, binds points from a DataTable, and paints
// each series as a plain line in its colour, nothing more.
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Line }
    public enum ChartDashStyle { Solid, Dash, Dot }
    public enum MarkerStyle { None, Circle }
    public enum ChartValueType { Double }
    public enum ScrollBarButtonStyles { None, SmallScroll }

    public class Chart : Control
    {
        public SeriesCollection Series { get; } = new SeriesCollection();
        public ChartAreaCollection ChartAreas { get; }
        public object DataSource { get; set; }

        public Chart()
        {
            ChartAreas = new ChartAreaCollection(this);
            DoubleBuffered = true;
        }

        // fills each series' points from the XValueMember/YValueMembers columns of the DataSource
        public void DataBind()
        {
            DataTable table = DataSource as DataTable;
            foreach (Series ser in Series)
            {
                ser.Points.Clear();
                if (table == null || ser.XValueMember == "" || ser.YValueMembers == "") continue;
                foreach (DataRow row in table.Rows)
                    ser.Points.AddXY(Convert.ToDouble(row[ser.XValueMember]), Convert.ToDouble(row[ser.YValueMembers]));
            }
            Invalidate();
        }

        // a segment is drawn when both ends are near the plot (segments reaching far off are skipped)
        bool Visible(PointF p) { return Math.Abs(p.X) < 4 * Width + 1 && Math.Abs(p.Y) < 4 * Height + 1; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ChartAreas.Count == 0) return;
            Axis ax = ChartAreas[0].AxisX, ay = ChartAreas[0].AxisY;
            foreach (Series ser in Series)
            {
                if (ser.Points.Count < 2) continue;
                PointF[] pts = ser.Points.Select(p => new PointF(
                    (float)((p.XValue - ax.ViewMin) / (ax.ViewMax - ax.ViewMin) * Width),
                    (float)(Height - (p.YValues[0] - ay.ViewMin) / (ay.ViewMax - ay.ViewMin) * Height))).ToArray();
                using (Pen pen = new Pen(ser.Color, ser.BorderWidth))
                    for (int i = 1; i < pts.Length; i++)
                        if (Visible(pts[i - 1]) && Visible(pts[i])) e.Graphics.DrawLine(pen, pts[i - 1], pts[i]);
            }
        }
    }

    public class ChartAreaCollection : Collection<ChartArea>
    {
        readonly Chart chart;
        internal ChartAreaCollection(Chart chart) { this.chart = chart; }
        protected override void InsertItem(int index, ChartArea item)
        {
            item.Attach(chart);
            base.InsertItem(index, item);
        }
    }

    public class ChartArea
    {
        public string Name { get; set; }
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Cursor CursorX { get; }
        public Cursor CursorY { get; }

        public ChartArea(string name)
        {
            Name = name;
            CursorX = new Cursor(AxisX, true);
            CursorY = new Cursor(AxisY, false);
        }

        internal void Attach(Chart chart) { CursorX.Chart = chart; CursorY.Chart = chart; }
    }

    public class Axis
    {
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public bool IsMarginVisible { get; set; } = true;
        public AxisScaleView ScaleView { get; } = new AxisScaleView();
        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();

        /// <summary>
        /// When Minimum or Maximum is left at NaN, every projected point becomes NaN, Visible
        /// rejects it and nothing is drawn. The real Chart treats NaN as automatic scaling and
        /// computes the range from the data, and it also widens the range when IsMarginVisible is
        /// true, which this stub ignores.
        /// </summary>
        internal double ViewMin => ScaleView.IsZoomed ? ScaleView.Position : Minimum;
        internal double ViewMax => ScaleView.IsZoomed ? ScaleView.Position + ScaleView.Size : Maximum;
    }

    public class AxisScrollBar
    {
        public ScrollBarButtonStyles ButtonStyle { get; set; }
    }

    public class AxisScaleView
    {
        readonly System.Collections.Generic.Stack<double[]> history = new System.Collections.Generic.Stack<double[]>();
        public bool Zoomable { get; set; } = true;
        public double MinSize { get; set; } = double.NaN;
        public double SmallScrollSize { get; set; } = double.NaN;
        public double Position { get; set; } = double.NaN;
        public double Size { get; set; } = double.NaN;
        public bool IsZoomed => history.Count > 0;

        public void Zoom(double viewStart, double viewEnd)
        {
            history.Push(new[] { Position, Size });
            Position = viewStart;
            Size = viewEnd - viewStart;
        }

        // undoes one zoom step
        public void ZoomReset()
        {
            if (history.Count == 0) return;
            double[] last = history.Pop();
            Position = last[0];
            Size = last[1];
        }
    }

    public class Cursor
    {
        readonly Axis axis;
        readonly bool horizontal;
        internal Chart Chart;
        public bool AutoScroll { get; set; }
        public double Interval { get; set; } = 1;
        public Color LineColor { get; set; } = Color.Red;
        public double Position { get; set; } = double.NaN;

        internal Cursor(Axis axis, bool horizontal) { this.axis = axis; this.horizontal = horizontal; }

        // the axis value under a pixel of the chart, over the visible axis range
        public void SetCursorPixelPosition(Point point, bool roundToBoundary)
        {
            // The fraction is taken over the whole control's Width and Height. The real Chart maps
            // pixels over the inner plot area only, which excludes the axis labels and margins, so
            // the same pixel gives a different position here.
            double f = horizontal ? (double)point.X / Chart.Width : 1.0 - (double)point.Y / Chart.Height;
            double pos = axis.ViewMin + f * (axis.ViewMax - axis.ViewMin);
            if (roundToBoundary) pos = Math.Max(axis.ViewMin, Math.Min(axis.ViewMax, pos));
            if (Interval > 0) pos = Math.Round(pos / Interval) * Interval;
            Position = pos;
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        public Series this[string name] => this.First(s => s.Name == name);
    }

    public class Series
    {
        public string Name { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; } = 1;
        public string ChartArea { get; set; } = "";
        public SeriesChartType ChartType { get; set; }
        public ChartDashStyle BorderDashStyle { get; set; }
        public Color Color { get; set; } = Color.Black;
        public string Legend { get; set; } = "";
        public Color MarkerColor { get; set; }
        public MarkerStyle MarkerStyle { get; set; }
        public int MarkerSize { get; set; } = 5;
        public ChartValueType XValueType { get; set; }
        public ChartValueType YValueType { get; set; }
        public string XValueMember { get; set; } = "";
        public string YValueMembers { get; set; } = "";
        public bool IsVisibleInLegend { get; set; } = true;
        public bool IsXValueIndexed { get; set; }

        public Series(string name) { Name = name; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        public DataPoint AddXY(double xValue, double yValue)
        {
            DataPoint p = new DataPoint { XValue = xValue, YValues = new[] { yValue } };
            Add(p);
            return p;
        }
    }

    public class DataPoint
    {
        public double XValue { get; set; }
        public double[] YValues { get; set; } = new double[1];
        public int MarkerSize { get; set; } = 5;
    }
}
