/*
 * The chart kinds and the line styles a chart series can use.
 */
namespace Valderel.Core.Charts
{
    public enum ChartSeriesType
    {
        Line,
        DashedLine,
        RangeArea
    }

    public enum ChartType
    {
        ScatterLine
    }
}
