// Stand-in for Silverlight's System.Windows value types (Thickness, CornerRadius, GridLength, Point, Size, Duration, fonts, text enums): plain values with their XAML text forms.
using System.Globalization;

namespace System.Windows
{
    internal static class ValueText
    {
        /// <summary>
        /// The four sides of "1", "1,2" (when PAIRS: left/right, top/bottom) or "1,2,3,4" (commas and/or spaces
        /// separate, invariant numbers).
        /// </summary>
        internal static double[] Four(string text, string type, bool pairs)
        {
            string[] parts = (text ?? "").Split(new[] { ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            double[] v = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                v[i] = double.Parse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            if (v.Length == 4)
            {
                return v;
            }
            if (v.Length == 1 || (v.Length == 2 && pairs))
            {
                return new[] { v[0], v[v.Length - 1], v[0], v[v.Length - 1] };
            }
            throw new FormatException("Invalid " + type + ": '" + text + "'");
        }

        internal static string Join(params double[] values)
        {
            return string.Join(",", Array.ConvertAll(values, v => v.ToString(CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>
    /// Unlike Silverlight's Thickness, this stub defines no == or != operators and no Equals
    /// override. Equality therefore falls back to ValueType.Equals, and using == on two Thickness
    /// values does not compile.
    /// </summary>
    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public override string ToString()
        {
            return ValueText.Join(Left, Top, Right, Bottom);
        }

        internal static Thickness Parse(string text)
        {
            double[] v = ValueText.Four(text, "Thickness", true);
            return new Thickness(v[0], v[1], v[2], v[3]);
        }
    }

    /// <summary>
    /// As with Thickness, Silverlight's CornerRadius defines == and !=, but this stub does not.
    /// Comparisons here use ValueType.Equals instead.
    /// </summary>
    public struct CornerRadius
    {
        public CornerRadius(double topLeft, double topRight, double bottomRight, double bottomLeft)
        {
            TopLeft = topLeft;
            TopRight = topRight;
            BottomRight = bottomRight;
            BottomLeft = bottomLeft;
        }

        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double BottomRight { get; set; }
        public double BottomLeft { get; set; }

        public override string ToString()
        {
            return ValueText.Join(TopLeft, TopRight, BottomRight, BottomLeft);
        }

        internal static CornerRadius Parse(string text)
        {
            double[] v = ValueText.Four(text, "CornerRadius", false);
            return new CornerRadius(v[0], v[1], v[2], v[3]);
        }
    }

    public enum GridUnitType
    {
        Auto,
        Pixel,
        Star
    }

    /// <summary>
    /// Silverlight's GridLength also exposes GridUnitType, IsAuto and IsStar, and its constructors
    /// reject negative or non-finite values. In this stub, only Value and IsAbsolute are public,
    /// and any value is accepted.
    /// </summary>
    public struct GridLength
    {
        private readonly double value;
        private readonly GridUnitType unitType;

        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            this.value = type == GridUnitType.Auto ? 1.0 : value;
            unitType = type;
        }

        public static GridLength Auto
        {
            get { return new GridLength(1.0, GridUnitType.Auto); }
        }

        public double Value
        {
            get { return value; }
        }

        public bool IsAbsolute
        {
            get { return unitType == GridUnitType.Pixel; }
        }

        public override string ToString()
        {
            switch (unitType)
            {
                case GridUnitType.Auto: return "Auto";
                case GridUnitType.Star: return value == 1.0 ? "*" : value.ToString(CultureInfo.InvariantCulture) + "*";
                default: return value.ToString(CultureInfo.InvariantCulture);
            }
        }

        internal static GridLength Parse(string text)
        {
            string t = (text ?? "").Trim();
            if (string.Equals(t, "Auto", StringComparison.OrdinalIgnoreCase))
            {
                return Auto;
            }
            if (t.EndsWith("*", StringComparison.Ordinal))
            {
                string number = t.Substring(0, t.Length - 1);
                double stars = number.Length == 0 ? 1.0 : double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
                return new GridLength(stars, GridUnitType.Star);
            }
            return new GridLength(double.Parse(t, NumberStyles.Float, CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Silverlight's Point defines == and != operators, but this stub does not, so comparisons use
    /// ValueType.Equals.
    /// </summary>
    public struct Point : IFormattable
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public override string ToString()
        {
            return ToString(null, CultureInfo.CurrentCulture);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return X.ToString(format, provider) + "," + Y.ToString(format, provider);
        }
    }

    /// <summary>
    /// This stub accepts a negative width or height, whereas Silverlight's Size throws
    /// ArgumentException for them. Silverlight also offers Size.Empty and IsEmpty, which are absent
    /// here.
    /// </summary>
    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }

        public override string ToString()
        {
            return ValueText.Join(Width, Height);
        }
    }

    /// <summary>
    /// A timeline length: a TimeSpan or Automatic. TimeSpan reads TimeSpan.Zero for Automatic
    /// instead of throwing (reflection reads every getter).
    /// </summary>
    public struct Duration
    {
        private readonly bool hasTimeSpan;
        private readonly TimeSpan timeSpan;

        public Duration(TimeSpan timeSpan)
        {
            hasTimeSpan = true;
            this.timeSpan = timeSpan;
        }

        /// <summary>
        /// Silverlight's Duration also has Forever and defines comparison and arithmetic operators.
        /// In this stub a Duration is either Automatic or a TimeSpan, with none of those operators.
        /// </summary>
        public static Duration Automatic
        {
            get { return new Duration(); }
        }

        public bool HasTimeSpan
        {
            get { return hasTimeSpan; }
        }

        public TimeSpan TimeSpan
        {
            get { return timeSpan; }
        }

        public static implicit operator Duration(TimeSpan timeSpan)
        {
            return new Duration(timeSpan);
        }

        public override string ToString()
        {
            return hasTimeSpan ? timeSpan.ToString() : "Automatic";
        }

        internal static Duration Parse(string text)
        {
            return new Duration(TimeSpan.Parse(text.Trim(), CultureInfo.InvariantCulture));
        }
    }

    public struct FontStyle
    {
        private readonly int style;

        internal FontStyle(int style)
        {
            this.style = style;
        }

        public static bool operator ==(FontStyle a, FontStyle b)
        {
            return a.style == b.style;
        }

        public static bool operator !=(FontStyle a, FontStyle b)
        {
            return a.style != b.style;
        }

        public override bool Equals(object obj)
        {
            return obj is FontStyle && this == (FontStyle)obj;
        }

        public override int GetHashCode()
        {
            return style;
        }

        public override string ToString()
        {
            return style == 2 ? "Italic" : "Normal";
        }
    }

    public static class FontStyles
    {
        public static FontStyle Normal
        {
            get { return new FontStyle(0); }
        }

        public static FontStyle Italic
        {
            get { return new FontStyle(2); }
        }
    }

    public struct FontWeight
    {
        private readonly int weight;

        internal FontWeight(int weight)
        {
            this.weight = weight;
        }

        public static bool operator ==(FontWeight a, FontWeight b)
        {
            return a.Weight == b.Weight;
        }

        public static bool operator !=(FontWeight a, FontWeight b)
        {
            return a.Weight != b.Weight;
        }

        /// <summary>default(FontWeight) counts as Normal.</summary>
        private int Weight
        {
            get { return weight == 0 ? 400 : weight; }
        }

        public override bool Equals(object obj)
        {
            return obj is FontWeight && this == (FontWeight)obj;
        }

        public override int GetHashCode()
        {
            return Weight;
        }

        public override string ToString()
        {
            return Weight == 700 ? "Bold" : "Normal";
        }
    }

    /// <summary>
    /// Only Normal and Bold exist here, while Silverlight's FontWeights also offers other weights
    /// such as Thin, Light, SemiBold and Black. Any other weight value prints as "Normal" in this
    /// stub.
    /// </summary>
    public static class FontWeights
    {
        public static FontWeight Normal { get { return new FontWeight(400); } }
        public static FontWeight Bold { get { return new FontWeight(700); } }
    }

    /// <summary>
    /// Silverlight has one decoration, so the only collection is the shared
    /// TextDecorations.Underline instance (callers compare it by reference).
    /// </summary>
    public sealed class TextDecorationCollection
    {
        internal TextDecorationCollection()
        {
        }

        public override string ToString()
        {
            return "Underline";
        }
    }

    public static class TextDecorations
    {
        private static readonly TextDecorationCollection underline = new TextDecorationCollection();

        public static TextDecorationCollection Underline
        {
            get { return underline; }
        }
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }

    public enum TextWrapping
    {
        NoWrap,
        Wrap
    }
}
