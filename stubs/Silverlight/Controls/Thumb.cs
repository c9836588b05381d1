// Stand-in for Silverlight's Thumb, its drag event args and handlers, and GridSplitter: a drag comes as one move (dx, dy) and a splitter resizes the pixel-sized rows/columns beside it; no pointer input, no preview, no layout, nothing is drawn.
using System.Windows.Controls.Primitives;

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
                int index = Grid.GetColumn(this);
                int[] pair = Neighbours(index, HorizontalAlignment == HorizontalAlignment.Left, HorizontalAlignment == HorizontalAlignment.Right);
                if (pair[0] >= 0 && pair[1] < grid.ColumnDefinitions.Count)
                {
                    ColumnDefinition before = grid.ColumnDefinitions[pair[0]];
                    ColumnDefinition after = grid.ColumnDefinitions[pair[1]];
                    double delta = Limit(dx, before.Width, after.Width);
                    before.Width = Resize(before.Width, delta);
                    after.Width = Resize(after.Width, -delta);
                }
            }
            else
            {
                int index = Grid.GetRow(this);
                int[] pair = Neighbours(index, VerticalAlignment == VerticalAlignment.Top, VerticalAlignment == VerticalAlignment.Bottom);
                if (pair[0] >= 0 && pair[1] < grid.RowDefinitions.Count)
                {
                    RowDefinition before = grid.RowDefinitions[pair[0]];
                    RowDefinition after = grid.RowDefinitions[pair[1]];
                    double delta = Limit(dy, before.Height, after.Height);
                    before.Height = Resize(before.Height, delta);
                    after.Height = Resize(after.Height, -delta);
                }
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

        static double Limit(double delta, GridLength before, GridLength after)
        {
            if (before.IsAbsolute && before.Value + delta < 0)
            {
                delta = -before.Value;
            }
            if (after.IsAbsolute && after.Value - delta < 0)
            {
                delta = after.Value;
            }
            return delta;
        }

        static GridLength Resize(GridLength length, double delta)
        {
            return length.IsAbsolute ? new GridLength(length.Value + delta) : length;
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Thumb : Control
    {
        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging", typeof(bool), typeof(Thumb),
            new PropertyMetadata(false));

        public event DragStartedEventHandler DragStarted;
        public event DragDeltaEventHandler DragDelta;
        public event DragCompletedEventHandler DragCompleted;

        public bool IsDragging
        {
            get { return (bool)GetValue(IsDraggingProperty); }
        }

        /// <summary>
        /// What the driver's <c>drag</c> does: DragStarted, one DragDelta of (dx, dy), DragCompleted.
        /// </summary>
        internal void Drag(double dx, double dy)
        {
            if (!IsEnabled)
            {
                return;
            }
            Focus();
            SetValueInternal(IsDraggingProperty, true);
            try
            {
                DragStartedEventHandler started = DragStarted;
                if (started != null)
                {
                    started(this, new DragStartedEventArgs(0, 0) { OriginalSource = this });
                }
                DragDeltaEventHandler delta = DragDelta;
                if (delta != null)
                {
                    delta(this, new DragDeltaEventArgs(dx, dy) { OriginalSource = this });
                }
            }
            finally
            {
                SetValueInternal(IsDraggingProperty, false);
            }
            DragCompletedEventHandler completed = DragCompleted;
            if (completed != null)
            {
                completed(this, new DragCompletedEventArgs(dx, dy, false) { OriginalSource = this });
            }
        }
    }

    public sealed class DragStartedEventArgs : RoutedEventArgs
    {
        public DragStartedEventArgs(double horizontalOffset, double verticalOffset)
        {
            HorizontalOffset = horizontalOffset;
            VerticalOffset = verticalOffset;
        }

        public double HorizontalOffset { get; private set; }

        public double VerticalOffset { get; private set; }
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

    public sealed class DragCompletedEventArgs : RoutedEventArgs
    {
        public DragCompletedEventArgs(double horizontalChange, double verticalChange, bool canceled)
        {
            HorizontalChange = horizontalChange;
            VerticalChange = verticalChange;
            Canceled = canceled;
        }

        public double HorizontalChange { get; private set; }

        public double VerticalChange { get; private set; }

        public bool Canceled { get; private set; }
    }

    public delegate void DragStartedEventHandler(object sender, DragStartedEventArgs e);

    public delegate void DragDeltaEventHandler(object sender, DragDeltaEventArgs e);

    public delegate void DragCompletedEventHandler(object sender, DragCompletedEventArgs e);
}
