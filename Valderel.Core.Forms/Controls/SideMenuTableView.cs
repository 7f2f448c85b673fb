/*
 * Shows a filtered copy of a source TableRoot. The SourceRoot setter subscribes to PropertyChanged
 * on every cell in the source. Whenever a cell's IsEnabled changes, UpdateRoot rebuilds the
 * displayed Root from the enabled cells only and drops any section left empty. The source tree
 * itself is never modified, and Root is replaced as a whole on each rebuild.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    /// <summary>
    /// SourceRoot is the content property, so a TableRoot written inside this element in XAML goes
    /// through the filtering setter instead of straight into Root.
    /// </summary>
    [ContentProperty("SourceRoot")]
    public class SideMenuTableView : TableView
    {
        private TableRoot _sourceRoot;

        public TableRoot SourceRoot
        {
            get
            {
                return _sourceRoot;
            }
            set
            {
                // source root changes
                if (_sourceRoot != null)
                {
                    // Handlers come off the old root first, so cells of a replaced root stop
                    // triggering rebuilds.
                    foreach (var section in _sourceRoot)
                    {
                        foreach (var cell in section)
                        {
                            cell.PropertyChanged -= OnCellPropertyChanged;
                        }
                    }
                }

                _sourceRoot = value;

                // update source root
                if (_sourceRoot != null)
                {
                    foreach (var section in _sourceRoot)
                    {
                        foreach (var cell in section)
                        {
                            cell.PropertyChanged += OnCellPropertyChanged;
                        }
                    }

                    UpdateRoot();
                }
            }
        }

        private void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                UpdateRoot();
            }
        }

        private void UpdateRoot()
        {
            // Example: a section titled "Main" with enabled A and disabled B becomes a new "Main"
            // section holding only A, while a section whose cells are all disabled is left out.
            TableRoot root = new TableRoot();

            foreach (TableSection section in SourceRoot)
            {
                TableSection section2 = new TableSection(section.Title);
                foreach (var cell in section)
                {
                    if (cell.IsEnabled)
                    {
                        section2.Add(cell);
                    }
                }

                if (section2.Count > 0)
                {
                    root.Add(section2);
                }
            }

            Root = root;
        }
    }
}
