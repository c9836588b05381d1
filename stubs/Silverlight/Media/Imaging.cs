// Stand-in for Silverlight's System.Windows.Media.Imaging (BitmapSource, BitmapImage, WriteableBitmap): sizes and the source URI only; nothing is decoded or rendered.
namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public int PixelHeight { get; internal set; }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; private set; }

        public override string ToString()
        {
            return UriSource == null ? base.ToString() : UriSource.OriginalString;
        }
    }

    /// <summary>
    /// A blank bitmap: from an element it takes the element's height (ActualHeight, else
    /// RenderSize); no pixels are rendered.
    /// </summary>
    public sealed class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(UIElement element, Transform transform)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            FrameworkElement fe = element as FrameworkElement;
            double width = fe != null ? fe.ActualWidth : 0;
            double height = fe != null ? fe.ActualHeight : 0;
            if (!(width > 0) || !(height > 0))
            {
                height = element.RenderSize.Height;
            }
            PixelHeight = height > 0 && !double.IsInfinity(height) ? (int)Math.Ceiling(height) : 0;
        }
    }
}
