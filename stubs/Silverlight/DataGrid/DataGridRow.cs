// Stand-in for Silverlight's DataGridRow, DataGridCell and the DataGrid row template primitives: elements and events only, nothing is drawn.
using System.Collections.Generic;
using System.ComponentModel;

namespace System.Windows.Controls
{
    /// <summary>
    /// The row of one item: its DataContext is the item; its cells and its details element are its visual children.
    /// </summary>
    public class DataGridRow : Control
    {
        public static readonly DependencyProperty DetailsVisibilityProperty = DependencyProperty.Register("DetailsVisibility", typeof(Visibility), typeof(DataGridRow),
            new PropertyMetadata(Visibility.Collapsed, OnDetailsVisibilityChanged));

        private readonly List<DataGridCell> cells = new List<DataGridCell>();
        private INotifyPropertyChanged observedItem;

        public DataGridRow()
        {
            IsTabStop = false;
        }

        internal DataGrid OwningGrid { get; set; }

        internal FrameworkElement DetailsElement { get; private set; }

        public Visibility DetailsVisibility
        {
            get { return (Visibility)GetValue(DetailsVisibilityProperty); }
            set { SetValue(DetailsVisibilityProperty, value); }
        }

        /// <summary>
        /// The row the element is in (walking up the element tree), or null.
        /// </summary>
        public static DataGridRow GetRowContainingElement(FrameworkElement element)
        {
            for (DependencyObject node = element; node != null; node = node is UIElement ? ((UIElement)node).VisualParent : null)
            {
                DataGridRow row = node as DataGridRow;
                if (row != null)
                {
                    return row;
                }
            }
            return null;
        }

        internal DataGridCell GetCell(DataGridColumn column)
        {
            return cells.Find(c => c.OwningColumn == column);
        }

        internal void AddCell(DataGridColumn column)
        {
            DataGridCell cell = new DataGridCell { OwningColumn = column };
            cell.Content = column.GenerateElement(DataContext);
            cell.Visibility = column.Visibility;
            cells.Add(cell);
            AddVisualChild(cell);
        }

        internal void RemoveCell(DataGridColumn column)
        {
            DataGridCell cell = GetCell(column);
            if (cell != null)
            {
                cells.Remove(cell);
                RemoveVisualChild(cell);
            }
        }

        internal void RefreshCell(DataGridCell cell)
        {
            FrameworkElement element = cell.Content as FrameworkElement;
            if (element != null)
            {
                cell.OwningColumn.RefreshElement(element, DataContext);
            }
            cell.Visibility = cell.OwningColumn.Visibility;
        }

        internal void RefreshCell(DataGridColumn column)
        {
            DataGridCell cell = GetCell(column);
            if (cell != null)
            {
                RefreshCell(cell);
            }
        }

        /// <summary>
        /// Follows the item's changes into the cells while the row is shown.
        /// </summary>
        internal void Observe(bool observe)
        {
            if (observedItem != null)
            {
                observedItem.PropertyChanged -= OnItemPropertyChanged;
                observedItem = null;
            }
            if (observe)
            {
                observedItem = DataContext as INotifyPropertyChanged;
                if (observedItem != null)
                {
                    observedItem.PropertyChanged += OnItemPropertyChanged;
                }
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (DataGridCell cell in cells.ToArray())
            {
                RefreshCell(cell);
            }
        }

        private static void OnDetailsVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataGridRow row = (DataGridRow)d;
            bool visible = (Visibility)e.NewValue == Visibility.Visible;
            if (visible && row.DetailsElement == null && row.OwningGrid != null)
            {
                FrameworkElement details = row.OwningGrid.CreateDetails(row);
                if (details != null)
                {
                    row.DetailsElement = details;
                    row.AddVisualChild(details);
                    row.OwningGrid.OnLoadingRowDetails(new DataGridRowDetailsEventArgs(details));
                }
            }
            if (row.DetailsElement != null)
            {
                row.DetailsElement.Visibility = row.DetailsVisibility;
            }
        }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            foreach (UIElement child in base.GetVisualChildren())
            {
                yield return child;
            }
            List<DataGridCell> ordered = new List<DataGridCell>(cells);
            ordered.Sort((a, b) => a.OwningColumn.DisplayIndexValue.CompareTo(b.OwningColumn.DisplayIndexValue));
            foreach (DataGridCell cell in ordered)
            {
                yield return cell;
            }
            if (DetailsElement != null)
            {
                yield return DetailsElement;
            }
        }
    }

    /// <summary>
    /// One cell of a row: its content is the element its column made (a TextBlock, a CheckBox).
    /// </summary>
    public class DataGridCell : ContentControl
    {
        internal DataGridColumn OwningColumn { get; set; }
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>
    /// The Grid of a row template; IsFrozen marks the parts that do not scroll sideways.
    /// </summary>
    public class DataGridFrozenGrid : Grid
    {
        /// <summary>
        /// Only the dependency property is registered here, with no metadata, so its default is
        /// false. Silverlight also gives static GetIsFrozen and SetIsFrozen methods, which this
        /// stub lacks, so code reaches the value only through GetValue and SetValue with this
        /// field.
        /// </summary>
        public static readonly DependencyProperty IsFrozenProperty = DependencyProperty.RegisterAttached("IsFrozen", typeof(bool), typeof(DataGridFrozenGrid), null);
    }

    public class DataGridRowHeader : ContentControl
    {
    }

    /// <summary>
    /// The empty body lays out nothing. AddCell makes each cell a visual child of the DataGridRow
    /// itself, whereas in Silverlight the cells live in this presenter inside the row template.
    /// </summary>
    public sealed class DataGridCellsPresenter : Panel
    {
    }

    /// <summary>
    /// The details element is likewise added straight to the row by OnDetailsVisibilityChanged, not
    /// hosted in this presenter as in Silverlight.
    /// </summary>
    public sealed class DataGridDetailsPresenter : Panel
    {
        public static readonly DependencyProperty ContentHeightProperty = DependencyProperty.Register("ContentHeight", typeof(double), typeof(DataGridDetailsPresenter), null);
    }
}
