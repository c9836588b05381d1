// Stand-in for Silverlight's ScrollViewer, ScrollBarVisibility, TextBlock, Image, MediaElement and MediaElementState: their values only; nothing scrolls, no text is measured, no image or media is decoded or played.
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum ScrollBarVisibility
    {
        Disabled,
        Auto,
        Hidden,
        Visible
    }

    /// <summary>
    /// Holds four of Silverlight's states only: Opening, Buffering, AcquiringLicense and
    /// Individualizing are absent. So a new source goes straight from Closed to Playing or Stopped.
    /// </summary>
    public enum MediaElementState
    {
        Closed,
        Playing,
        Paused,
        Stopped
    }

    public sealed class ScrollViewer : ContentControl
    {
        /// <summary>
        /// Registered as attached, but this stub has no static
        /// GetHorizontalScrollBarVisibility/SetHorizontalScrollBarVisibility, nor the vertical
        /// pair, as Silverlight's ScrollViewer has. The values are reached only through
        /// GetValue/SetValue or a ScrollViewer's own properties.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty = DependencyProperty.RegisterAttached("HorizontalScrollBarVisibility",
            typeof(ScrollBarVisibility), typeof(ScrollViewer), new PropertyMetadata(ScrollBarVisibility.Disabled));
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty = DependencyProperty.RegisterAttached("VerticalScrollBarVisibility",
            typeof(ScrollBarVisibility), typeof(ScrollViewer), new PropertyMetadata(ScrollBarVisibility.Visible));

        public ScrollBarVisibility HorizontalScrollBarVisibility { get { return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); } set { SetValue(HorizontalScrollBarVisibilityProperty, value); } }
        public ScrollBarVisibility VerticalScrollBarVisibility { get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); } set { SetValue(VerticalScrollBarVisibilityProperty, value); } }
    }

    /// <summary>
    /// Element content fills Text in this stub, whereas Silverlight's TextBlock takes its content
    /// as Inlines (Run, LineBreak).
    /// </summary>
    [ContentProperty("Text")]
    public sealed class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock),
            new PropertyMetadata(""));
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(TextBlock),
            new PropertyMetadata(11.0));
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(TextBlock),
            new PropertyMetadata(new FontFamily("Portable User Interface")));
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(TextBlock),
            new PropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(TextBlock),
            new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(TextBlock),
            new PropertyMetadata(TextAlignment.Left));
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(TextBlock),
            new PropertyMetadata(TextWrapping.NoWrap));

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontFamily FontFamily { get { return (FontFamily)GetValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }
        public FontWeight FontWeight { get { return (FontWeight)GetValue(FontWeightProperty); } set { SetValue(FontWeightProperty, value); } }
        public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public TextAlignment TextAlignment { get { return (TextAlignment)GetValue(TextAlignmentProperty); } set { SetValue(TextAlignmentProperty, value); } }
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
    }

    public sealed class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image),
            new PropertyMetadata(null));

        public ImageSource Source { get { return (ImageSource)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
    }

    /// <summary>
    /// Nothing is decoded: a set Source opens at once with a fixed 40 s NaturalDuration (Playing when AutoPlay,
    /// else Stopped); Play/Pause/Stop only change CurrentState, and Position stays where it is set.
    /// </summary>
    public sealed class MediaElement : FrameworkElement
    {
        static readonly TimeSpan ClipLength = TimeSpan.FromSeconds(40);

        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(MediaElement),
            new PropertyMetadata(null, OnSourceChanged));
        public static readonly DependencyProperty AutoPlayProperty = DependencyProperty.Register("AutoPlay", typeof(bool), typeof(MediaElement),
            new PropertyMetadata(true, OnAutoPlayChanged));
        public static readonly DependencyProperty IsMutedProperty = DependencyProperty.Register("IsMuted", typeof(bool), typeof(MediaElement),
            new PropertyMetadata(false));
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(TimeSpan), typeof(MediaElement),
            new PropertyMetadata(TimeSpan.Zero));
        public static readonly DependencyProperty NaturalDurationProperty = DependencyProperty.Register("NaturalDuration", typeof(Duration), typeof(MediaElement),
            new PropertyMetadata(Duration.Automatic));
        public static readonly DependencyProperty CurrentStateProperty = DependencyProperty.Register("CurrentState", typeof(MediaElementState), typeof(MediaElement),
            new PropertyMetadata(MediaElementState.Closed));

        bool commanded;

        public Uri Source { get { return (Uri)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
        public bool AutoPlay { get { return (bool)GetValue(AutoPlayProperty); } set { SetValue(AutoPlayProperty, value); } }
        public bool IsMuted { get { return (bool)GetValue(IsMutedProperty); } set { SetValue(IsMutedProperty, value); } }

        public TimeSpan Position
        {
            get { return (TimeSpan)GetValue(PositionProperty); }
            set
            {
                Duration length = NaturalDuration;
                if (value < TimeSpan.Zero)
                {
                    value = TimeSpan.Zero;
                }
                if (length.HasTimeSpan && value > length.TimeSpan)
                {
                    value = length.TimeSpan;
                }
                SetValue(PositionProperty, value);
            }
        }

        public Duration NaturalDuration
        {
            get { return (Duration)GetValue(NaturalDurationProperty); }
        }

        public MediaElementState CurrentState
        {
            get { return (MediaElementState)GetValue(CurrentStateProperty); }
        }

        public void Play()
        {
            SetState(MediaElementState.Playing);
        }

        public void Pause()
        {
            SetState(MediaElementState.Paused);
        }

        public void Stop()
        {
            if (Source != null)
            {
                SetValue(PositionProperty, TimeSpan.Zero);
            }
            SetState(MediaElementState.Stopped);
        }

        void SetState(MediaElementState state)
        {
            if (Source != null)
            {
                commanded = true;
                SetValueInternal(CurrentStateProperty, state);
            }
        }

        static void OnAutoPlayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MediaElement media = (MediaElement)d;
            if (media.Source != null && !media.commanded)
            {
                media.SetValueInternal(CurrentStateProperty, (bool)e.NewValue ? MediaElementState.Playing : MediaElementState.Stopped);
            }
        }

        /// <summary>
        /// No MediaOpened, MediaFailed or MediaEnded event is raised here, unlike Silverlight,
        /// whose MediaElement reports the outcome of opening a source through them.
        /// </summary>
        static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MediaElement media = (MediaElement)d;
            media.SetValue(PositionProperty, TimeSpan.Zero);
            media.commanded = false;
            if (e.NewValue == null)
            {
                media.SetValueInternal(NaturalDurationProperty, Duration.Automatic);
                media.SetValueInternal(CurrentStateProperty, MediaElementState.Closed);
                return;
            }
            media.SetValueInternal(NaturalDurationProperty, new Duration(ClipLength));
            media.SetValueInternal(CurrentStateProperty, media.AutoPlay ? MediaElementState.Playing : MediaElementState.Stopped);
        }
    }
}
