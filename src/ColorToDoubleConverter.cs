using System; 
using System.Globalization; 
using System.Windows; 
using System.Windows.Data;
using System.Windows.Media;

namespace SilverlightControlDemoPage 
{ 
    /// <summary>
    /// Maps a Color to a slider value in [0, 1] and back. The range is split into seven bands of
    /// width 0.143 in this order: black to red, red to green, green to blue, blue to cyan, cyan to
    /// magenta, magenta to yellow, and yellow to white. ConvertBack computes the color from the
    /// slider value's band and position. Convert works out the band from the channel values and
    /// rounds to three decimals. For example, 0.5 gives (0, 127, 255), and that color converts back
    /// to 0.5.
    /// </summary>
    public class ColorToDoubleConverter : IValueConverter 
    { 
		/// <summary>
		/// The order of the tests matters. Pure blue (0, 0, 255) skips the R-based branches and the
		/// red branch because B is not 0, then takes the B == 255 branch with G = 0, giving 0.429.
		/// The value must be a Color, or the unboxing cast throws.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) 
		{ 
			Color sourceColor = (Color)value; 
			if (sourceColor.R == 255 && sourceColor.G == 255) 
			{ 
				if(sourceColor.B == 255)
				{
					// Only exact white returns 1.0; other yellow to white colors fall below it.
					return 1.000; 
				}
				else
				{
					return Math.Round((sourceColor.B * 0.143 / 256 + 0.857), 3); 
				}
			} 
			else if (sourceColor.R == 255) 
			{ 
                return Math.Round((sourceColor.G * 0.143 / 256 + 0.714), 3); 
			} 
			else if (sourceColor.B == 255 && sourceColor.R != 0) 
			{ 
                return Math.Round((sourceColor.R * 0.143 / 256 + 0.571), 3); 
			} 
			else if (sourceColor.G == 0 && sourceColor.B == 0) 
			{ 
                // Reds map to [0, 0.143); for example R = 128 gives about 0.071 (R = 255 is caught above).
                return Math.Round((sourceColor.R * 0.143 / 256), 3); 
			} 
			else if (sourceColor.B == 255) 
			{ 
                return Math.Round((sourceColor.G * 0.143 / 256 + 0.429), 3); 
			} 
			else if (sourceColor.R == 0 && sourceColor.B != 0) 
			{ 
                return Math.Round((sourceColor.B * 0.143 / 256 + 0.286), 3); 
			} 

            return Math.Round((sourceColor.G * 0.143 / 256 + 0.143), 3); 
		} 

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) 
        { 
            Color resultColor; 
            // Rounding to three decimals keeps the band tests at the same precision as the values
            // Convert returns.
            double sliderValue = Math.Round((double)value, 3); 

            if (sliderValue < 0.143) 
            { 
                // Example: 0.0715 rounds to 0.072, giving R = floor(0.072 * 256 / 0.143) = 128 on
                // black.
                resultColor = Color.FromArgb(255, Channel(sliderValue * 256 / 0.143), (byte)0, (byte)0); 
            } 
            else if (sliderValue < 0.286) 
            { 
                resultColor = Color.FromArgb(255, Channel(256 * (0.286 - sliderValue) / 0.143), Channel(256 * (sliderValue - 0.143) / 0.143), (byte)0); 
            } 
            else if (sliderValue < 0.429) 
            { 
                resultColor = Color.FromArgb(255, (byte)0, Channel(256 * (0.429 - sliderValue) / 0.143), Channel(256 * (sliderValue - 0.286) / 0.143)); 
            } 
            else if (sliderValue < 0.571) 
            { 
                // In this band B stays 255 while G rises; at 0.5, G = floor(256 * 0.071 / 0.143) =
                // 127.
                resultColor = Color.FromArgb(255, (byte)0, Channel(256 * (sliderValue - 0.429) / 0.143), (byte)255); 
            } 
            else if (sliderValue < 0.714) 
            { 
                resultColor = Color.FromArgb(255, Channel(256 * (sliderValue - 0.571) / 0.143), Channel(256 * (0.714 - sliderValue) / 0.143), (byte)255); 
            } 
            else if (sliderValue < 0.857) 
            { 
                resultColor = Color.FromArgb(255, (byte)255, Channel(256 * (sliderValue - 0.714) / 0.143), Channel(256 * (0.857 - sliderValue) / 0.143)); 
            } 
            else 
            { 
                // Values of 0.857 and above give white-ish colors; B reaches 255 at 1.0.
                resultColor = Color.FromArgb(255, (byte)255, (byte)255, Channel(256 * (sliderValue - 0.857) / 0.143)); 
            } 

            return resultColor; 
        } 

        /// <summary>
        /// One channel from its place in a band; at an exact band edge, 256 * 0.143 / 0.143 gives
        /// 256, which is kept at 255.
        /// </summary>
        static byte Channel(double value)
        {
            // Math.Floor never yields a negative here, because each band's formulas have
            // non-negative inputs after the band tests.
            return (byte)Math.Min(255, Math.Floor(value));
        }
    } 
} 
