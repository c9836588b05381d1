// Stand-in for Silverlight's XAML parser: the type converters that turn attribute text into property values.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace System.Windows.Markup
{
    internal static class XamlConverter
    {
        private static readonly Dictionary<string, uint> namedColors = BuildColorTable();

        /// <summary>Converts XAML text without a parse context (types resolve in the presentation namespaces).</summary>
        internal static object FromString(string text, Type type)
        {
            return FromString(text, type, name => XamlLoader.ResolveType(XamlLoader.PresentationNamespace, name.Substring(name.IndexOf(':') + 1), null), null);
        }

        /// <summary>Converts XAML text to <paramref name="type"/>; the resolvers give types and dependency properties by XAML name.</summary>
        internal static object FromString(string text, Type type, Func<string, Type> resolveType, Func<string, DependencyProperty> resolveProperty)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (text == null)
            {
                throw new FormatException("No text to convert to " + type.Name + ".");
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                return text.Trim().Length == 0 ? null : FromString(text, underlying, resolveType, resolveProperty);
            }
            text = text.Trim();
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(double) || type == typeof(float))
            {
                double d;
                if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "NaN", StringComparison.OrdinalIgnoreCase))
                {
                    d = double.NaN;
                }
                else if (string.Equals(text, "Infinity", StringComparison.OrdinalIgnoreCase))
                {
                    d = double.PositiveInfinity;
                }
                else if (string.Equals(text, "-Infinity", StringComparison.OrdinalIgnoreCase))
                {
                    d = double.NegativeInfinity;
                }
                else
                {
                    d = double.Parse(text, NumberStyles.Float, inv);
                }
                return type == typeof(float) ? (object)(float)d : d;
            }
            if (type == typeof(bool))
            {
                return bool.Parse(text);
            }
            if (type == typeof(char))
            {
                return char.Parse(text);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(text, type, inv);
            }
            if (type == typeof(TimeSpan))
            {
                return TimeSpan.Parse(text, inv);
            }
            if (type == typeof(Uri))
            {
                return new Uri(text, UriKind.RelativeOrAbsolute);
            }
            if (type == typeof(Type))
            {
                Type t = resolveType(text);
                if (t == null)
                {
                    throw new FormatException("Unknown type '" + text + "'.");
                }
                return t;
            }
            if (type == typeof(DependencyProperty))
            {
                DependencyProperty dp = resolveProperty != null ? resolveProperty(text) : ResolveOwnerProperty(text, resolveType);
                if (dp == null)
                {
                    throw new FormatException("Unknown dependency property '" + text + "'.");
                }
                return dp;
            }
            if (type == typeof(Color))
            {
                return ParseColor(text);
            }
            if (typeof(Brush).IsAssignableFrom(type) && type.IsAssignableFrom(typeof(SolidColorBrush)))
            {
                return new SolidColorBrush(ParseColor(text));
            }
            if (typeof(ImageSource).IsAssignableFrom(type) && type.IsAssignableFrom(typeof(BitmapImage)))
            {
                return new BitmapImage(new Uri(text, UriKind.RelativeOrAbsolute));
            }
            if (type == typeof(FontFamily))
            {
                return new FontFamily(text);
            }
            if (type == typeof(PropertyPath))
            {
                return new PropertyPath(text);
            }
            MethodInfo parse = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new Type[] { typeof(string) }, null);
            if (parse != null && type.IsAssignableFrom(parse.ReturnType))
            {
                try
                {
                    return parse.Invoke(null, new object[] { text });
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException ?? e;
                }
            }
            // FontWeights.Bold, FontStyles.Italic, TextDecorations.Underline, Cursors.Hand ...
            string holderName = type.Name.EndsWith("Collection") ? type.Name.Substring(0, type.Name.Length - 10) : type.Name;
            Type holder = type.Assembly.GetType(type.Namespace + "." + holderName + "s");
            PropertyInfo named = holder == null ? null : holder.GetProperty(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (named != null && type.IsAssignableFrom(named.PropertyType))
            {
                return named.GetValue(null);
            }
            throw new FormatException("Cannot convert '" + text + "' to " + type.Name + ".");
        }

        private static DependencyProperty ResolveOwnerProperty(string text, Func<string, Type> resolveType)
        {
            text = text.Trim('(', ')');
            int dot = text.LastIndexOf('.');
            Type owner = dot > 0 ? resolveType(text.Substring(0, dot)) : null;
            return owner == null ? null : DependencyProperty.Lookup(owner, text.Substring(dot + 1));
        }

        /// <summary>Named colours and the #RGB, #ARGB, #RRGGBB and #AARRGGBB forms; anything else throws.</summary>
        internal static Color ParseColor(string text)
        {
            string t = (text ?? "").Trim();
            uint argb;
            if (t.StartsWith("#"))
            {
                string hex = t.Substring(1);
                if (hex.Length == 3 || hex.Length == 4)
                {
                    string wide = "";
                    foreach (char c in hex)
                    {
                        wide += new string(c, 2);
                    }
                    hex = wide;
                }
                if (hex.Length == 6)
                {
                    hex = "FF" + hex;
                }
                if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out argb))
                {
                    throw new FormatException("'" + text + "' is not a colour.");
                }
            }
            else if (!namedColors.TryGetValue(t, out argb))
            {
                throw new FormatException("'" + text + "' is not a colour.");
            }
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        private static Dictionary<string, uint> BuildColorTable()
        {
            const string table =
                "AliceBlue F0F8FF AntiqueWhite FAEBD7 Aqua 00FFFF Aquamarine 7FFFD4 Azure F0FFFF Beige F5F5DC Bisque FFE4C4 " +
                "Black 000000 BlanchedAlmond FFEBCD Blue 0000FF BlueViolet 8A2BE2 Brown A52A2A BurlyWood DEB887 CadetBlue 5F9EA0 " +
                "Chartreuse 7FFF00 Chocolate D2691E Coral FF7F50 CornflowerBlue 6495ED Cornsilk FFF8DC Crimson DC143C Cyan 00FFFF " +
                "DarkBlue 00008B DarkCyan 008B8B DarkGoldenrod B8860B DarkGray A9A9A9 DarkGreen 006400 DarkKhaki BDB76B " +
                "DarkMagenta 8B008B DarkOliveGreen 556B2F DarkOrange FF8C00 DarkOrchid 9932CC DarkRed 8B0000 DarkSalmon E9967A " +
                "DarkSeaGreen 8FBC8F DarkSlateBlue 483D8B DarkSlateGray 2F4F4F DarkTurquoise 00CED1 DarkViolet 9400D3 " +
                "DeepPink FF1493 DeepSkyBlue 00BFFF DimGray 696969 DodgerBlue 1E90FF Firebrick B22222 FloralWhite FFFAF0 " +
                "ForestGreen 228B22 Fuchsia FF00FF Gainsboro DCDCDC GhostWhite F8F8FF Gold FFD700 Goldenrod DAA520 Gray 808080 " +
                "Green 008000 GreenYellow ADFF2F Honeydew F0FFF0 HotPink FF69B4 IndianRed CD5C5C Indigo 4B0082 Ivory FFFFF0 " +
                "Khaki F0E68C Lavender E6E6FA LavenderBlush FFF0F5 LawnGreen 7CFC00 LemonChiffon FFFACD LightBlue ADD8E6 " +
                "LightCoral F08080 LightCyan E0FFFF LightGoldenrodYellow FAFAD2 LightGray D3D3D3 LightGreen 90EE90 " +
                "LightPink FFB6C1 LightSalmon FFA07A LightSeaGreen 20B2AA LightSkyBlue 87CEFA LightSlateGray 778899 " +
                "LightSteelBlue B0C4DE LightYellow FFFFE0 Lime 00FF00 LimeGreen 32CD32 Linen FAF0E6 Magenta FF00FF Maroon 800000 " +
                "MediumAquamarine 66CDAA MediumBlue 0000CD MediumOrchid BA55D3 MediumPurple 9370DB MediumSeaGreen 3CB371 " +
                "MediumSlateBlue 7B68EE MediumSpringGreen 00FA9A MediumTurquoise 48D1CC MediumVioletRed C71585 " +
                "MidnightBlue 191970 MintCream F5FFFA MistyRose FFE4E1 Moccasin FFE4B5 NavajoWhite FFDEAD Navy 000080 " +
                "OldLace FDF5E6 Olive 808000 OliveDrab 6B8E23 Orange FFA500 OrangeRed FF4500 Orchid DA70D6 PaleGoldenrod EEE8AA " +
                "PaleGreen 98FB98 PaleTurquoise AFEEEE PaleVioletRed DB7093 PapayaWhip FFEFD5 PeachPuff FFDAB9 Peru CD853F " +
                "Pink FFC0CB Plum DDA0DD PowderBlue B0E0E6 Purple 800080 Red FF0000 RosyBrown BC8F8F RoyalBlue 4169E1 " +
                "SaddleBrown 8B4513 Salmon FA8072 SandyBrown F4A460 SeaGreen 2E8B57 SeaShell FFF5EE Sienna A0522D Silver C0C0C0 " +
                "SkyBlue 87CEEB SlateBlue 6A5ACD SlateGray 708090 Snow FFFAFA SpringGreen 00FF7F SteelBlue 4682B4 Tan D2B48C " +
                "Teal 008080 Thistle D8BFD8 Tomato FF6347 Turquoise 40E0D0 Violet EE82EE Wheat F5DEB3 White FFFFFF " +
                "WhiteSmoke F5F5F5 Yellow FFFF00 YellowGreen 9ACD32";
            Dictionary<string, uint> colors = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase);
            string[] parts = table.Split(' ');
            for (int i = 0; i < parts.Length; i += 2)
            {
                colors[parts[i]] = 0xFF000000 | uint.Parse(parts[i + 1], NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            }
            colors["Transparent"] = 0x00FFFFFF;
            return colors;
        }
    }
}
