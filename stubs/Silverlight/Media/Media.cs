// Stand-in for Silverlight's System.Windows.Media (Color, Colors, brushes, FontFamily, transforms, projections, ImageSource, TextOptions): values and dependency properties only, nothing is drawn.
using System.Windows.Markup;

namespace System.Windows.Media
{
    public struct Color : IFormattable
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public static bool operator ==(Color a, Color b)
        {
            return a.A == b.A && a.R == b.R && a.G == b.G && a.B == b.B;
        }

        public static bool operator !=(Color a, Color b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Color && this == (Color)obj;
        }

        public override int GetHashCode()
        {
            return (A << 24) | (R << 16) | (G << 8) | B;
        }

        public override string ToString()
        {
            return ToString(null, null);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return "#" + A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2");
        }
    }

    public sealed class Colors
    {
        private Colors()
        {
        }

        public static Color Black { get { return Color.FromArgb(0xFF, 0x00, 0x00, 0x00); } }
        public static Color Blue { get { return Color.FromArgb(0xFF, 0x00, 0x00, 0xFF); } }
        public static Color Brown { get { return Color.FromArgb(0xFF, 0xA5, 0x2A, 0x2A); } }
        public static Color Cyan { get { return Color.FromArgb(0xFF, 0x00, 0xFF, 0xFF); } }
        public static Color DarkGray { get { return Color.FromArgb(0xFF, 0xA9, 0xA9, 0xA9); } }
        public static Color Gray { get { return Color.FromArgb(0xFF, 0x80, 0x80, 0x80); } }
        public static Color Green { get { return Color.FromArgb(0xFF, 0x00, 0x80, 0x00); } }
        public static Color LightGray { get { return Color.FromArgb(0xFF, 0xD3, 0xD3, 0xD3); } }
        public static Color Magenta { get { return Color.FromArgb(0xFF, 0xFF, 0x00, 0xFF); } }
        public static Color Orange { get { return Color.FromArgb(0xFF, 0xFF, 0xA5, 0x00); } }
        public static Color Purple { get { return Color.FromArgb(0xFF, 0x80, 0x00, 0x80); } }
        public static Color Red { get { return Color.FromArgb(0xFF, 0xFF, 0x00, 0x00); } }
        public static Color Transparent { get { return Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF); } }
        public static Color White { get { return Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF); } }
        public static Color Yellow { get { return Color.FromArgb(0xFF, 0xFF, 0xFF, 0x00); } }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Color), typeof(SolidColorBrush), new PropertyMetadata(Colors.Transparent));

        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public override string ToString()
        {
            return Color.ToString();
        }
    }

    [ContentProperty("GradientStops")]
    public abstract class GradientBrush : Brush
    {
        private readonly GradientStopCollection gradientStops = new GradientStopCollection();

        public GradientStopCollection GradientStops
        {
            get { return gradientStops; }
        }
    }

    /// <summary>
    /// Only gradient stops are kept. Silverlight's StartPoint and EndPoint, which default to (0,0)
    /// and (1,1), are absent from this stub.
    /// </summary>
    public sealed class LinearGradientBrush : GradientBrush
    {
    }

    public sealed class GradientStop : DependencyObject
    {
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Color), typeof(GradientStop), new PropertyMetadata(Colors.Transparent));
        public static readonly DependencyProperty OffsetProperty =
            DependencyProperty.Register("Offset", typeof(double), typeof(GradientStop), new PropertyMetadata(0.0));

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public double Offset
        {
            get { return (double)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }
    }

    public sealed class GradientStopCollection : PresentationFrameworkCollection<GradientStop>
    {
    }

    /// <summary>A font is only its name: Source and ToString give it, equality compares it.</summary>
    public class FontFamily
    {
        private readonly string source;

        public FontFamily(string familyName)
        {
            source = familyName;
        }

        public string Source
        {
            get { return source; }
        }

        public override bool Equals(object o)
        {
            FontFamily other = o as FontFamily;
            return other != null && string.Equals(source, other.source, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return source == null ? 0 : source.GetHashCode();
        }

        public override string ToString()
        {
            return source ?? "";
        }
    }

    public abstract class GeneralTransform : DependencyObject
    {
        public Point Transform(Point point)
        {
            Point result;
            if (!TryTransform(point, out result))
            {
                throw new InvalidOperationException("Could not transform the point.");
            }
            return result;
        }

        public abstract bool TryTransform(Point inPoint, out Point outPoint);
    }

    public abstract class Transform : GeneralTransform
    {
    }

    public sealed class TranslateTransform : Transform
    {
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(double), typeof(TranslateTransform), new PropertyMetadata(0.0));

        public double X
        {
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        /// <summary>
        /// Only X is added to the point. This stub has no Y property, whereas Silverlight's
        /// TranslateTransform moves the point by both X and Y. For example, (2,3) with X=5 gives
        /// (7,3) here, whatever Y would have been.
        /// </summary>
        public override bool TryTransform(Point inPoint, out Point outPoint)
        {
            outPoint = new Point(inPoint.X + X, inPoint.Y);
            return true;
        }
    }

    public sealed class ScaleTransform : Transform
    {
        public static readonly DependencyProperty ScaleXProperty =
            DependencyProperty.Register("ScaleX", typeof(double), typeof(ScaleTransform), new PropertyMetadata(1.0));
        public static readonly DependencyProperty ScaleYProperty =
            DependencyProperty.Register("ScaleY", typeof(double), typeof(ScaleTransform), new PropertyMetadata(1.0));
        public static readonly DependencyProperty CenterXProperty =
            DependencyProperty.Register("CenterX", typeof(double), typeof(ScaleTransform), new PropertyMetadata(0.0));
        public static readonly DependencyProperty CenterYProperty =
            DependencyProperty.Register("CenterY", typeof(double), typeof(ScaleTransform), new PropertyMetadata(0.0));

        public double ScaleX
        {
            get { return (double)GetValue(ScaleXProperty); }
            set { SetValue(ScaleXProperty, value); }
        }

        public double ScaleY
        {
            get { return (double)GetValue(ScaleYProperty); }
            set { SetValue(ScaleYProperty, value); }
        }

        public double CenterX
        {
            get { return (double)GetValue(CenterXProperty); }
            set { SetValue(CenterXProperty, value); }
        }

        public double CenterY
        {
            get { return (double)GetValue(CenterYProperty); }
            set { SetValue(CenterYProperty, value); }
        }

        public override bool TryTransform(Point inPoint, out Point outPoint)
        {
            outPoint = new Point(CenterX + (inPoint.X - CenterX) * ScaleX, CenterY + (inPoint.Y - CenterY) * ScaleY);
            return true;
        }
    }

    public abstract class Projection : DependencyObject
    {
    }

    /// <summary>The 3-D projection's twelve parameters as dependency properties; nothing is projected.</summary>
    public sealed class PlaneProjection : Projection
    {
        public static readonly DependencyProperty RotationXProperty = Register("RotationX", 0.0);
        public static readonly DependencyProperty RotationYProperty = Register("RotationY", 0.0);
        public static readonly DependencyProperty RotationZProperty = Register("RotationZ", 0.0);
        public static readonly DependencyProperty CenterOfRotationXProperty = Register("CenterOfRotationX", 0.5);
        public static readonly DependencyProperty CenterOfRotationYProperty = Register("CenterOfRotationY", 0.5);
        public static readonly DependencyProperty CenterOfRotationZProperty = Register("CenterOfRotationZ", 0.0);
        public static readonly DependencyProperty GlobalOffsetXProperty = Register("GlobalOffsetX", 0.0);
        public static readonly DependencyProperty GlobalOffsetYProperty = Register("GlobalOffsetY", 0.0);
        public static readonly DependencyProperty GlobalOffsetZProperty = Register("GlobalOffsetZ", 0.0);
        public static readonly DependencyProperty LocalOffsetXProperty = Register("LocalOffsetX", 0.0);
        public static readonly DependencyProperty LocalOffsetYProperty = Register("LocalOffsetY", 0.0);
        public static readonly DependencyProperty LocalOffsetZProperty = Register("LocalOffsetZ", 0.0);

        private static DependencyProperty Register(string name, double defaultValue)
        {
            return DependencyProperty.Register(name, typeof(double), typeof(PlaneProjection), new PropertyMetadata(defaultValue));
        }

        public double RotationX { get { return (double)GetValue(RotationXProperty); } set { SetValue(RotationXProperty, value); } }
        public double RotationY { get { return (double)GetValue(RotationYProperty); } set { SetValue(RotationYProperty, value); } }
        public double RotationZ { get { return (double)GetValue(RotationZProperty); } set { SetValue(RotationZProperty, value); } }
        public double CenterOfRotationX { get { return (double)GetValue(CenterOfRotationXProperty); } set { SetValue(CenterOfRotationXProperty, value); } }
        public double CenterOfRotationY { get { return (double)GetValue(CenterOfRotationYProperty); } set { SetValue(CenterOfRotationYProperty, value); } }
        public double CenterOfRotationZ { get { return (double)GetValue(CenterOfRotationZProperty); } set { SetValue(CenterOfRotationZProperty, value); } }
        public double GlobalOffsetX { get { return (double)GetValue(GlobalOffsetXProperty); } set { SetValue(GlobalOffsetXProperty, value); } }
        public double GlobalOffsetY { get { return (double)GetValue(GlobalOffsetYProperty); } set { SetValue(GlobalOffsetYProperty, value); } }
        public double GlobalOffsetZ { get { return (double)GetValue(GlobalOffsetZProperty); } set { SetValue(GlobalOffsetZProperty, value); } }
        public double LocalOffsetX { get { return (double)GetValue(LocalOffsetXProperty); } set { SetValue(LocalOffsetXProperty, value); } }
        public double LocalOffsetY { get { return (double)GetValue(LocalOffsetYProperty); } set { SetValue(LocalOffsetYProperty, value); } }
        public double LocalOffsetZ { get { return (double)GetValue(LocalOffsetZProperty); } set { SetValue(LocalOffsetZProperty, value); } }
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    public enum TextHintingMode
    {
        Fixed,
        Animated
    }

    public static class TextOptions
    {
        public static readonly DependencyProperty TextHintingModeProperty =
            DependencyProperty.RegisterAttached("TextHintingMode", typeof(TextHintingMode), typeof(TextOptions),
                new PropertyMetadata(TextHintingMode.Fixed) { Inherits = true });

        /// <summary>
        /// Only the getter exists here. Silverlight also offers SetTextHintingMode, so code in this
        /// stub has to call SetValue with TextHintingModeProperty instead.
        /// </summary>
        public static TextHintingMode GetTextHintingMode(DependencyObject element)
        {
            return (TextHintingMode)element.GetValue(TextHintingModeProperty);
        }
    }
}
