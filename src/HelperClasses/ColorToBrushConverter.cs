/*
 * Turns a Color into a new SolidColorBrush for a binding target, and a SolidColorBrush back into
 * its Color. Any other value or target type throws ArgumentException.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Data;

namespace SilverlightControlDemoPage.HelperClasses
{
    internal class ColorToBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // IsAssignableFrom lets targets typed as Brush or object pass, since a SolidColorBrush
            // fits them; a null value fails the is test and throws.
            if ((!(value is Color)) || (!targetType.IsAssignableFrom(typeof(SolidColorBrush))))
                throw new ArgumentException("This converter can only convert Color to SolidColorBrush");
            return new SolidColorBrush((Color)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The reverse direction is stricter: the target type must be exactly Color.
            if ((!(value is SolidColorBrush)) || (targetType != typeof(Color)))
                throw new ArgumentException("This converter can only convert back from SolidColorBrush to Color");
            return ((SolidColorBrush)value).Color;
        }

        #endregion
    }
}
