/*
 * Draws a small text-alignment glyph as a grid of horizontal bars. Eleven equal rows alternate
 * between transparent spacers and bars, with full-width bars on rows 0, 4 and 8 and shorter bars
 * on rows 2, 6 and 10. The constructor builds the three columns and the rows, the Loaded handler
 * adds the rectangles, and Alignment moves the short bars by resizing the outer columns. Bar
 * colour comes from the Color dependency property through a binding, so changing Color repaints
 * every bar.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses
{
    public class TextAlignmentIcon : Grid
    {
        #region Color
        /// <summary>
        /// Defaults to black; bars take it as a brush through ColorToBrushConverter.
        /// </summary>
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Color), typeof(TextAlignmentIcon), new PropertyMetadata(Colors.Black));
        public Color Color
        {
            get
            {
                return (Color)GetValue(ColorProperty);
            }
            set
            {
                SetValue(ColorProperty, value);
            }
        }
        #endregion
        #region Align
        private TextAlignment _alignment;
        /// <summary>
        /// A plain property rather than a dependency property. Each set resizes the columns at
        /// once, which works even before loading because the columns exist from the constructor.
        /// </summary>
        public TextAlignment Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                _alignment = value;
                UpdateAlignment();
            }
        }

        void UpdateAlignment()
        {
            double l = 0;
            double r = 0;

            switch (Alignment)
            {
                case TextAlignment.Left: l = 0; break;
                case TextAlignment.Center: l = 1; break;
                case TextAlignment.Right: l = 2; break;
                // Justify zeroes both side columns, so the middle column fills the row and the
                // short bars become full width.
                case TextAlignment.Justify: l = 0; r = 0; break;
            }

            if (Alignment != TextAlignment.Justify)
            {
                // The middle column stays at 4*, so the side columns share 2* of space. For
                // example, Center gives 1*:4*:1*, putting the short bars in the middle at four
                // sixths of the width.
                r = 2 - l;
            }

            ColumnDefinitions[0].Width = new GridLength(l, GridUnitType.Star);
            ColumnDefinitions[2].Width = new GridLength(r, GridUnitType.Star);
        }
        #endregion

        public TextAlignmentIcon()
        {
            Loaded += new RoutedEventHandler(TextAlignmentIcon_Loaded);

            // These starting widths match the left-aligned layout until Alignment is set.
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

            for (int i = 0; i < 11; i++)
            {
                RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            }
        }

        void TextAlignmentIcon_Loaded(object sender, RoutedEventArgs e)
        {
            // One binding to this control's Color is shared by all filled rectangles.
            Binding binding = new System.Windows.Data.Binding("Color")
            {
                Source = this,
                Converter = new ColorToBrushConverter()
            };
            for (int i = 0; i < 11; i++)
            {
                // Odd rows 1 to 9 are gaps. Among the even rows, multiples of four get full-width
                // bars across all three columns, and the rest (2, 6, 10) get a bar only in the
                // middle column.
                if (i % 2 == 1)
                {
                    Rectangle empty = new Rectangle 
                    { 
                        Fill = new SolidColorBrush(Colors.Transparent) 
                    };
                    empty.SetValue(Grid.ColumnSpanProperty, 3);
                    empty.SetValue(Grid.ColumnProperty, 0);
                    empty.SetValue(Grid.RowProperty, i);
                    Children.Add(empty);
                }
                else if (i % 4 == 0)
                {
                    Rectangle filled = new Rectangle();
                    filled.SetBinding(Shape.FillProperty, binding);
                    filled.SetValue(Grid.ColumnSpanProperty, 3);
                    filled.SetValue(Grid.ColumnProperty, 0);
                    filled.SetValue(Grid.RowProperty, i);
                    Children.Add(filled);
                }
                else
                {
                    Rectangle empty1 = new Rectangle 
                    { 
                        Fill = new SolidColorBrush(Colors.Transparent) 
                    };
                    Rectangle filled2 = new Rectangle();
                    Rectangle empty3 = new Rectangle 
                    { 
                        Fill = new SolidColorBrush(Colors.Transparent) 
                    };
                    filled2.SetBinding(Shape.FillProperty, binding);

                    empty1.SetValue(Grid.ColumnProperty, 0);
                    filled2.SetValue(Grid.ColumnProperty, 1);
                    empty3.SetValue(Grid.ColumnProperty, 2);

                    empty1.SetValue(Grid.RowProperty, i);
                    filled2.SetValue(Grid.RowProperty, i);
                    empty3.SetValue(Grid.RowProperty, i);

                    Children.Add(empty1);
                    Children.Add(filled2);
                    Children.Add(empty3);
                } 
            }
        }
    }
}
