// Stand-in for Silverlight's Popup, PlacementMode, ToolTipService, ToolTip and ChildWindow: open/closed state, offsets and dialog results, open popups listed for the plug-in host; nothing is drawn or placed, tooltips never show.
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    public static class ToolTipService
    {
        public static readonly DependencyProperty ToolTipProperty = DependencyProperty.RegisterAttached("ToolTip", typeof(object), typeof(ToolTipService),
            new PropertyMetadata(null, OnToolTipChanged));
        public static readonly DependencyProperty PlacementProperty = DependencyProperty.RegisterAttached("Placement", typeof(PlacementMode), typeof(ToolTipService),
            new PropertyMetadata(PlacementMode.Mouse));

        public static object GetToolTip(DependencyObject element)
        {
            return element.GetValue(ToolTipProperty);
        }

        public static void SetToolTip(DependencyObject element, object value)
        {
            element.SetValue(ToolTipProperty, value);
        }

        public static PlacementMode GetPlacement(DependencyObject element)
        {
            return (PlacementMode)element.GetValue(PlacementProperty);
        }

        public static void SetPlacement(DependencyObject element, PlacementMode value)
        {
            element.SetValue(PlacementProperty, value);
        }

        /// <summary>
        /// A tooltip element is not in the tree; it takes the DataContext of the element it belongs to.
        /// </summary>
        static void OnToolTipChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement oldTip = e.OldValue as FrameworkElement;
            FrameworkElement newTip = e.NewValue as FrameworkElement;
            if (oldTip != null)
            {
                oldTip.ClearValue(FrameworkElement.DataContextProperty);
            }
            if (newTip != null && d is FrameworkElement)
            {
                newTip.SetBinding(FrameworkElement.DataContextProperty, new Binding("DataContext") { Source = d });
            }
        }
    }

    public class ToolTip : ContentControl
    {
    }

    /// <summary>
    /// Show() opens the window in a popup of its own (so the host lists it with the open popups); setting
    /// DialogResult or Close() closes it and raises Closed.
    /// </summary>
    public class ChildWindow : ContentControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(ChildWindow),
            new PropertyMetadata(null));

        Popup host;
        bool? dialogResult;

        public event EventHandler Closed;

        public object Title { get { return GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }

        public bool? DialogResult
        {
            get { return dialogResult; }
            set
            {
                dialogResult = value;
                Close();
            }
        }

        internal bool IsShown
        {
            get { return host != null && host.IsOpen; }
        }

        public void Show()
        {
            if (host == null)
            {
                host = new Popup();
                host.Child = this;
            }
            dialogResult = null;
            host.IsOpen = true;
        }

        public void Close()
        {
            if (!IsShown)
            {
                return;
            }
            host.IsOpen = false;
            EventHandler handler = Closed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public enum PlacementMode
    {
        Bottom = 2,
        Right = 4,
        Mouse = 7,
        Left = 9,
        Top = 10
    }

    /// <summary>
    /// Child is a visual child of the popup and is live only while IsOpen; an open popup is in
    /// PluginServices.OpenPopups (reopening moves it to the end: the front).
    /// </summary>
    [ContentProperty("Child")]
    public sealed class Popup : FrameworkElement
    {
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(UIElement), typeof(Popup),
            new PropertyMetadata(null, OnChildPropertyChanged));
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Popup),
            new PropertyMetadata(false, OnIsOpenChanged));
        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(Popup),
            new PropertyMetadata(0.0));
        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof(double), typeof(Popup),
            new PropertyMetadata(0.0));

        public UIElement Child { get { return (UIElement)GetValue(ChildProperty); } set { SetValue(ChildProperty, value); } }
        public bool IsOpen { get { return (bool)GetValue(IsOpenProperty); } set { SetValue(IsOpenProperty, value); } }
        public double HorizontalOffset { get { return (double)GetValue(HorizontalOffsetProperty); } set { SetValue(HorizontalOffsetProperty, value); } }
        public double VerticalOffset { get { return (double)GetValue(VerticalOffsetProperty); } set { SetValue(VerticalOffsetProperty, value); } }

        /// <summary>
        /// An open popup without a parent is a root of the screen; the child is live while the popup is open and live.
        /// </summary>
        internal override bool IsChildLive(UIElement child)
        {
            return IsOpen && IsLive;
        }

        internal override System.Collections.Generic.IEnumerable<UIElement> GetVisualChildren()
        {
            UIElement child = Child;
            return child == null ? new UIElement[0] : new[] { child };
        }

        static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Popup popup = (Popup)d;
            bool open = (bool)e.NewValue;
            lock (PluginServices.OpenPopups)
            {
                PluginServices.OpenPopups.Remove(popup);
                if (open)
                {
                    PluginServices.OpenPopups.Add(popup);
                }
            }
            popup.SetRoot(open && popup.VisualParent == null);
            popup.UpdateLiveChildren();
        }
    }
}
