/*
 * Describes one column of a DataArray: its name, caption, position in each row's values, width,
 * alignment, visibility, filter flag and link target.
 */
using System;

namespace Valderel.Core.Arrays
{
    public class DataColumn
    {
        public string Name { get; set; }
        public string Caption { get; set; }

        public int Index { get; set; }
        public string Width { get; set; }
        public ColumnHorizontalAlignment HorizontalAlignment { get; set; }
        public bool Visible { get; set; }

        public bool AutoFilter { get; set; }

        public Action<DataRow> LinkAction { get; set; }
        public string LinkUrl { get; set; }

        public DataColumn()
        {
            Width = "*";
            HorizontalAlignment = ColumnHorizontalAlignment.Center;
            Visible = true;
            AutoFilter = false;
        }

        /// <summary>
        /// A column counts as a link when it has an action, a non-empty URL, or a name starting
        /// with "GUID" in any case.
        /// </summary>
        public bool IsLinkColumn()
        {
            return LinkAction != null || !string.IsNullOrEmpty(LinkUrl) || Name.StartsWith("GUID", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the rest of a "GUID" name: "GuidCustomer" gives "Customer" and "GUID" alone
        /// gives an empty string. Other names give null.
        /// </summary>
        public string GetLinkDestinationType()
        {
            return Name.StartsWith("GUID", StringComparison.OrdinalIgnoreCase) ? Name.Substring("GUID".Length) : null;
        }

        /// <summary>
        /// Compares every property, including the link action.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as DataColumn;

            if (item == null)
            {
                return false;
            }

            return Name == item.Name &&
                Index == item.Index &&
                Width == item.Width &&
                HorizontalAlignment == item.HorizontalAlignment &&
                Caption == item.Caption &&
                Visible == item.Visible &&
                AutoFilter == item.AutoFilter &&
                LinkAction == item.LinkAction &&
                LinkUrl == item.LinkUrl;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
