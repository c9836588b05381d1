// Stand-in for Silverlight's System.Windows.Shapes (Shape, Rectangle): the Fill property only, nothing is drawn.
using System.Windows.Media;

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush), typeof(Shape), new PropertyMetadata(null));

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }
    }

    public sealed class Rectangle : Shape
    {
    }
}
