// Stand-in for Silverlight's System.Windows value types (Thickness, CornerRadius, GridLength, Point, Size, Rect, Duration, fonts, text enums): plain values with their XAML text forms.
using System;
using System.Globalization;

namespace System.Windows
{
    internal static class ValueText
    {
        /// <summary>Splits "1,2 3" into invariant doubles (commas and/or spaces separate).</summary>
        internal static double[] Doubles(string text)
        {
            string[] parts = (text ?? "").Split(new[] { ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            double[] result = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                result[i] = double.Parse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            return result;
        }

        internal static string Join(params double[] values)
        {
            string[] parts = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                parts[i] = values[i].ToString(CultureInfo.InvariantCulture);
            }
            return string.Join(",", parts);
        }
    }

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
            double[] v = ValueText.Doubles(text);
            switch (v.Length)
            {
                case 1: return new Thickness(v[0]);
                case 2: return new Thickness(v[0], v[1], v[0], v[1]);
                case 4: return new Thickness(v[0], v[1], v[2], v[3]);
                default: throw new FormatException("Invalid Thickness: '" + text + "'");
            }
        }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius)
        {
        }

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
            double[] v = ValueText.Doubles(text);
            switch (v.Length)
            {
                case 1: return new CornerRadius(v[0]);
                case 4: return new CornerRadius(v[0], v[1], v[2], v[3]);
                default: throw new FormatException("Invalid CornerRadius: '" + text + "'");
            }
        }
    }

    public enum GridUnitType
    {
        Auto,
        Pixel,
        Star
    }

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

        public GridUnitType GridUnitType
        {
            get { return unitType; }
        }

        public bool IsAbsolute
        {
            get { return unitType == GridUnitType.Pixel; }
        }

        public bool IsAuto
        {
            get { return unitType == GridUnitType.Auto; }
        }

        public bool IsStar
        {
            get { return unitType == GridUnitType.Star; }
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

        internal static Point Parse(string text)
        {
            double[] v = ValueText.Doubles(text);
            if (v.Length != 2)
            {
                throw new FormatException("Invalid Point: '" + text + "'");
            }
            return new Point(v[0], v[1]);
        }
    }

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

    public struct Rect
    {
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Rect(Point point, Size size) : this(point.X, point.Y, size.Width, size.Height)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public override string ToString()
        {
            return ValueText.Join(X, Y, Width, Height);
        }
    }

    /// <summary>
    /// A timeline length: a TimeSpan, Automatic or Forever. TimeSpan reads TimeSpan.Zero for the
    /// two special values instead of throwing (reflection reads every getter).
    /// </summary>
    public struct Duration
    {
        private enum Kind
        {
            Automatic,
            TimeSpan,
            Forever
        }

        private readonly Kind kind;
        private readonly TimeSpan timeSpan;

        public Duration(TimeSpan timeSpan)
        {
            kind = Kind.TimeSpan;
            this.timeSpan = timeSpan;
        }

        private Duration(Kind kind)
        {
            this.kind = kind;
            timeSpan = TimeSpan.Zero;
        }

        public static Duration Automatic
        {
            get { return new Duration(Kind.Automatic); }
        }

        public static Duration Forever
        {
            get { return new Duration(Kind.Forever); }
        }

        public bool HasTimeSpan
        {
            get { return kind == Kind.TimeSpan; }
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
            return kind == Kind.TimeSpan ? timeSpan.ToString() : kind.ToString();
        }

        internal static Duration Parse(string text)
        {
            string t = (text ?? "").Trim();
            if (t == "Automatic")
            {
                return Automatic;
            }
            if (t == "Forever")
            {
                return Forever;
            }
            return new Duration(TimeSpan.Parse(t, CultureInfo.InvariantCulture));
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
        private static readonly string[] Names = { "Thin", "ExtraLight", "Light", "Normal", "Medium", "SemiBold", "Bold", "ExtraBold", "Black", "ExtraBlack" };
        private static readonly int[] Weights = { 100, 200, 300, 400, 500, 600, 700, 800, 900, 950 };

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
            int index = Array.IndexOf(Weights, Weight);
            return index >= 0 ? Names[index] : Weight.ToString(CultureInfo.InvariantCulture);
        }
    }

    public static class FontWeights
    {
        public static FontWeight Thin { get { return new FontWeight(100); } }
        public static FontWeight ExtraLight { get { return new FontWeight(200); } }
        public static FontWeight Light { get { return new FontWeight(300); } }
        public static FontWeight Normal { get { return new FontWeight(400); } }
        public static FontWeight Medium { get { return new FontWeight(500); } }
        public static FontWeight SemiBold { get { return new FontWeight(600); } }
        public static FontWeight Bold { get { return new FontWeight(700); } }
        public static FontWeight ExtraBold { get { return new FontWeight(800); } }
        public static FontWeight Black { get { return new FontWeight(900); } }
        public static FontWeight ExtraBlack { get { return new FontWeight(950); } }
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
