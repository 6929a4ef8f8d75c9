// Stand-in for the DataVisualization Chart, which Mono has only as an empty shell: the chart
// areas, axes and series it draws; any change to points or axis limits repaints the owning chart.
using System.Collections.Generic;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType
    {
        Line
    }

    /// <summary>
    /// A named drawing area; the series that name it are scaled to its axes.
    /// </summary>
    public class ChartArea
    {
        public ChartArea()
        {
            AxisX = new Axis(this);
            AxisY = new Axis(this);
        }

        public string Name { get; set; }

        public Axis AxisX { get; }

        public Axis AxisY { get; }

        internal Chart Owner { get; set; }
    }

    /// <summary>
    /// Axis limits; NaN means scale to the data.
    /// </summary>
    public class Axis
    {
        private readonly ChartArea area;
        private double maximum = double.NaN;
        private double minimum = double.NaN;

        internal Axis(ChartArea area)
        {
            this.area = area;
        }

        public double Maximum
        {
            get => maximum;
            set
            {
                maximum = value;
                area.Owner?.Invalidate();
            }
        }

        public double Minimum
        {
            get => minimum;
            set
            {
                minimum = value;
                area.Owner?.Invalidate();
            }
        }
    }

    /// <summary>
    /// A line of points drawn in one chart area.
    /// </summary>
    public class Series
    {
        public string Name { get; set; }

        /// <summary>
        /// Name of the chart area this series is drawn in.
        /// </summary>
        public string ChartArea { get; set; }

        public SeriesChartType ChartType { get; set; }

        public Color Color { get; set; }

        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    /// <summary>
    /// The x/y points of a series.
    /// </summary>
    public class DataPointCollection
    {
        internal readonly List<(double X, double Y)> Pairs = new List<(double X, double Y)>();

        internal Chart Owner { get; set; }

        public int Count => Pairs.Count;

        public void Clear()
        {
            Pairs.Clear();
            Owner?.Invalidate();
        }

        public void AddXY(double x, double y)
        {
            Pairs.Add((x, y));
            Owner?.Invalidate();
        }
    }
}
