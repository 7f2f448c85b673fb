/*
 * Holds a table of string rows under named columns, built from semicolon-separated strings or by
 * typed calls, then filtered, flattened and compared. Each column's Index is its position in every
 * row's Values array. Rows can hold fewer values than there are columns, so readers check the
 * length first. AddColumns feeds the string-based AddColumn, which names columns uniquely through
 * GetColumnName. InitializeAutoFilter only flags columns that already exist, so it belongs after
 * them.
 */
using Valderel.Core.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Net;

namespace Valderel.Core.Arrays
{
    public class DataArray
    {
        public string Name { get; set; }
        public string Caption { get; set; }

        public bool DisplayHeader { get; set; }
        public bool DisplayBorder { get; set; }
        public bool DisplayAll { get; set; }
        public int FixedColumnCount { get; set; }
        public bool Fill { get; set; }

        public IList<DataColumn> Columns { get; private set; }
        public IList<DataRow> Rows { get; private set; }
        /// <summary>
        /// Builds a new list on every read, so it reflects the current Visible flags, and changes
        /// to it do not reach Rows.
        /// </summary>
        public IList<DataRow> VisibleRows { get { return Rows.Where(x => x.Visible).ToList(); } }
        public DataArrayAutoFilterKeyboardType AutoFilterKeyboardType { get; private set; }
        public bool AutoFilter { get; set; }

        public DataArray()
        {
            DisplayHeader = true;
            DisplayBorder = true;
            DisplayAll = false;
            FixedColumnCount = 0;
            Fill = true;
            Columns = new List<DataColumn>();
            Rows = new List<DataRow>();
            AutoFilterKeyboardType = DataArrayAutoFilterKeyboardType.Default;
        }

        /// <summary>
        /// Splits the line on ';', one value per column in order, and gives the row the next index.
        /// The row is hidden only when visible converts to false. Nothing pads the values, so a
        /// short line gives a short row.
        /// </summary>
        public void AddRowFromString(string chaine, string visible = null)
        {
            DataRow dataRow = new DataRow(this, Rows.Count, chaine.Split(';'));
            if (visible.ConvertToBool() == false)
            {
                dataRow.Visible = false;
            }
            Rows.Add(dataRow);
        }

        /// <summary>
        /// Takes string codes as read by AddColumns. The raw name becomes the caption and, through
        /// GetColumnName, a unique Name; a non-blank caption replaces only the caption. Existing
        /// rows are not extended.
        /// </summary>
        public void AddColumn(string name, string width, string alignment, string caption, string autofilter, string visible)
        {
            DataColumn column = new DataColumn() { Caption = name };
            column.Name = GetColumnName(column.Caption);
            column.Index = Columns.Count;

            if (!string.IsNullOrWhiteSpace(caption))
            {
                column.Caption = caption;
            }
            // Only the code "A" changes the width, to "Auto"; anything else keeps "*".
            if (!string.IsNullOrWhiteSpace(width) && StringUtils.Equals(width, "A"))
            {
                column.Width = "Auto";
            }
            if (!string.IsNullOrWhiteSpace(alignment))
            {
                // L, C and R expand to enum names. Other text goes to Enum.TryParse as it is, and
                // when that fails the default Center stays.
                if (StringUtils.Equals(alignment, "L"))
                {
                    alignment = "Left";
                }
                else if (StringUtils.Equals(alignment, "C"))
                {
                    alignment = "Center";
                }
                else if (StringUtils.Equals(alignment, "R"))
                {
                    alignment = "Right";
                }
                ColumnHorizontalAlignment columnHorizontalAlignment;
                if (Enum.TryParse(alignment, out columnHorizontalAlignment))
                {
                    column.HorizontalAlignment = columnHorizontalAlignment;
                }
            }
            // One flagged column switches on filtering for the whole array.
            if (autofilter.ConvertToBool() == true)
            {
                column.AutoFilter = true;
                AutoFilter = true;
            }
            if (visible.ConvertToBool() == false)
            {
                column.Visible = false;
            }
            Columns.Add(column);
        }

        /// <summary>
        /// Add a column to the array
        /// </summary>
        /// <param name="name">Column name (used as identifier), required</param>
        /// <param name="caption">Column's caption (String to be displayed as column's title). If null or empty, name will be used.</param>
        /// <param name="width">Width attribut. Value "*", Unit "Auto", Or Real value</param>
        /// <param name="alignment">Align attribut. Left, Right or Center</param>
        /// <param name="visible">Visibility attribut. True or False</param>
        public DataColumn AddColumn(string name, string caption, string width = "*", ColumnHorizontalAlignment alignment = ColumnHorizontalAlignment.Center, bool visible = true)
        {
            // The name is used as given, without the uniqueness check of GetColumnName.
            DataColumn column = new DataColumn()
            {
                Name = name,
                Caption = caption,
                Index = Columns.Count,
                Width = width,
                HorizontalAlignment = alignment,
                Visible = visible
            };
            Columns.Add(column);

            // Widens every existing row to the new column count, with an empty string in the new
            // slot. For example, [a, b] becomes [a, b, ""] for a third column. Slots between a
            // shorter row's end and the new one are null.
            foreach (DataRow row in Rows)
            {
                string[] values = row.Values;
                Array.Resize(ref values, Columns.Count);
                values[column.Index] = "";
                row.Values = values;
            }

            return column;
        }

