/*
 * Holds named style themes and exposes the active one through a dependency property that bindings
 * can follow. InitializeThemesFromResources must run first, building one dictionary per theme from
 * resource keys. Setting ThemeName then looks up that theme and publishes its dictionary through
 * Theme, or null for an unknown name. DictionaryToStyleConverter takes such a dictionary plus a
 * style key passed as the converter parameter and returns the Style for one control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SilverlightControlDemoPage
{
    public class StylesManager : DependencyObject
    {
        // list of valid theme names
        public static List<string> ValidThemeNames = new List<string> { "Default", "Blue", "Red", "LargeText" };
        /// <summary>
        /// Maps a theme name to a map of style key to Style; it is filled only by
        /// InitializeThemesFromResources and read on each theme change.
        /// </summary>
        private Dictionary<string, Dictionary<string, Style>> _themesDictionary = new Dictionary<string, Dictionary<string, Style>>();



        // Provider

        public void InitializeThemesFromResources(ResourceDictionary resources, List<string> styleKeys, List<string> themeNames)
        {
            foreach (string themeName in themeNames)
            {
                Dictionary<string, Style> styleDictionary = new Dictionary<string, Style>();
                foreach (string styleKey in styleKeys)
                {
                    // Resource keys are the theme name followed by the style key, e.g. Blue plus
                    // comboBoxStyle gives BluecomboBoxStyle. A resource that is not a Style is
                    // stored as null. Dictionary.Add throws if a style key or theme name repeats,
                    // including on a second call.
                    string key = themeName + styleKey;
                    Style style = resources[key] as Style;
                    styleDictionary.Add(styleKey, style);
                }
                _themesDictionary.Add(themeName, styleDictionary);
            }
        }

        // Client

        // This property will be used to all the styles for a specific theme
        public Dictionary<string, Style> Theme
        {
            get { return (Dictionary<string, Style>)GetValue(ThemeProperty); }
            set { SetValue(ThemeProperty, value); }
        }

        public static DependencyProperty ThemeProperty =
            DependencyProperty.Register(
                "Theme",
                typeof(Dictionary<string, Style>),
                typeof(StylesManager),
                new PropertyMetadata(null));


        // The property that will be set from the UI
        public static DependencyProperty ThemeNameProperty =
            DependencyProperty.Register(
                "ThemeName",
                typeof(string),
                typeof(StylesManager),
                new PropertyMetadata(String.Empty, OnThemeNameChanged));


        /// <summary>
        /// Runs whenever ThemeName changes, including changes made through bindings that bypass the
        /// CLR setter, so Theme stays in step with the name. The name must not be null, because
        /// ContainsKey throws on a null key.
        /// </summary>
        private static void OnThemeNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            StylesManager manager = sender as StylesManager;
            if (manager._themesDictionary.ContainsKey((string)e.NewValue))
            {
                // Set the Theme dictionary property (Theme) that will be used for the Styles in the ItemsControls
                manager.SetValue(ThemeProperty, manager._themesDictionary[(string)e.NewValue]);
            }
            else
            {
                // Reset the Theme property for an unknown theme name.
                manager.SetValue(ThemeProperty, null);
            }
        }

        public string ThemeName
        {
            get { return (string)GetValue(ThemeNameProperty); }
            // The change callback has already set Theme by the time this check runs, so this
            // assigns the same dictionary again. For an unknown name it leaves Theme as the
            // callback set it.
            set
            {
                SetValue(ThemeNameProperty, value);

                if (_themesDictionary.ContainsKey(value))
                {
                    // Set the Theme dictionary property (Theme) that will be used for the Styles in the ItemsControls
                    SetValue(ThemeProperty, _themesDictionary[value]);
                }
            }
        }
    }



    public class DictionaryToStyleConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Returns null when no theme dictionary is supplied, e.g. after an unknown theme name set
        /// Theme to null. Otherwise the string parameter selects the Style, and a key absent from
        /// the dictionary makes the indexer throw KeyNotFoundException.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || !(value is Dictionary<string, Style>))
                return null;

            if (parameter == null || parameter.GetType() != typeof(string))
                throw new ArgumentException("parameter");

            Dictionary<string, Style> themeDictionary = (Dictionary<string, Style>)value;
            return themeDictionary[(string)parameter];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
