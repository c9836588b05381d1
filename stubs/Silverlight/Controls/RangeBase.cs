// Stand-in for Silverlight's RangeBase, Slider and ProgressBar: Minimum/Maximum/Value with Silverlight's coercion and ValueChanged; no thumb or track is drawn.
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
    public class Slider : RangeBase
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(Slider),
            new PropertyMetadata(Orientation.Horizontal));
        public static readonly DependencyProperty IsDirectionReversedProperty = DependencyProperty.Register("IsDirectionReversed", typeof(bool), typeof(Slider),
            new PropertyMetadata(false));

        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
        public bool IsDirectionReversed { get { return (bool)GetValue(IsDirectionReversedProperty); } set { SetValue(IsDirectionReversedProperty, value); } }

        internal override double DefaultMaximum
        {
            get { return 10.0; }
        }
    }

    public class ProgressBar : RangeBase
    {
        public static readonly DependencyProperty IsIndeterminateProperty = DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(ProgressBar),
            new PropertyMetadata(false));

        public bool IsIndeterminate { get { return (bool)GetValue(IsIndeterminateProperty); } set { SetValue(IsIndeterminateProperty, value); } }

        internal override double DefaultMaximum
        {
            get { return 100.0; }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>
    /// As in Silverlight, Maximum is kept at or above Minimum and Value between them; the values last asked for are
    /// remembered, so a later widening of the range restores them.
    /// </summary>
    public abstract class RangeBase : Control
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(RangeBase),
            new PropertyMetadata(0.0, OnMinimumChanged));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(RangeBase),
            new PropertyMetadata(1.0, OnMaximumChanged));
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(RangeBase),
            new PropertyMetadata(0.0, OnValueChanged));

        double requestedMaximum = double.NaN;
        double requestedValue;
        bool coercing;

        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public double Value { get { return (double)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }

        /// <summary>
        /// Slider's default Maximum is 10 and ProgressBar's 100, as in Silverlight.
        /// </summary>
        internal virtual double DefaultMaximum
        {
            get { return 1.0; }
        }

        internal override object GetDefaultValue(DependencyProperty dp)
        {
            if (dp == MaximumProperty)
            {
                return DefaultMaximum;
            }
            return base.GetDefaultValue(dp);
        }

        protected virtual void OnValueChanged(double oldValue, double newValue)
        {
            RoutedPropertyChangedEventHandler<double> handler = ValueChanged;
            if (handler != null)
            {
                handler(this, new RoutedPropertyChangedEventArgs<double>(oldValue, newValue) { OriginalSource = this });
            }
        }

        static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RangeBase)d).CoerceRange();
        }

        static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RangeBase range = (RangeBase)d;
            if (!range.coercing)
            {
                range.requestedMaximum = (double)e.NewValue;
                range.CoerceRange();
            }
        }

        /// <summary>
        /// Any double is taken here and only clamped, NaN and infinities included, unlike
        /// Silverlight's RangeBase, which throws an ArgumentException for NaN or infinite Minimum,
        /// Maximum or Value.
        /// </summary>
        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RangeBase range = (RangeBase)d;
            if (range.coercing)
            {
                return;
            }
            range.requestedValue = (double)e.NewValue;
            double oldValue = (double)e.OldValue;
            range.coercing = true;
            try
            {
                range.CoerceValue();
            }
            finally
            {
                range.coercing = false;
            }
            if (range.Value != oldValue)
            {
                range.OnValueChanged(oldValue, range.Value);
            }
        }

        /// <summary>
        /// After Minimum or Maximum changed: Maximum >= Minimum, then Minimum <= Value <= Maximum;
        /// ValueChanged is raised if Value moved.
        /// </summary>
        void CoerceRange()
        {
            if (coercing)
            {
                return;
            }
            double oldValue = Value;
            coercing = true;
            try
            {
                if (double.IsNaN(requestedMaximum))
                {
                    requestedMaximum = Maximum;
                }
                double maximum = Math.Max(requestedMaximum, Minimum);
                if (Maximum != maximum)
                {
                    ControlSupport.SetCurrentValue(this, MaximumProperty, maximum);
                }
                CoerceValue();
            }
            finally
            {
                coercing = false;
            }
            if (Value != oldValue)
            {
                OnValueChanged(oldValue, Value);
            }
        }

        void CoerceValue()
        {
            double value = Math.Min(Math.Max(requestedValue, Minimum), Maximum);
            if (Value != value)
            {
                ControlSupport.SetCurrentValue(this, ValueProperty, value);
            }
        }
    }
}
