/*
 * Supplies displayable items asynchronously, optionally filtered by text, along with a caption, a
 * count, a null placeholder item and the layouts for single-line and multi-line display.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valderel.Core.Collections
{
    public interface IDisplayableItemProvider
    {
        string Caption { get; }
        int Count { get; }
        IDisplayableItem NullItem { get; }
        DisplayType SingleLineDisplayType { get; }
        DisplayType MultipleLinesDisplayType { get; }
        bool Filterable { get; }
        Task<IList<IDisplayableItem>> GetItemsAsync(string filterText = null);
    }
}
