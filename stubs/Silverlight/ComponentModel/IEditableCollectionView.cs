// Stand-in for Silverlight's System.ComponentModel.IEditableCollectionView: the interface only (add, edit, remove through a view).
namespace System.ComponentModel
{
    /// <summary>
    /// A collection view that can add, edit and remove items in transactions.
    /// </summary>
    public interface IEditableCollectionView
    {
        bool CanAddNew { get; }

        bool CanCancelEdit { get; }

        bool CanRemove { get; }

        object CurrentAddItem { get; }

        object CurrentEditItem { get; }

        bool IsAddingNew { get; }

        bool IsEditingItem { get; }

        NewItemPlaceholderPosition NewItemPlaceholderPosition { get; set; }

        object AddNew();

        void CancelEdit();

        void CancelNew();

        void CommitEdit();

        void CommitNew();

        void EditItem(object item);

        void Remove(object item);

        void RemoveAt(int index);
    }
}
