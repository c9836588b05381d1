// Stand-in for Silverlight's System.Windows.Controls.TextChangedEventArgs and TextChangedEventHandler (event data only).
namespace System.Windows.Controls
{
    public sealed class TextChangedEventArgs : RoutedEventArgs
    {
        internal TextChangedEventArgs()
        {
        }
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);
}
