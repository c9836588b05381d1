using System;
using System.Reflection;

namespace SilverlightControlDemoPage
{
    /// <summary>
    /// Reflection helpers that follow a dotted property path ("Address.City") through public
    /// instance properties, for sorting items by a path.
    /// </summary>
    internal static class NewItemTypeHelper
    {
        /// <summary>
        /// Returns the type of the property at the end of the path, starting from the given type.
        /// An empty path gives the type itself.
        /// </summary>
        /// <param name="parentType">the type the path starts from</param>
        /// <param name="propertyPath">property names separated by dots</param>
        /// <returns>the property type, or null when a property on the path does not exist</returns>
        internal static Type GetNestedPropertyType(Type parentType, string propertyPath)
        {
            if (string.IsNullOrEmpty(propertyPath))
            {
                return parentType;
            }

            Type type = parentType;
            foreach (string name in propertyPath.Split('.'))
            {
                PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                {
                    return null;
                }
                type = property.PropertyType;
            }
            return type;
        }

        /// <summary>
        /// Returns the value at the end of the path, starting from the given item.
        /// </summary>
        /// <param name="item">the object the path starts from</param>
        /// <param name="propertyPath">property names separated by dots</param>
        /// <param name="propertyType">the expected type of the value, or null if not known; a value
        /// of another type is returned as null</param>
        /// <param name="exception">set when a property on the path is missing, otherwise null</param>
        /// <returns>the value, or null when the item or a link of the path is null</returns>
        internal static object GetNestedPropertyValue(object item, string propertyPath, Type propertyType, out Exception exception)
        {
            exception = null;
            object value = item;
            foreach (string name in propertyPath.Split('.'))
            {
                if (value == null)
                {
                    // A null link ends the path; the item sorts as null rather than failing.
                    return null;
                }
                PropertyInfo property = value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null)
                {
                    exception = new InvalidOperationException(string.Format(
                        "The property '{0}' was not found on type '{1}'.", name, value.GetType().Name));
                    return null;
                }
                value = property.GetValue(value, null);
            }

            // Items of different types may carry the same path with different property types;
            // only values the comparer for propertyType can handle are passed on.
            if (value != null && propertyType != null && !propertyType.IsInstanceOfType(value))
            {
                return null;
            }
            return value;
        }
    }
}
