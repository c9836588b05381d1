// Stand-in for Silverlight's System.Windows.Controls.DataGrid: columns, rows, selection, editing, copy and their events; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Data;
using System.Windows.Input;

namespace System.Windows.Controls
{
    /// <summary>
    /// Realizes a row for every item the ItemsSource enumerates (a cell per column in each), keeps the selection and
    /// the current cell, edits items through IEditableCollectionView / IEditableObject and copies rows to the clipboard.
    /// </summary>
    public class DataGrid : Control
    {
        /// <summary>
        /// Column widths are worked out from character counts here: seven pixels a character plus
        /// ten of padding, since no layout pass runs. Silverlight measures the text as it is
        /// actually rendered in the header and cells.
        /// </summary>
        private const double CharWidth = 7;
        private const double CellPadding = 10;
        private const double UnboundedStarWidth = 10000;

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(DataGrid),
            new PropertyMetadata(null, OnItemsSourceChanged));
        public static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register("AutoGenerateColumns", typeof(bool), typeof(DataGrid),
            new PropertyMetadata(true));
        public static readonly DependencyProperty ColumnWidthProperty = DependencyProperty.Register("ColumnWidth", typeof(DataGridLength), typeof(DataGrid),
            new PropertyMetadata(DataGridLength.Auto));
        public static readonly DependencyProperty MinColumnWidthProperty = DependencyProperty.Register("MinColumnWidth", typeof(double), typeof(DataGrid),
            new PropertyMetadata(20.0));
        public static readonly DependencyProperty MaxColumnWidthProperty = DependencyProperty.Register("MaxColumnWidth", typeof(double), typeof(DataGrid),
            new PropertyMetadata(double.PositiveInfinity));
        public static readonly DependencyProperty CanUserResizeColumnsProperty = DependencyProperty.Register("CanUserResizeColumns", typeof(bool), typeof(DataGrid),
            new PropertyMetadata(true));
        public static readonly DependencyProperty FrozenColumnCountProperty = DependencyProperty.Register("FrozenColumnCount", typeof(int), typeof(DataGrid),
            new PropertyMetadata(0));
        public static readonly DependencyProperty HeadersVisibilityProperty = DependencyProperty.Register("HeadersVisibility", typeof(DataGridHeadersVisibility), typeof(DataGrid),
            new PropertyMetadata(DataGridHeadersVisibility.Column));
        public static readonly DependencyProperty ClipboardCopyModeProperty = DependencyProperty.Register("ClipboardCopyMode", typeof(DataGridClipboardCopyMode), typeof(DataGrid),
            new PropertyMetadata(DataGridClipboardCopyMode.ExcludeHeader));
        public static readonly DependencyProperty RowDetailsTemplateProperty = DependencyProperty.Register("RowDetailsTemplate", typeof(DataTemplate), typeof(DataGrid),
            new PropertyMetadata(null, OnRowDetailsChanged));
        public static readonly DependencyProperty RowDetailsVisibilityModeProperty = DependencyProperty.Register("RowDetailsVisibilityMode", typeof(DataGridRowDetailsVisibilityMode), typeof(DataGrid),
            new PropertyMetadata(DataGridRowDetailsVisibilityMode.VisibleWhenSelected, OnRowDetailsChanged));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(DataGrid),
            new PropertyMetadata(false));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(DataGrid),
            null);
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(DataGrid),
            new PropertyMetadata(-1));
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty = DependencyProperty.Register("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(DataGrid),
            new PropertyMetadata(ScrollBarVisibility.Auto));

        private readonly DataGridColumnCollection columns;
        private readonly List<object> items = new List<object>();
        private readonly List<DataGridRow> rows = new List<DataGridRow>();
        private readonly SortDescriptionCollection listSort = new SortDescriptionCollection();
        private INotifyCollectionChanged observedSource;
        private DataGridColumn currentColumn;
        private object currentItem;
        private object editingItem;
        private bool editingNew;
        private DataGridBoundColumn editingColumn;
        private string editingText;
        private string conversionError;

        /// <summary>
        /// The validation errors of the row being edited (cell errors, then the row's), for the driver to print.
        /// </summary>
        internal readonly List<string> ValidationErrors = new List<string>();

        public DataGrid()
        {
            columns = new DataGridColumnCollection(this);
        }

        public event EventHandler<DataGridRowEventArgs> LoadingRow;
        public event EventHandler<DataGridRowEventArgs> UnloadingRow;
        public event EventHandler<DataGridRowDetailsEventArgs> LoadingRowDetails;
        public event EventHandler<EventArgs> CurrentCellChanged;

        public ObservableCollection<DataGridColumn> Columns { get { return columns; } }

        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public bool AutoGenerateColumns { get { return (bool)GetValue(AutoGenerateColumnsProperty); } set { SetValue(AutoGenerateColumnsProperty, value); } }
        public DataGridLength ColumnWidth { get { return (DataGridLength)GetValue(ColumnWidthProperty); } set { SetValue(ColumnWidthProperty, value); } }
        public double MinColumnWidth { get { return (double)GetValue(MinColumnWidthProperty); } set { SetValue(MinColumnWidthProperty, value); } }
        public double MaxColumnWidth { get { return (double)GetValue(MaxColumnWidthProperty); } set { SetValue(MaxColumnWidthProperty, value); } }
        public bool CanUserResizeColumns { get { return (bool)GetValue(CanUserResizeColumnsProperty); } set { SetValue(CanUserResizeColumnsProperty, value); } }
        public int FrozenColumnCount { get { return (int)GetValue(FrozenColumnCountProperty); } set { SetValue(FrozenColumnCountProperty, value); } }
        public DataGridHeadersVisibility HeadersVisibility { get { return (DataGridHeadersVisibility)GetValue(HeadersVisibilityProperty); } set { SetValue(HeadersVisibilityProperty, value); } }
        public DataGridClipboardCopyMode ClipboardCopyMode { get { return (DataGridClipboardCopyMode)GetValue(ClipboardCopyModeProperty); } set { SetValue(ClipboardCopyModeProperty, value); } }
        public DataTemplate RowDetailsTemplate { get { return (DataTemplate)GetValue(RowDetailsTemplateProperty); } set { SetValue(RowDetailsTemplateProperty, value); } }
        public DataGridRowDetailsVisibilityMode RowDetailsVisibilityMode { get { return (DataGridRowDetailsVisibilityMode)GetValue(RowDetailsVisibilityModeProperty); } set { SetValue(RowDetailsVisibilityModeProperty, value); } }
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
        /// <summary>
        /// SelectedItem and SelectedIndex have no public setter in this stub and change only
        /// through clicks and the driver's select. In Silverlight both can also be set from code or
        /// through a binding.
        /// </summary>
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } }
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } }

        public ScrollBarVisibility VerticalScrollBarVisibility { get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); } set { SetValue(VerticalScrollBarVisibilityProperty, value); } }

        /// <summary>
        /// The column of the current cell, null when there is none.
        /// </summary>
        public DataGridColumn CurrentColumn
        {
            get { return currentColumn; }
        }

        internal DataGridRow FindRow(object item)
        {
            int index = IndexOfItem(item);
            return index < 0 ? null : rows[index];
        }

        private int IndexOfItem(object item)
        {
            return item == null ? -1 : items.IndexOf(item);
        }

        private static bool IsPlaceholder(object item)
        {
            return item != null && item.GetType() == typeof(object);
        }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            foreach (UIElement child in base.GetVisualChildren())
            {
                yield return child;
            }
            foreach (DataGridRow row in rows.ToArray())
            {
                yield return row;
            }
        }

        // ---- items and rows ----

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataGrid grid = (DataGrid)d;
            if (grid.observedSource != null)
            {
                grid.observedSource.CollectionChanged -= grid.OnSourceCollectionChanged;
            }
            grid.observedSource = e.NewValue as INotifyCollectionChanged;
            if (grid.observedSource != null)
            {
                grid.observedSource.CollectionChanged += grid.OnSourceCollectionChanged;
            }
            grid.editingItem = null;
            grid.editingColumn = null;
            grid.listSort.Clear();
            grid.conversionError = null;
            grid.ValidationErrors.Clear();
            grid.UnloadRows();
            grid.Select(null);
            grid.SetCurrentCell(null, null);
            if (grid.AutoGenerateColumns)
            {
                grid.GenerateColumns();
            }
            grid.LoadRows();
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count == 1 && e.NewStartingIndex >= 0 && e.NewStartingIndex <= items.Count)
            {
                InsertRow(e.NewStartingIndex, e.NewItems[0]);
                SyncSelection();
                return;
            }
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null && e.OldItems.Count == 1
                && e.OldStartingIndex >= 0 && e.OldStartingIndex < items.Count && Equals(items[e.OldStartingIndex], e.OldItems[0]))
            {
                UnloadRow(rows[e.OldStartingIndex]);
                rows.RemoveAt(e.OldStartingIndex);
                items.RemoveAt(e.OldStartingIndex);
                SyncSelection();
                return;
            }
            UnloadRows();
            LoadRows();
        }

        private void LoadRows()
        {
            IEnumerable source = ItemsSource;
            if (source != null)
            {
                List<object> list = source.Cast<object>().ToList();
                if (listSort.Count > 0 && !(source is ICollectionView))
                {
                    Func<object, object> key = item => ControlSupport.ReadPath(item, listSort[0].PropertyName);
                    list = (listSort[0].Direction == ListSortDirection.Ascending ? list.OrderBy(key) : list.OrderByDescending(key)).ToList();
                }
                for (int i = 0; i < list.Count; i++)
                {
                    InsertRow(i, list[i]);
                }
            }
            SyncSelection();
        }

        /// <summary>
        /// Keeps SelectedIndex in step after rows came or went; the selection goes when its item left the source
        /// (an item the view is only moving keeps it).
        /// </summary>
        private void SyncSelection()
        {
            object selected = SelectedItem;
            if (selected != null && (IndexOfItem(selected) >= 0 || !ItemsSource.Cast<object>().Contains(selected)))
            {
                Select(selected);
            }
        }

        /// <summary>
        /// What a click on a column header does: the rows are sorted by the column's bound property, ascending, or
        /// descending when they were sorted so ascending; through the SortDescriptions of an ICollectionView source.
        /// False when the column is not bound or a row edit cannot commit.
        /// </summary>
        internal bool SortBy(string columnHeader)
        {
            DataGridBoundColumn column = FindColumn(columnHeader) as DataGridBoundColumn;
            if (column == null || string.IsNullOrEmpty(column.BindingPath) || !CommitEdit())
            {
                return false;
            }
            ICollectionView view = ItemsSource as ICollectionView;
            SortDescriptionCollection sorts = view != null ? view.SortDescriptions : listSort;
            bool ascending = !sorts.Contains(new SortDescription(column.BindingPath, ListSortDirection.Ascending));
            sorts.Clear();
            sorts.Add(new SortDescription(column.BindingPath, ascending ? ListSortDirection.Ascending : ListSortDirection.Descending));
            if (view == null)
            {
                UnloadRows();
                LoadRows();
            }
            return true;
        }

        private void InsertRow(int index, object item)
        {
            DataGridRow row = new DataGridRow();
            row.OwningGrid = this;
            row.DataContext = item;
            items.Insert(index, item);
            rows.Insert(index, row);
            AddVisualChild(row);
            foreach (DataGridColumn column in columns)
            {
                row.AddCell(column);
            }
            row.Observe(true);
            // LoadingRow is raised once for each item when its row is made, and rows are never
            // reused. Silverlight virtualizes rows: it raises LoadingRow only as a row scrolls
            // into view and UnloadingRow when that row is recycled for another item.
            LoadingRow?.Invoke(this, new DataGridRowEventArgs(row));
            UpdateDetails(row);
        }

        private void UnloadRows()
        {
            foreach (DataGridRow row in rows.ToArray())
            {
                UnloadRow(row);
            }
            rows.Clear();
            items.Clear();
        }

        private void UnloadRow(DataGridRow row)
        {
            UnloadingRow?.Invoke(this, new DataGridRowEventArgs(row));
            row.Observe(false);
            RemoveVisualChild(row);
            row.OwningGrid = null;
        }

        // ---- columns ----

        /// <summary>
        /// A column per public property of the item type (after dropping the ones made before): a check box column for
        /// bool, else a text column.
        /// </summary>
        private void GenerateColumns()
        {
            foreach (DataGridColumn column in columns.Where(c => c.IsAutoGenerated).ToList())
            {
                columns.Remove(column);
            }
            Type type = ItemType(ItemsSource);
            if (type == null)
            {
                return;
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                bool isBool = property.PropertyType == typeof(bool) || property.PropertyType == typeof(bool?);
                DataGridBoundColumn column = isBool ? (DataGridBoundColumn)new DataGridCheckBoxColumn() : new DataGridTextColumn();
                column.Header = property.Name;
                column.Binding = new Binding(property.Name);
                column.IsReadOnly = property.GetSetMethod() == null;
                column.IsAutoGenerated = true;
                columns.Add(column);
            }
        }

        private static Type ItemType(IEnumerable source)
        {
            if (source == null)
            {
                return null;
            }
            Type generic = source.GetType().GetInterfaces().FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            if (generic != null && generic.GetGenericArguments()[0] != typeof(object))
            {
                return generic.GetGenericArguments()[0];
            }
            object first = source.Cast<object>().FirstOrDefault(o => o != null && !IsPlaceholder(o));
            return first == null ? null : first.GetType();
        }

        internal void OnColumnAdded(DataGridColumn column)
        {
            foreach (DataGridRow row in rows)
            {
                row.AddCell(column);
            }
        }

        internal void OnColumnRemoved(DataGridColumn column)
        {
            foreach (DataGridRow row in rows)
            {
                row.RemoveCell(column);
            }
            if (currentColumn == column)
            {
                SetCurrentCell(currentItem, null);
            }
        }

        internal void RefreshColumn(DataGridColumn column)
        {
            foreach (DataGridRow row in rows)
            {
                row.RefreshCell(column);
            }
        }

        private List<DataGridColumn> ShownColumns()
        {
            return columns.Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndexValue).ToList();
        }

        private DataGridColumn FindColumn(string header)
        {
            return columns.FirstOrDefault(c => c.Header != null && c.Header.ToString() == header)
                ?? columns.OfType<DataGridBoundColumn>().FirstOrDefault(c => header != null && c.BindingPath == header);
        }

        // ---- widths (worked out when read; no layout pass) ----

        /// <summary>
        /// The column's width with DesiredValue and DisplayValue: pixels as set, Auto/SizeTo* from the text lengths,
        /// star columns share what the grid's Width leaves (10000 each when the grid is unbounded, in a Canvas).
        /// </summary>
        internal DataGridLength MeasureColumn(DataGridColumn column)
        {
            DataGridLength set = column.SetWidth;
            if (set.UnitType != DataGridLengthUnitType.Star)
            {
                double desired = DesiredWidth(column, set);
                return new DataGridLength(set.Value, set.UnitType, desired, Clamp(desired, column));
            }
            double available = AvailableWidth();
            double share = UnboundedStarWidth;
            if (!double.IsInfinity(available))
            {
                double fixedWidth = 0;
                double stars = 0;
                foreach (DataGridColumn other in columns.Where(c => c.Visibility == Visibility.Visible))
                {
                    DataGridLength width = other.SetWidth;
                    if (width.UnitType == DataGridLengthUnitType.Star)
                    {
                        stars += width.Value;
                    }
                    else
                    {
                        fixedWidth += Clamp(DesiredWidth(other, width), other);
                    }
                }
                share = stars > 0 ? Math.Max(0, available - fixedWidth) * set.Value / stars : 0;
            }
            double display = Clamp(share, column);
            return new DataGridLength(set.Value, DataGridLengthUnitType.Star, display, display);
        }

        private static double Clamp(double value, DataGridColumn column)
        {
            return Math.Max(column.MinWidth, Math.Min(column.MaxWidth, value));
        }

        private double DesiredWidth(DataGridColumn column, DataGridLength width)
        {
            switch (width.UnitType)
            {
                case DataGridLengthUnitType.Pixel:
                    return width.Value;
                case DataGridLengthUnitType.SizeToHeader:
                    return HeaderWidth(column);
                case DataGridLengthUnitType.SizeToCells:
                    return CellsWidth(column);
                default:
                    return Math.Max(HeaderWidth(column), CellsWidth(column));
            }
        }

        private static double HeaderWidth(DataGridColumn column)
        {
            return DataGridItemValues.Text(column.Header).Length * CharWidth + CellPadding;
        }

        private double CellsWidth(DataGridColumn column)
        {
            double width = 0;
            foreach (object item in items)
            {
                if (!IsPlaceholder(item))
                {
                    double cell = column is DataGridCheckBoxColumn ? 2 * CellPadding : column.GetCellText(item).Length * CharWidth + CellPadding;
                    width = Math.Max(width, cell);
                }
            }
            return width;
        }

        private double AvailableWidth()
        {
            if (!double.IsNaN(Width))
            {
                return Width;
            }
            // When Width is not set and the parent is not a Canvas, the available width is 0, so
            // star columns fall to their MinWidth. Silverlight instead shares out the width the
            // grid is actually arranged at.
            return Parent is Canvas ? double.PositiveInfinity : 0;
        }

        // ---- selection and current cell ----

        /// <summary>
        /// Selects the one item (null: none) and shows or hides details when it changed.
        /// </summary>
        private void Select(object item)
        {
            // Only one item is ever selected here. Silverlight's DataGrid also keeps SelectedItems
            // and, in its default Extended selection mode, lets several rows be selected at once.
            int index = IndexOfItem(item);
            object old = SelectedItem;
            SetValue(SelectedItemProperty, index < 0 ? null : item);
            SetValue(SelectedIndexProperty, index);
            if (!ReferenceEquals(old, SelectedItem))
            {
                UpdateDetails(FindRow(old));
                UpdateDetails(FindRow(SelectedItem));
            }
        }

        private void SetCurrentCell(object item, DataGridColumn column)
        {
            bool changed = !ReferenceEquals(currentItem, item) || currentColumn != column;
            currentItem = item;
            currentColumn = column;
            if (changed)
            {
                CurrentCellChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// What a click on a cell does: the row's item is selected, the cell is focused and becomes current
        /// (column null: keep the current column, else the first shown one). A cell or row being edited is committed first.
        /// </summary>
        internal bool SelectCell(int rowIndex, DataGridColumn column)
        {
            if (rowIndex < 0 || rowIndex >= rows.Count)
            {
                return false;
            }
            object item = items[rowIndex];
            column = column ?? currentColumn ?? ShownColumns().FirstOrDefault();
            if (editingColumn != null && editingColumn != column && !CommitCell())
            {
                return false;
            }
            if (editingItem != null && !ReferenceEquals(editingItem, item) && !CommitEdit())
            {
                return false;
            }
            rowIndex = IndexOfItem(item);
            if (rowIndex < 0)
            {
                return false;
            }
            DataGridCell cell = column == null ? null : rows[rowIndex].GetCell(column);
            if (cell == null || !cell.Focus())
            {
                Focus();
            }
            Select(item);
            SetCurrentCell(item, column);
            return true;
        }

        /// <summary>
        /// The driver's `select GRID TEXT`: "#N" picks row N; else the first cell showing TEXT (its column becomes
        /// current), else the first item whose ToString() is TEXT.
        /// </summary>
        internal bool SelectByText(string text)
        {
            int index;
            if (text != null && text.StartsWith("#", StringComparison.Ordinal) && int.TryParse(text.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
            {
                return SelectCell(index, (DataGridColumn)null);
            }
            List<DataGridColumn> shown = ShownColumns();
            for (int i = 0; i < items.Count; i++)
            {
                foreach (DataGridColumn column in shown)
                {
                    if (!IsPlaceholder(items[i]) && column.GetCellText(items[i]) == text)
                    {
                        return SelectCell(i, column);
                    }
                }
            }
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null && items[i].ToString() == text)
                {
                    return SelectCell(i, (DataGridColumn)null);
                }
            }
            return false;
        }

        // ---- row details ----

        private static void OnRowDetailsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataGrid grid = (DataGrid)d;
            foreach (DataGridRow row in grid.rows.ToArray())
            {
                grid.UpdateDetails(row);
            }
        }

        private void UpdateDetails(DataGridRow row)
        {
            if (row == null)
            {
                return;
            }
            DataGridRowDetailsVisibilityMode mode = RowDetailsVisibilityMode;
            bool visible = RowDetailsTemplate != null && !IsPlaceholder(row.DataContext) && (mode == DataGridRowDetailsVisibilityMode.Visible
                || (mode == DataGridRowDetailsVisibilityMode.VisibleWhenSelected && ReferenceEquals(SelectedItem, row.DataContext)));
            row.DetailsVisibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Instantiates RowDetailsTemplate for the row; its root's DataContext is the row's item.
        /// </summary>
        internal FrameworkElement CreateDetails(DataGridRow row)
        {
            DataTemplate template = RowDetailsTemplate;
            FrameworkElement element = template == null ? null : template.LoadContent() as FrameworkElement;
            if (element != null)
            {
                element.DataContext = row.DataContext;
            }
            return element;
        }

        internal void OnLoadingRowDetails(DataGridRowDetailsEventArgs e)
        {
            LoadingRowDetails?.Invoke(this, e);
        }

        // ---- editing ----

        /// <summary>
        /// Begins editing the row's item at the cell (the placeholder row adds a new item through the view's AddNew).
        /// False when the grid or column is read-only.
        /// </summary>
        internal bool BeginEdit(int rowIndex, string columnHeader)
        {
            DataGridColumn column = FindColumn(columnHeader);
            if (column == null || column.IsReadOnly || !SelectCell(rowIndex, column))
            {
                return false;
            }
            object item = SelectedItem;
            if (item == null || ReferenceEquals(item, editingItem))
            {
                return item != null;
            }
            IEditableCollectionView view = ItemsSource as IEditableCollectionView;
            if (IsPlaceholder(item))
            {
                if (view == null || !view.CanAddNew)
                {
                    return false;
                }
                editingNew = true;
                editingItem = view.AddNew();
                return SelectCell(IndexOfItem(editingItem), column);
            }
            if (view != null)
            {
                view.EditItem(item);
            }
            else if (item is IEditableObject)
            {
                ((IEditableObject)item).BeginEdit();
            }
            editingNew = false;
            editingItem = item;
            return true;
        }

        /// <summary>
        /// Types TEXT into the cell, which shows it; the item gets it only when the cell edit commits (Enter, or
        /// moving to another cell or row). False when the edit could not begin.
        /// </summary>
        internal bool EditCell(int rowIndex, string columnHeader, string text)
        {
            if (!BeginEdit(rowIndex, columnHeader))
            {
                return false;
            }
            DataGridBoundColumn column = FindColumn(columnHeader) as DataGridBoundColumn;
            if (column == null || string.IsNullOrEmpty(column.BindingPath))
            {
                return false;
            }
            editingColumn = column;
            editingText = text;
            TextBlock shown = column.GetCellContent(editingItem) as TextBlock;
            if (shown != null)
            {
                shown.Text = text;
            }
            return true;
        }

        /// <summary>
        /// Ends the cell edit: the bound property is set (converted to its type), the cell shows the item's value
        /// again and the cell errors are collected. False, the cell staying in edit, when the text did not convert.
        /// </summary>
        private bool CommitCell()
        {
            if (editingColumn == null)
            {
                return true;
            }
            conversionError = DataGridItemValues.Write(editingItem, editingColumn.BindingPath, editingText);
            Validate(false);
            if (conversionError != null)
            {
                return false;
            }
            FindRow(editingItem).RefreshCell(editingColumn);
            editingColumn = null;
            return true;
        }

        private void Validate(bool includeRow)
        {
            ValidationErrors.Clear();
            if (conversionError != null)
            {
                ValidationErrors.Add(conversionError);
            }
            IDataErrorInfo info = editingItem as IDataErrorInfo;
            if (info == null)
            {
                return;
            }
            foreach (DataGridBoundColumn column in ShownColumns().OfType<DataGridBoundColumn>())
            {
                string property = DataGridItemValues.LastStep(column.BindingPath);
                string error = property == null ? null : info[property];
                if (!string.IsNullOrEmpty(error) && !ValidationErrors.Contains(error))
                {
                    ValidationErrors.Add(error);
                }
            }
            string rowError = includeRow ? info.Error : null;
            if (!string.IsNullOrEmpty(rowError))
            {
                ValidationErrors.Add(rowError);
            }
        }

        /// <summary>
        /// Commits the cell edit, then the row edit (CommitNew/CommitEdit on the view, else IEditableObject.EndEdit);
        /// refused, the row staying in edit, while the cells or the row (IDataErrorInfo.Error) have errors.
        /// </summary>
        internal bool CommitEdit()
        {
            if (editingItem == null)
            {
                return true;
            }
            if (!CommitCell())
            {
                return false;
            }
            Validate(true);
            if (ValidationErrors.Count > 0)
            {
                return false;
            }
            object item = editingItem;
            editingItem = null;
            IEditableCollectionView view = ItemsSource as IEditableCollectionView;
            if (view != null)
            {
                if (editingNew)
                {
                    view.CommitNew();
                }
                else
                {
                    view.CommitEdit();
                }
            }
            else if (item is IEditableObject)
            {
                ((IEditableObject)item).EndEdit();
            }
            return true;
        }

        /// <summary>
        /// Cancels the cell edit (the cell shows the item's value again) and the row edit: the new item is dropped
        /// (CancelNew) or the item rolled back (CancelEdit).
        /// </summary>
        internal bool CancelEdit()
        {
            if (editingItem == null)
            {
                return false;
            }
            object item = editingItem;
            FindRow(item).RefreshCell(editingColumn);
            editingColumn = null;
            editingItem = null;
            conversionError = null;
            ValidationErrors.Clear();
            IEditableCollectionView view = ItemsSource as IEditableCollectionView;
            if (view != null)
            {
                if (editingNew)
                {
                    view.CancelNew();
                }
                else if (view.CanCancelEdit)
                {
                    view.CancelEdit();
                }
            }
            else if (item is IEditableObject)
            {
                ((IEditableObject)item).CancelEdit();
            }
            return true;
        }

        // ---- keys and clipboard ----

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
            {
                return;
            }
            bool control = (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Apple)) != 0;
            if (control && (e.Key == Key.C || e.Key == Key.Insert))
            {
                e.Handled = CopySelection();
            }
            else if (e.Key == Key.Escape && editingItem != null)
            {
                // Escape cancels the cell edit and the row edit in one step here. In Silverlight
                // the first Escape cancels only the cell edit, and a second one cancels the row
                // edit.
                e.Handled = CancelEdit();
            }
            else if (e.Key == Key.Enter && editingItem != null)
            {
                // Enter commits here and leaves the current cell where it is. Silverlight's
                // DataGrid commits and also moves the current cell down one row.
                CommitEdit();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Puts the selected row on the clipboard: shown columns in display order, tab-separated,
        /// the header line first for IncludeHeader; cell text through each column's ClipboardContentBinding.
        /// </summary>
        internal bool CopySelection()
        {
            DataGridClipboardCopyMode mode = ClipboardCopyMode;
            object item = SelectedItem;
            if (mode == DataGridClipboardCopyMode.None || item == null || IsPlaceholder(item))
            {
                return false;
            }
            List<DataGridColumn> shown = ShownColumns();
            StringBuilder text = new StringBuilder();
            if (mode == DataGridClipboardCopyMode.IncludeHeader)
            {
                text.Append(string.Join("\t", shown.Select(c => DataGridItemValues.Text(c.Header)))).Append("\r\n");
            }
            text.Append(string.Join("\t", shown.Select(c => DataGridItemValues.Text(DataGridItemValues.Read(item, c.ClipboardContentBinding))))).Append("\r\n");
            Clipboard.SetText(text.ToString());
            return true;
        }
    }
}
