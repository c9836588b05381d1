// Stand-in for Silverlight's System.Windows.Data.PropertyGroupDescription: groups items by the value of a property path.
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;

namespace System.Windows.Data
{
    /// <summary>
    /// Groups items by the value at its property path (dotted public properties); an empty path
    /// groups by the item itself, and a missing property or null link gives a null name.
    /// </summary>
    public class PropertyGroupDescription : GroupDescription
    {
        private readonly string _propertyName;

        public PropertyGroupDescription(string propertyName)
        {
            _propertyName = propertyName;
        }

        public override object GroupNameFromItem(object item, int level, CultureInfo culture)
        {
            return ControlSupport.ReadPath(item, _propertyName);
        }
    }
}
