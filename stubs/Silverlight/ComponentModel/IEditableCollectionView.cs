// Stand-in for Silverlight's System.ComponentModel.IEditableCollectionView: the interface only, with the members the DataGrid calls.
namespace System.ComponentModel
{
    /// <summary>
    /// A collection view that can add and edit items in transactions.
    /// </summary>
    public interface IEditableCollectionView
    {
        bool CanAddNew { get; }

        bool CanCancelEdit { get; }

        object AddNew();

        void CancelEdit();

        void CancelNew();

        void CommitEdit();

        void CommitNew();

        void EditItem(object item);
    }
}
