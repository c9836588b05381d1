// Stand-in for Silverlight's Thumb, its drag event args and handlers, and GridSplitter: a drag comes as one move (dx, dy) and a splitter resizes the pixel-sized rows/columns beside it; no pointer input, no preview, no layout, nothing is drawn.
namespace System.Windows.Controls
{
    public class GridSplitter : Control
    {
        public static readonly DependencyProperty ShowsPreviewProperty = DependencyProperty.Register("ShowsPreview", typeof(bool), typeof(GridSplitter),
            new PropertyMetadata(false));

        public bool ShowsPreview { get { return (bool)GetValue(ShowsPreviewProperty); } set { SetValue(ShowsPreviewProperty, value); } }

        /// <summary>
        /// What the driver's <c>drag</c> does: moves the splitter by (dx, dy). Silverlight's rules pick the direction
        /// (columns unless only the vertical alignment is not Stretch, or a stretched splitter is wider than high) and the
        /// two definitions beside it; those sized in pixels grow and shrink by the move, never below 0.
        /// </summary>
        internal void Drag(double dx, double dy)
        {
            Grid grid = VisualParent as Grid;
            if (grid == null)
            {
                return;
            }
            bool columns;
            if (HorizontalAlignment != HorizontalAlignment.Stretch)
            {
                columns = true;
            }
            else if (VerticalAlignment != VerticalAlignment.Stretch)
            {
                columns = false;
            }
            else
            {
                double width = double.IsNaN(Width) ? Span(grid, true) : Width;
                double height = double.IsNaN(Height) ? Span(grid, false) : Height;
                columns = width <= height;
            }
            if (columns)
            {
                Move(Neighbours(Grid.GetColumn(this), HorizontalAlignment == HorizontalAlignment.Left, HorizontalAlignment == HorizontalAlignment.Right),
                    dx, grid.ColumnDefinitions.Count, i => grid.ColumnDefinitions[i].Width, (i, length) => grid.ColumnDefinitions[i].Width = length);
            }
            else
            {
                Move(Neighbours(Grid.GetRow(this), VerticalAlignment == VerticalAlignment.Top, VerticalAlignment == VerticalAlignment.Bottom),
                    dy, grid.RowDefinitions.Count, i => grid.RowDefinitions[i].Height, (i, length) => grid.RowDefinitions[i].Height = length);
            }
        }

        /// <summary>
        /// The size of the cells the splitter spans, from the pixel-sized definitions (no layout is done).
        /// </summary>
        double Span(Grid grid, bool columns)
        {
            int start = columns ? Grid.GetColumn(this) : Grid.GetRow(this);
            int span = columns ? Grid.GetColumnSpan(this) : Grid.GetRowSpan(this);
            double size = 0;
            for (int i = start; i < start + span; i++)
            {
                GridLength length = columns
                    ? (i < grid.ColumnDefinitions.Count ? grid.ColumnDefinitions[i].Width : GridLength.Auto)
                    : (i < grid.RowDefinitions.Count ? grid.RowDefinitions[i].Height : GridLength.Auto);
                if (length.IsAbsolute)
                {
                    size += length.Value;
                }
            }
            return size;
        }

        static int[] Neighbours(int index, bool atStart, bool atEnd)
        {
            if (atStart)
            {
                return new[] { index - 1, index };
            }
            if (atEnd)
            {
                return new[] { index, index + 1 };
            }
            return new[] { index - 1, index + 1 };
        }

        /// <summary>
        /// Moves the boundary between the definitions at PAIR (both inside COUNT) by DELTA, kept so that neither
        /// pixel size goes below 0; star and auto sizes stay as they are.
        /// </summary>
        static void Move(int[] pair, double delta, int count, Func<int, GridLength> get, Action<int, GridLength> set)
        {
            if (pair[0] < 0 || pair[1] >= count)
            {
                return;
            }
            GridLength before = get(pair[0]);
            GridLength after = get(pair[1]);
            if (before.IsAbsolute && before.Value + delta < 0)
            {
                delta = -before.Value;
            }
            if (after.IsAbsolute && after.Value - delta < 0)
            {
                delta = after.Value;
            }
            set(pair[0], before.IsAbsolute ? new GridLength(before.Value + delta) : before);
            set(pair[1], after.IsAbsolute ? new GridLength(after.Value - delta) : after);
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Thumb : Control
    {
        public event DragStartedEventHandler DragStarted;
        public event DragDeltaEventHandler DragDelta;

        /// <summary>
        /// What the driver's <c>drag</c> does: DragStarted, then one DragDelta of (dx, dy).
        /// </summary>
        internal void Drag(double dx, double dy)
        {
            if (!IsEnabled)
            {
                return;
            }
            Focus();
            DragStartedEventHandler started = DragStarted;
            if (started != null)
            {
                started(this, new DragStartedEventArgs { OriginalSource = this });
            }
            DragDeltaEventHandler delta = DragDelta;
            if (delta != null)
            {
                delta(this, new DragDeltaEventArgs(dx, dy) { OriginalSource = this });
            }
        }
    }

    public sealed class DragStartedEventArgs : RoutedEventArgs
    {
    }

    public sealed class DragDeltaEventArgs : RoutedEventArgs
    {
        public DragDeltaEventArgs(double horizontalChange, double verticalChange)
        {
            HorizontalChange = horizontalChange;
            VerticalChange = verticalChange;
        }

        public double HorizontalChange { get; private set; }

        public double VerticalChange { get; private set; }
    }

    public delegate void DragStartedEventHandler(object sender, DragStartedEventArgs e);

    public delegate void DragDeltaEventHandler(object sender, DragDeltaEventArgs e);
}
