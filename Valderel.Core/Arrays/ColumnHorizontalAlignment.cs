/*
 * Horizontal alignments for a column; Center is the column default.
 */
namespace Valderel.Core.Arrays
{
    public enum ColumnHorizontalAlignment
    {
        Left,
        Right,
        Center
    }
}