        public void AddColumns(string columnNames, string columnWidths, string columnAlignments, string columnCaptions, string columnVisibles)
        {
            if (columnNames == null)
            {
                return;
            }

            // Only names are HTML-decoded. The other lists pair with names by position, and a
            // missing entry is null, which keeps the default. For example, names "A;B" with widths
            // "A" give A an Auto width and B "*".
            string[] cols = WebUtility.HtmlDecode(columnNames).Split(';');
            string[] widths = !string.IsNullOrWhiteSpace(columnWidths) ? columnWidths.Split(';') : new string[] { };
            string[] aligns = !string.IsNullOrWhiteSpace(columnAlignments) ? columnAlignments.Split(';') : new string[] { };
            string[] captions = !string.IsNullOrWhiteSpace(columnCaptions) ? columnCaptions.Split(';') : new string[] { };
            string[] visibles = StringUtils.Split(columnVisibles, ';');


            for (int i = 0; i < cols.Length; i++)
            {
                string name = cols[i];
                string width = widths.Length > i ? widths[i] : null;
                string alignment = aligns.Length > i ? aligns[i] : null;
                string caption = captions.Length > i ? captions[i] : null;
                string visible = visibles.Length > i ? visibles[i] : null;

                AddColumn(name, width, alignment, caption, null, visible);
            }
        }

        /// <summary>
        /// Flags each named column for filtering and skips names that match none. Even so, any
        /// non-empty list still turns the array's AutoFilter on.
        /// </summary>
        public void InitializeAutoFilter(string autoFilterColumns, string autoFilterKeyboard)
        {
            string[] columnNames = StringUtils.Split(autoFilterColumns, ';');

            if (!AutoFilter)
            {
                AutoFilter = (columnNames.Length > 0);
            }

            foreach (string columnName in columnNames)
            {
                DataColumn column = Columns.Where(c => StringUtils.Equals(c.Name, columnName)).FirstOrDefault();
                if (column != null)
                {
                    column.AutoFilter = true;
                }
            }
            DataArrayAutoFilterKeyboardType type = DataArrayAutoFilterKeyboardType.Default;
            // Parsing ignores case; text that does not parse keeps the current type.
            if (Enum.TryParse<DataArrayAutoFilterKeyboardType>(autoFilterKeyboard, true, out type))
            {
                AutoFilterKeyboardType = type;
            }
        }

        /// <summary>
        /// Lazily yields visible rows, in order, whose value in any auto-filter column contains the
        /// text, ignoring case; a blank text yields all visible rows. For example, "ab" matches
        /// "xABy". The break ends the column scan at the first match, so a row appears once.
        /// Columns beyond a row's values are skipped for that row.
        /// </summary>
        public IEnumerable<DataRow> ApplyAutoFilter(string text)
        {
            foreach (DataRow row in VisibleRows)
            {
                if (string.IsNullOrWhiteSpace(text))
                {
                    yield return row;
                    continue;
                }
                foreach (DataColumn column in Columns)
                {
                    if (column.AutoFilter && row.Values.Length > column.Index && row.Values[column.Index].IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        yield return row;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Turns every row, hidden ones included, into an ExpandoObject with one member per column
        /// Name. Each member holds the value at the same position, or null past the row's end.
        /// Names are added as dictionary keys, so they must be distinct.
        /// </summary>
        public ObservableCollection<object> ConvertToObservableCollection()
        {
            ObservableCollection<object> result = new ObservableCollection<object>();
            foreach (DataRow row in Rows)
            {
                ExpandoObject myObject = new ExpandoObject();
                for (int i = 0; i < Columns.Count; i++)
                {
                    ((IDictionary<string, object>)myObject).Add(Columns[i].Name, i < row.Values.Length ? row.Values[i] : null);
                }
                result.Add(myObject);
            }
            return result;
        }

        /// <summary>
        /// Builds a base name and, while a column already has the candidate, appends 1, 2 and so
        /// on. For example, when the base is "Total" and "Total" and "Total1" are taken, it returns
        /// "Total2".
        /// </summary>
        public string GetColumnName(string columnCaption)
        {
            string baseName = StringUtils.BuildName(columnCaption);
            string columnName = baseName;

            int i = 1;
            while (Columns.Where(c => StringUtils.Equals(c.Name, columnName)).FirstOrDefault() != null)
            {
                columnName = baseName + i;
                ++i;
            }
            return columnName;
        }

        /// <summary>
        /// Only hides columns: a visible column stays visible if at least one row, hidden rows
        /// included, has a non-empty value at its index. Hidden columns stay hidden.
        /// </summary>
        internal void UpdateColumnsVisibility()
        {
            foreach (DataColumn column in Columns)
            {
                if (column.Visible)
                {
                    column.Visible = Rows.Where(r => r.Values.Length > column.Index && !String.IsNullOrEmpty(r.Values[column.Index])).Any();
                }
            }
        }

        /// <summary>
        /// Equal when counts match, each column and row equals the one at the same position, and
        /// the names, caption, display and filter settings match.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as DataArray;

            if (item == null)
            {
                return false;
            }
            if (Columns.Count != item.Columns.Count)
            {
                return false;
            }
            if (Rows.Count != item.Rows.Count)
            {
                return false;
            }
            for (int i = 0; i < Columns.Count; i++)
            {
                if (!Columns[i].Equals(item.Columns[i]))
                {
                    return false;
                }
            }
            for (int i = 0; i < Rows.Count; i++)
            {
                if (!Rows[i].Equals(item.Rows[i]))
                {
                    return false;
                }
            }
            return AutoFilter == item.AutoFilter &&
                    AutoFilterKeyboardType == item.AutoFilterKeyboardType &&
                    Caption == item.Caption &&
                    DisplayAll == item.DisplayAll &&
                    DisplayBorder == item.DisplayBorder &&
                    DisplayHeader == item.DisplayHeader &&
                    Fill == item.Fill &&
                    FixedColumnCount == item.FixedColumnCount &&
                    Name == item.Name;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
