// Stand-in for Silverlight's System.ComponentModel.NewItemPlaceholderPosition enum.
namespace System.ComponentModel
{
    /// <summary>
    /// Where an editable collection view shows its new-item placeholder.
    /// </summary>
    public enum NewItemPlaceholderPosition
    {
        None,
        AtEnd,
    }
}
