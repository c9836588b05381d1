// Stand-in for Silverlight's System.Windows.Media.Imaging (BitmapSource, BitmapImage, WriteableBitmap): sizes and the source URI only; nothing is decoded or rendered.
using System;
using System.Windows;

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public int PixelWidth { get; internal set; }
        public int PixelHeight { get; internal set; }
    }

    public sealed class BitmapImage : BitmapSource
    {
        public static readonly DependencyProperty UriSourceProperty =
            DependencyProperty.Register("UriSource", typeof(Uri), typeof(BitmapImage), new PropertyMetadata(null));

        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource
        {
            get { return (Uri)GetValue(UriSourceProperty); }
            set { SetValue(UriSourceProperty, value); }
        }

        public override string ToString()
        {
            return UriSource == null ? base.ToString() : UriSource.OriginalString;
        }
    }

    /// <summary>
    /// A blank bitmap: from an element it takes the element's size (ActualWidth/ActualHeight, else
    /// RenderSize); no pixels are rendered. Pixels is allocated when first read.
    /// </summary>
    public sealed class WriteableBitmap : BitmapSource
    {
        private int[] pixels;

        public WriteableBitmap(UIElement element, Transform transform)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            double width = 0;
            double height = 0;
            FrameworkElement fe = element as FrameworkElement;
            if (fe != null)
            {
                width = fe.ActualWidth;
                height = fe.ActualHeight;
            }
            if (!(width > 0) || !(height > 0))
            {
                width = element.RenderSize.Width;
                height = element.RenderSize.Height;
            }
            PixelWidth = Size(width);
            PixelHeight = Size(height);
        }

        private static int Size(double value)
        {
            return value > 0 && !double.IsInfinity(value) ? (int)Math.Ceiling(value) : 0;
        }

        public int[] Pixels
        {
            get { return pixels ?? (pixels = new int[PixelWidth * PixelHeight]); }
        }
    }
}
