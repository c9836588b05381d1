// Stand-in for Silverlight's DataGridLength, the DataGrid enums and its row event args (System.Windows.Controls): values only, nothing is drawn.
using System.Globalization;

namespace System.Windows.Controls
{
    public enum DataGridLengthUnitType
    {
        Auto,
        Pixel,
        SizeToCells,
        SizeToHeader,
        Star
    }

    public enum DataGridClipboardCopyMode
    {
        None,
        ExcludeHeader,
        IncludeHeader
    }

    [Flags]
    public enum DataGridHeadersVisibility
    {
        None = 0,
        Column = 1,
        Row = 2,
        All = 3
    }

    public enum DataGridRowDetailsVisibilityMode
    {
        VisibleWhenSelected,
        Visible,
        Collapsed
    }

    /// <summary>
    /// A column width: a value with its unit, and the desired and shown widths the grid worked out for it.
    /// </summary>
    public struct DataGridLength
    {
        private readonly double value;
        private readonly DataGridLengthUnitType unitType;
        private readonly double desiredValue;
        private readonly double displayValue;

        public DataGridLength(double value)
            : this(value, DataGridLengthUnitType.Pixel)
        {
        }

        public DataGridLength(double value, DataGridLengthUnitType type)
            : this(value, type, type == DataGridLengthUnitType.Pixel ? value : double.NaN, type == DataGridLengthUnitType.Pixel ? value : double.NaN)
        {
        }

        internal DataGridLength(double value, DataGridLengthUnitType type, double desiredValue, double displayValue)
        {
            if (double.IsNaN(value) || double.IsInfinity(value) || value < 0)
            {
                throw new ArgumentException("DataGridLength value must be a finite, non-negative number.", "value");
            }
            this.value = value;
            unitType = type;
            this.desiredValue = desiredValue;
            this.displayValue = displayValue;
        }

        /// <summary>
        /// Silverlight also offers SizeToCells and SizeToHeader as ready-made static values. Here
        /// those units come only from the constructor or from Parse; for example, "SizeToCells"
        /// gives value 1 with that unit.
        /// </summary>
        public static DataGridLength Auto
        {
            get { return new DataGridLength(1, DataGridLengthUnitType.Auto); }
        }

        public double Value { get { return value; } }
        public DataGridLengthUnitType UnitType { get { return unitType; } }
        public double DesiredValue { get { return desiredValue; } }
        public double DisplayValue { get { return displayValue; } }

        /// <summary>
        /// The XAML text form: "200", "2*", "*", "Auto", "SizeToCells", "SizeToHeader".
        /// </summary>
        internal static DataGridLength Parse(string text)
        {
            string t = (text ?? "").Trim();
            DataGridLengthUnitType named;
            if (Enum.TryParse(t, true, out named) && !char.IsDigit(t[0]) && named != DataGridLengthUnitType.Pixel && named != DataGridLengthUnitType.Star)
            {
                return new DataGridLength(1, named);
            }
            if (t.EndsWith("*", StringComparison.Ordinal))
            {
                string number = t.Substring(0, t.Length - 1).Trim();
                return new DataGridLength(number.Length == 0 ? 1 : double.Parse(number, CultureInfo.InvariantCulture), DataGridLengthUnitType.Star);
            }
            return new DataGridLength(double.Parse(t, CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            switch (unitType)
            {
                case DataGridLengthUnitType.Pixel:
                    return value.ToString(CultureInfo.InvariantCulture);
                case DataGridLengthUnitType.Star:
                    return value == 1 ? "*" : value.ToString(CultureInfo.InvariantCulture) + "*";
                default:
                    return unitType.ToString();
            }
        }
    }

    public class DataGridRowEventArgs : EventArgs
    {
        public DataGridRowEventArgs(DataGridRow dataGridRow)
        {
            Row = dataGridRow;
        }

        public DataGridRow Row { get; private set; }
    }

    public class DataGridRowDetailsEventArgs : EventArgs
    {
        /// <summary>
        /// Silverlight's version also takes the row and exposes a Row property. These args carry
        /// only the details element.
        /// </summary>
        public DataGridRowDetailsEventArgs(FrameworkElement detailsElement)
        {
            DetailsElement = detailsElement;
        }

        public FrameworkElement DetailsElement { get; private set; }
    }
}
