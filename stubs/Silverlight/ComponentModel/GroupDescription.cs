// Stand-in for Silverlight's System.ComponentModel.GroupDescription: the base of the rules that put items into groups.
using System.Collections.ObjectModel;
using System.Globalization;

namespace System.ComponentModel
{
    /// <summary>
    /// Tells a collection view which group an item belongs to at one grouping level.
    /// </summary>
    public abstract class GroupDescription : INotifyPropertyChanged
    {
        private ObservableCollection<object> _groupNames;

        protected GroupDescription()
        {
            _groupNames = new ObservableCollection<object>();
            _groupNames.CollectionChanged += delegate { OnPropertyChanged(new PropertyChangedEventArgs("GroupNames")); };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Names of groups that exist even while empty, in this order before any others.
        /// </summary>
        public ObservableCollection<object> GroupNames
        {
            get { return _groupNames; }
        }

        public abstract object GroupNameFromItem(object item, int level, CultureInfo culture);

        public virtual bool NamesMatch(object groupName, object itemName)
        {
            return object.Equals(groupName, itemName);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
