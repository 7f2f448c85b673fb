using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Valderel.Core.Charts
{
    /// <summary>
    /// Chart read from property XML: its axes and its series.
    /// </summary>
    public class Chart
    {
        public string Name { get; set; }

        public string Caption { get; set; }

        public ChartType Type { get; set; }

        public List<ChartAxis> AxisCollection { get; } = new List<ChartAxis>();

        public List<ChartSeries> SeriesCollection { get; } = new List<ChartSeries>();
    }

    public class ChartAxis
    {
        public string Name { get; set; }

        public string Caption { get; set; }
    }

    /// <summary>
    /// Series of points drawn against one axis of its chart.
    /// </summary>
    public class ChartSeries
    {
        public ChartSeries(Chart chart)
        {
            Chart = chart;
        }

        public Chart Chart { get; }

        public ChartAxis Axis { get; set; }

        public string Caption { get; set; }

        public string Category { get; set; }

        public ChartSeriesType Type { get; set; }

        /// <summary>
        /// Each point is a list of invariant numbers (x and its values).
        /// </summary>
        public List<double[]> Points { get; } = new List<double[]>();

        /// <summary>
        /// Reads points written as "x,y;x,y;…" with invariant numbers.
        /// </summary>
        public void SetPointsFromString(string points)
        {
            Points.Clear();
            if (string.IsNullOrWhiteSpace(points)) return;
            foreach (var point in points.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                Points.Add(point.Split(',').Select(v => double.Parse(v.Trim(), CultureInfo.InvariantCulture)).ToArray());
            }
        }
    }
}
