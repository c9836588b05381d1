// Stand-in for Silverlight's System.ComponentModel.GroupDescription: the base of the rules that put items into groups.
using System.Globalization;

namespace System.ComponentModel
{
    /// <summary>
    /// Tells a collection view which group an item belongs to at one grouping level.
    /// </summary>
    public abstract class GroupDescription
    {
        public abstract object GroupNameFromItem(object item, int level, CultureInfo culture);

        public virtual bool NamesMatch(object groupName, object itemName)
        {
            return object.Equals(groupName, itemName);
        }
    }
}
