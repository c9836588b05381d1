// Helpers shared by the stand-in controls (no Silverlight type): host output, internal value changes that keep bindings, property paths.
using System.Collections.Generic;
using System.Reflection;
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

        /// <summary>
        /// The value at a dotted path of public properties of ITEM (ITEM itself for an empty path); null when a
        /// property is missing, a link is null or a getter throws.
        /// </summary>
        internal static object ReadPath(object item, string path)
        {
            object value = item;
            foreach (string step in PathSteps(path))
            {
                PropertyInfo property = value == null ? null : FindProperty(value.GetType(), step);
                if (property == null)
                {
                    return null;
                }
                try
                {
                    value = property.GetValue(value, null);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return value;
        }

        internal static List<string> PathSteps(string path)
        {
            List<string> steps = new List<string>();
            foreach (string step in (path ?? "").Split('.'))
            {
                if (step.Trim().Length > 0)
                {
                    steps.Add(step.Trim());
                }
            }
            return steps;
        }

        internal static PropertyInfo FindProperty(Type type, string name)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.Name == name && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }
            return null;
        }
    }
}
