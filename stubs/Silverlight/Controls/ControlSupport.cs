// Helpers shared by the stand-in controls (no Silverlight type): host output and internal value changes that keep bindings.
using System.Collections.Generic;
using System.Windows.Data;

namespace System.Windows.Controls
{
    internal static class ControlSupport
    {
        /// <summary>
        /// Prints one line of what the browser or the user would see.
        /// </summary>
        internal static void Print(string line)
        {
            Action<string> output = PluginServices.Output;
            if (output != null)
            {
                output(line);
            }
        }

        /// <summary>
        /// Changes a value the way a control does by itself: a TwoWay binding stays and pushes the value,
        /// any other binding stays in place.
        /// </summary>
        internal static void SetCurrentValue(DependencyObject d, DependencyProperty dp, object value)
        {
            BindingExpression binding = d.GetBindingCore(dp);
            if (binding != null && binding.ParentBinding.Mode != BindingMode.TwoWay)
            {
                d.SetValueInternal(dp, value);
            }
            else
            {
                d.SetValue(dp, value);
            }
        }

        /// <summary>
        /// An element header is the first child of its headered control (TabItem, TreeViewItem).
        /// </summary>
        internal static IEnumerable<UIElement> WithHeader(UIElement owner, object header, IEnumerable<UIElement> others)
        {
            List<UIElement> children = new List<UIElement>();
            UIElement element = header as UIElement;
            if (element != null && element.VisualParent == owner)
            {
                children.Add(element);
            }
            foreach (UIElement child in others)
            {
                if (child != element)
                {
                    children.Add(child);
                }
            }
            return children;
        }

        internal static void OnHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement owner = (UIElement)d;
            UIElement oldHeader = e.OldValue as UIElement;
            if (oldHeader != null && oldHeader.VisualParent == owner)
            {
                owner.RemoveVisualChild(oldHeader);
            }
            owner.AddVisualChild(e.NewValue as UIElement);
        }
    }
}
