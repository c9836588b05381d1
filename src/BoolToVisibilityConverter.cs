/*
 * Value converter for bindings that maps true to Visible and false to Collapsed, and back.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace SilverlightControlDemoPage
{
    /// <summary>
    /// Converts a boolean to a Visibility value and back.
    /// </summary>
    public class BoolToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing requires a bool; a null or non-bool value makes this cast throw.
            bool isVisible = (bool)value;
            return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility = (Visibility)value;
            // Only Collapsed yields false; Visible or any other value yields true.
            return (visibility == Visibility.Collapsed ? false : true);
        }
        #endregion
    }
}
