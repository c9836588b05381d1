// Stand-in for Silverlight's System.ComponentModel.SortDescription: a property name and a direction.
namespace System.ComponentModel
{
    /// <summary>
    /// One sort criterion of a collection view: the property to sort by and the direction.
    /// </summary>
    public struct SortDescription
    {
        private string _propertyName;
        private ListSortDirection _direction;

        public SortDescription(string propertyName, ListSortDirection direction)
        {
            if (direction != ListSortDirection.Ascending && direction != ListSortDirection.Descending)
            {
                throw new InvalidEnumArgumentException("direction", (int)direction, typeof(ListSortDirection));
            }
            _propertyName = propertyName;
            _direction = direction;
        }

        /// <summary>
        /// PropertyName and Direction are read-only here, and there is no IsSealed; in Silverlight
        /// both properties have setters, and the struct also has an IsSealed property.
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
        }

        public ListSortDirection Direction
        {
            get { return _direction; }
        }

        public override bool Equals(object obj)
        {
            return obj is SortDescription && this == (SortDescription)obj;
        }

        public override int GetHashCode()
        {
            return (_propertyName == null ? 0 : _propertyName.GetHashCode()) ^ (int)_direction;
        }

        public static bool operator ==(SortDescription sd1, SortDescription sd2)
        {
            return sd1._propertyName == sd2._propertyName && sd1._direction == sd2._direction;
        }

        public static bool operator !=(SortDescription sd1, SortDescription sd2)
        {
            return !(sd1 == sd2);
        }
    }
}
