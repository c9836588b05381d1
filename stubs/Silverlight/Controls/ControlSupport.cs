// Helpers shared by the stand-in controls (no Silverlight type): host output and internal value changes that keep bindings.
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
    }
}
