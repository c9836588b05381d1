// Stand-in for Silverlight's System.ComponentModel.ICollectionView: the interface only, with the members the app reads through it.
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;

namespace System.ComponentModel
{
    /// <summary>
    /// A view over a collection that can sort it.
    /// </summary>
    public interface ICollectionView : IEnumerable, INotifyCollectionChanged
    {
        CultureInfo Culture { get; set; }

        SortDescriptionCollection SortDescriptions { get; }
    }
}
