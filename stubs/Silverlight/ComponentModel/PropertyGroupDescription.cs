// Stand-in for Silverlight's System.Windows.Data.PropertyGroupDescription: groups items by the value of a property path.
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Data
{
    /// <summary>
    /// Groups items by the value at PropertyName (a dotted path of public properties); an empty path
    /// groups by the item itself, and a missing property or null link gives a null name.
    /// </summary>
    public class PropertyGroupDescription : GroupDescription
    {
        private string _propertyName;

        public PropertyGroupDescription()
        {
        }

        public PropertyGroupDescription(string propertyName)
        {
            _propertyName = propertyName;
        }

        public string PropertyName
        {
            get { return _propertyName; }
            set
            {
                if (_propertyName != value)
                {
                    _propertyName = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("PropertyName"));
                }
            }
        }

        public override object GroupNameFromItem(object item, int level, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(_propertyName))
            {
                return item;
            }
            object value = item;
            foreach (string part in _propertyName.Split('.'))
            {
                if (value == null)
                {
                    return null;
                }
                PropertyInfo property = value.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance);
                if (property == null || property.GetIndexParameters().Length != 0)
                {
                    return null;
                }
                value = property.GetValue(value, null);
            }
            return value;
        }
    }
}
