/*
 * Draws a small text-alignment icon out of grid cells. Eleven equal rows alternate transparent
 * spacers with colored bars, three of them full-width and three short. The short bars sit in the
 * middle column, and Alignment shifts them by resizing the two outer star columns. The bars are
 * built when the control loads and take their fill from the Color property through a binding, so
 * Color can change afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Data;
using SilverlightControlDemoPage.HelperClasses;

namespace SilverlightControlDemoPage
{
   public class TextAlignmentIcon : Grid
   {
      public static readonly DependencyProperty ColorProperty =
    DependencyProperty.Register("Color", typeof(Color), typeof(TextAlignmentIcon), new PropertyMetadata(Colors.Black));
      public Color Color
      {
         get { return (Color)GetValue(ColorProperty); }
         set { SetValue(ColorProperty, value); }
      }

      private TextAlignment _alignment;
      /// <summary>
      /// This is not a dependency property, so it cannot be bound or styled; each set recomputes
      /// the column widths immediately.
      /// </summary>
      public TextAlignment Alignment
      {
         get { return _alignment; }
         set
         {
            _alignment = value;
            UpdateAlignment();
         }
      }

      private void UpdateAlignment()
      {
         double col1 = 0;
         double col3 = 0;

         switch (Alignment)
         {
            case (TextAlignment.Left):
               {
                  col1 = 0;
                  break;
               }
            case (TextAlignment.Center):
               {
                  col1 = 1;
                  break;
               }
            case (TextAlignment.Right):
               {
                  col1 = 2;
                  break;
               }
         }

         // The outer star widths always sum to 2 beside the fixed 4-star middle column: Left gives
         // 0:4:2, Center 1:4:1 and Right 2:4:0. Any other alignment keeps col1 at 0 and draws like
         // Left.
         col3 = 2 - col1;

         ColumnDefinitions[0].Width = new GridLength(col1, GridUnitType.Star);
         ColumnDefinitions[2].Width = new GridLength(col3, GridUnitType.Star);
      }

      /// <summary>
      /// The columns must exist before UpdateAlignment runs, because it indexes columns 0 and 2;
      /// the initial 0:4:2 widths match the Left layout.
      /// </summary>
      public TextAlignmentIcon()
      {
         Loaded += new RoutedEventHandler(TextAlignmentIcon_Loaded);

         ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0, GridUnitType.Star) });
         ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(4, GridUnitType.Star) });
         ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(2, GridUnitType.Star) });

         for (int i = 0; i < 11; i++)
         {
            RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
         }
      }

      void TextAlignmentIcon_Loaded(object sender, RoutedEventArgs e)
      {
         // One binding object serves every colored bar and tracks this control's Color.
         Binding gBinding = new Binding("Color") { Source = this, Converter = new ColorToBrushConverter() };
         for (int i = 0; i < 11; i++)
         {
            // Odd rows 1, 3, 5, 7 and 9 are transparent gaps spanning all three columns.
            if (i % 2 == 1) // then good for all rows
            {
               Rectangle r = new Rectangle() { Fill = new SolidColorBrush(Colors.Transparent) };
               r.SetValue(Grid.ColumnSpanProperty, 3);
               r.SetValue(Grid.ColumnProperty, 0);
               r.SetValue(Grid.RowProperty, i);
               Children.Add(r);
            }
            else
            {
               // Rows 0, 4 and 8 get full-width bars. Rows 2, 6 and 10 fall to the else branch and
               // get a bar only in the middle column, flanked by transparent cells.
               if (i % 4 == 0) // then good for all columns
               {
                  Rectangle r = new Rectangle();
                  r.SetBinding(Rectangle.FillProperty, gBinding);
                  r.SetValue(Grid.ColumnSpanProperty, 3);
                  r.SetValue(Grid.ColumnProperty, 0);
                  r.SetValue(Grid.RowProperty, i);
                  Children.Add(r);
               }
               else
               {
                  Rectangle r1 = new Rectangle();
                  Rectangle r2 = new Rectangle();
                  Rectangle r3 = new Rectangle();

                  r1.Fill = new SolidColorBrush(Colors.Transparent);
                  r3.Fill = new SolidColorBrush(Colors.Transparent);

                  r2.SetBinding(Rectangle.FillProperty, gBinding);

                  r1.SetValue(Grid.ColumnProperty, 0);
                  r2.SetValue(Grid.ColumnProperty, 1);
                  r3.SetValue(Grid.ColumnProperty, 2);

                  r1.SetValue(Grid.RowProperty, i);
                  r2.SetValue(Grid.RowProperty, i);
                  r3.SetValue(Grid.RowProperty, i);

                  Children.Add(r1);
                  Children.Add(r2);
                  Children.Add(r3);
               }
            }
         }
      }
   }
}
