// Stand-in for the DataVisualization Chart, which Mono has only as an empty shell; it only draws
// each series as a line scaled to its chart area's axes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// A control that draws line series inside named chart areas.
    /// </summary>
    public class Chart : Control, ISupportInitialize
    {
        public Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.White;
            ChartAreas = new ChartAreaCollection(this);
            Series = new SeriesCollection(this);
        }

        public ChartAreaCollection ChartAreas { get; }

        public SeriesCollection Series { get; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var bounds = ClientRectangle;
            bounds.Inflate(-4, -4);
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            foreach (var series in Series)
            {
                var area = ChartAreas.Find(series.ChartArea) ?? ChartAreas.FirstOrDefault();
                var points = series.Points.Pairs;
                if (area == null || points.Count < 2)
                {
                    continue;
                }
                GetRange(area.AxisX, points.Select(p => p.X), out var minX, out var maxX);
                GetRange(area.AxisY, points.Select(p => p.Y), out var minY, out var maxY);
                var scaled = points.Select(p => new PointF(
                    bounds.Left + (float)((p.X - minX) / (maxX - minX) * bounds.Width),
                    bounds.Bottom - (float)((p.Y - minY) / (maxY - minY) * bounds.Height))).ToArray();
                using (var pen = new Pen(series.Color.IsEmpty ? Color.Black : series.Color))
                {
                    e.Graphics.SetClip(bounds);
                    e.Graphics.DrawLines(pen, scaled);
                    e.Graphics.ResetClip();
                }
            }
        }

        /// <summary>
        /// Takes the axis limits, using the data for any limit that is NaN, and widens an empty range.
        /// </summary>
        private static void GetRange(Axis axis, IEnumerable<double> values, out double min, out double max)
        {
            min = double.IsNaN(axis.Minimum) ? values.Min() : axis.Minimum;
            max = double.IsNaN(axis.Maximum) ? values.Max() : axis.Maximum;
            if (max <= min)
            {
                max = min + 1;
            }
        }
    }

    /// <summary>
    /// The chart's areas, looked up by name.
    /// </summary>
    public class ChartAreaCollection : List<ChartArea>
    {
        private readonly Chart owner;

        internal ChartAreaCollection(Chart owner)
        {
            this.owner = owner;
        }

        public ChartArea this[string name] => Find(name) ?? throw new ArgumentException($"No chart area named '{name}'.");

        public new void Add(ChartArea area)
        {
            area.Owner = owner;
            base.Add(area);
            owner.Invalidate();
        }

        internal ChartArea Find(string name) => this.FirstOrDefault(a => a.Name == name);
    }

    /// <summary>
    /// The chart's series, looked up by index or name.
    /// </summary>
    public class SeriesCollection : List<Series>
    {
        private readonly Chart owner;

        internal SeriesCollection(Chart owner)
        {
            this.owner = owner;
        }

        public Series this[string name] => this.FirstOrDefault(s => s.Name == name) ?? throw new ArgumentException($"No series named '{name}'.");

        public new void Add(Series series)
        {
            series.Points.Owner = owner;
            base.Add(series);
            owner.Invalidate();
        }
    }
}
