using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace SilverlightControlDemoPage
{
    /// <summary>
    /// Comparer object used to compare items with respect to 
    /// the sorting rule of a particular view.
    /// </summary>
    internal class NewItemSortFieldComparer : IComparer<object>
    {
        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        internal NewItemSortFieldComparer() { }

        /// <summary>
        /// Constructor for NewItemSortFieldComparer which will ensure all side effects
        /// related to the underlying ICollectionView is set up properly
        /// for this comparer instance.
        /// </summary>
        /// <param name="collectionView">The collectionView this comparer serve for</param>
        public NewItemSortFieldComparer(ICollectionView collectionView)
        {
            // Sort fields are copied into _fields once here, so sort descriptions added to the
            // view later are not seen by this comparer.
            _collectionView = collectionView;

            _sortFields = collectionView.SortDescriptions;
            _fields = CreatePropertyInfo(_sortFields);
            // A null view culture falls back to the invariant culture inside
            // NewItemCultureSensitiveComparer.
            _comparer = new NewItemCultureSensitiveComparer(collectionView.Culture);
        }

        /// <summary>
        /// Compare function expected by IComparer's interface that helps determine
        /// a the correct position (before/after/equal) of instance x with comparing
        /// to instance y
        /// </summary>
        /// <param name="x">intance to be compared</param>
        /// <param name="y">instance to be compared with</param>
        /// <returns>-1, 0, 1 with regards to within result or before/after/equal</returns>
        public int Compare(object x, object y)
        {
            int result = 0;

            // Fields are compared in sort-description order and the first non-zero result decides,
            // so later fields only break ties.
            for (int i = 0; i < _fields.Length; ++i)
            {
                Type propertyType = _fields[i].PropertyType;

                // Property types are resolved on first use and cached in _fields, so the lookup
                // runs at most once per field unless both items are null.
                if (propertyType == null)
                {
                    // We can't get for the type info from just collectionView, try
                    // looking up from the live item object for actual type.
                    if (x != null)
                    {
                        // Assign through _fields[i] rather than a local copy: SortPropertyInfo is
                        // a struct, and a copy would drop the cached type.
                        _fields[i].PropertyType = NewItemTypeHelper.GetNestedPropertyType(x.GetType(), _fields[i].PropertyPath);
                        propertyType = _fields[i].PropertyType;
                    }

                    if ((_fields[i].PropertyType == null)  // no result from (x)
                        && (y != null))  // try (y).
                    {
                        _fields[i].PropertyType = NewItemTypeHelper.GetNestedPropertyType(y.GetType(), _fields[i].PropertyPath);
                        propertyType = _fields[i].PropertyType;
                    }
                }

                object xv = _fields[i].GetValue(x);
                object yv = _fields[i].GetValue(y);

                // String fields use the culture-aware comparer. Other types use
                // Comparer<T>.Default for the resolved type, built by reflection and cached per
                // field.
                if (propertyType == typeof(string))
                {
                    result = _comparer.Compare(xv, yv);
                }
                else
                {
                    IComparer cp = _fields[i].Comparer;

                    if (propertyType != null && cp == null)
                    {
                        _fields[i].Comparer = typeof(Comparer<>).MakeGenericType(propertyType).GetProperty("Default").GetValue(null,null) as IComparer;
                        cp = _fields[i].Comparer;
                    }

                    // If the type could not be resolved, the field counts as equal and the next
                    // field decides.
                    result = (cp != null) ? cp.Compare(xv, yv) : 0;
                }

                // A descending field reverses the result, so 1 becomes -1.
                if (_fields[i].Descending)
                {
                    // Flip the sign.
                    result = -result;
                }

                if (result != 0)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Retrieve the index of a new item within the collection that it belongs to.
        /// </summary>
        /// <param name="x">the new item</param>
        /// <param name="list">the collection to search in</param>
        /// <returns>the insert index of the specified list, or index of x if it already exist
        /// in collection.</returns>
        public int FindInsertIndex(object x, IList list)
        {
            // Binary search. The list must already be sorted by this comparer. Example: for [1, 3,
            // 5] and x = 4, mid 1 sends low to 2, mid 2 sends high to 1, and 2 is returned. An
            // empty list returns 0.
            int low = 0;
            int high = list.Count - 1;

            while (low <= high)
            {
                int mid = (low + high) / 2;
                int compareResult = Compare(x, list[mid]);

                if (compareResult == 0)
                {
                    // With duplicates this is whichever equal element the search hits, not
                    // necessarily the first one.
                    return mid;
                }
                else if (compareResult > 0) // x should be after mid
                {
                    low = mid + 1;
                }
                else // if (compareResult < 0, x should be before mid
                {
                    high = mid - 1;
                }
            }

            // When no element compares equal, low is the position that keeps the list in order.
            return low;
        }

        private static SortPropertyInfo[] CreatePropertyInfo(SortDescriptionCollection sortFields)
        {
            // Comparer and PropertyType start null and are filled in lazily by Compare.
            SortPropertyInfo[] infoSet = new SortPropertyInfo[sortFields.Count];

            for (int i = 0; i < sortFields.Count; ++i)
            {
                infoSet[i].PropertyPath = sortFields[i].PropertyName;
                infoSet[i].Descending = (sortFields[i].Direction == ListSortDirection.Descending);
            }
            return infoSet;
        }

        /// <summary>
        /// private struct to represent each sort field in sortDescriptions,
        /// each with its own field name, whether sort direction is descending,
        /// each containing a comparer and each with optional PropertyType value 
        /// to help in comparison.
        /// </summary>
        private struct SortPropertyInfo
        {
            internal System.String PropertyPath;
            internal bool Descending;
            internal IComparer Comparer;
            internal Type PropertyType;

            /// <summary>
            /// return value of a type's property as result of its path.
            /// </summary>
            /// <param name="o">object where to have the property value extracted from</param>
            /// <returns>the property value</returns>
            internal object GetValue(object o)
            {
                // An empty path sorts by the item itself. The item is returned only when its
                // runtime type exactly matches the resolved type, otherwise null.
                if (string.IsNullOrEmpty(PropertyPath))
                {
                    return (PropertyType == o.GetType()) ? o : null;
                }
                Exception missingPropertyException;
                object result = NewItemTypeHelper.GetNestedPropertyValue(o, PropertyPath, PropertyType, out missingPropertyException);
                // A sort field naming a property the item lacks makes Compare throw rather than
                // treat the value as null.
                if (missingPropertyException != null)
                {
                    throw missingPropertyException;
                }
                return result;
            }
        }

        /// <summary>
        /// A comparer that take into consideration of comparing culture.
        /// The culture applies only to strings; other values use the default comparer.
        /// A (null) value is considered smaller than any other value,
        /// two (null) values are equivalent.
        /// </summary>
        private class NewItemCultureSensitiveComparer : IComparer<object>
        {
            /// <summary>
            /// constructor with specified culture, default to invariant if culture specified is null.
            /// </summary>
            /// <param name="culture">the culture to be use for string comparison</param>
            public NewItemCultureSensitiveComparer(CultureInfo culture)
            {
                _culture = culture ?? CultureInfo.InvariantCulture;
            }

            /// <summary>
            /// Comparer function that returns the comparison result for string
            /// type from using the culture initiated with this comparer, and for
            /// non string type, rely on basic comparer used for ICollectionView
            /// </summary>
            /// <param name="x">first item to compare</param>
            /// <param name="y">second item to compare</param>
            /// <returns>
            /// returns 1 if x is greater
            /// -1 if y is greater
            /// 0 if they are equal
            /// </returns>
            public int Compare (Object x, Object y)
            {
                // Null sorts before any value, and two nulls are equal.
                if (x == null)
                {
                    return (y != null) ? -1 : 0;
                }
                if (y == null)
                {
                    return 1;
                }
                if (x.GetType() == typeof(string)
                    && y.GetType() == typeof(string))
                {
                    return _culture.CompareInfo.Compare((string) x, (string) y);
                }
                else
                {
                    // Mixed or non-string values go to the default object comparer, which throws
                    // ArgumentException when neither value implements IComparable.
                    return Comparer<object>.Default.Compare(x, y);
                }
            }

            private CultureInfo _culture;
        }


        /// <summary>
        /// collectionView class that use this comparer to retrieve its sortfields.
        /// </summary>
        private ICollectionView _collectionView;
        /// <summary>
        /// List of SortPropertyInfo that corresponds with the sortfields from collectionview.
        /// </summary>
        private SortPropertyInfo[] _fields;
        /// <summary>
        /// The sortfields that will be used during comparison.
        /// </summary>
        private SortDescriptionCollection _sortFields;
        /// <summary>
        /// Culture sensitive comparer used for string values, which uses the
        /// culture of the collection view.
        /// </summary>
        private IComparer<object> _comparer;
    }
}
