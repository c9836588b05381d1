/*
 * Runs the demo shell. On load it builds the themes from resources, binds the content area to the
 * current theme, shows the sample named by the browser navigation state, and keeps the menu,
 * navigation state and content area in step. Menu clicks, navigation-state changes,
 * NavigatingGrid.Navigate and the stress timer all go through LoadPage. Two flags,
 * _selectionChanging and _loadingNavigationState, stop a menu selection and a navigation-state
 * change from triggering each other again. A "mode" query value of "stress" starts a timer that
 * loads random samples and reports chosen exception types to the hosting page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Threading;

namespace SilverlightControlDemoPage
{
    public partial class Page : UserControl
    {
        /// <summary>
        /// Stays empty unless ParseQueryString finds a "mode" key; only the value "stress" changes
        /// behavior here.
        /// </summary>
        string _mode = "";
        /// <summary>
        /// Seeded from the current second, so only 60 different random sequences are possible.
        /// </summary>
        Random _rand = new Random(DateTime.Now.Second);
        /// <summary>
        /// Index into _availableSamples picked by the latest timer tick.
        /// </summary>
        int _currentTest;
        /// <summary>
        /// Filled only in stress mode, with the text of each TextBlock in the menu.
        /// </summary>
        List<string> _availableSamples = new List<string>();

        public Page()
        {
            // The handler reads _mode each time an exception arrives, so it behaves differently
            // once ParseQueryString has run.
            Application.Current.UnhandledException += Current_UnhandledException;
            InitializeComponent();

            // Set NavigatingGrid's page variable
            LayoutRoot.Page = this;

            // Themes, navigation and the options popup are set up in Page_Loaded.
            Loaded += Page_Loaded;
        }

        /// <summary>
        /// Handle unhandled exceptions and handle them appropriately based on the current mode
        /// </summary>
        void Current_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // In stress mode only the types listed in Stress_ShouldStopOnException are reported;
            // other exceptions in stress mode get no message at all.
            if (_mode == "stress" && Stress_ShouldStopOnException(e.ExceptionObject))
            {
                // Flag the error for the hosting page and show the exception
                var scriptObject = (ScriptObject) HtmlPage.Window;
                // Sets a property on the browser window object so script in the hosting page can
                // see that a stress run hit an error.
                scriptObject.SetProperty("errorOccurred", true);
                HtmlPage.Window.Alert(e.ExceptionObject.ToString());
            }
            else if (_mode != "stress")  // Otherwise let the app deal with it however it wants
            {
                // {0} is the newline, so the type name, message and stack trace each start on
                // their own line.
                MessageBox.Show(string.Format("Unhandled Exception: {0}{1}{0}{2}{0}{3}",
                    Environment.NewLine,
                    e.ExceptionObject.GetType().ToString(), e.ExceptionObject.Message, e.ExceptionObject.StackTrace));
            }
        }

        public void Page_Loaded(object o, EventArgs e)
        {
            // Load template's styles.
            List<string> styleNames = new List<string>
                {
                    "buttonStyle", "listBoxStyle", "toggleButtonStyle", "textBoxStyle",
                    "textBlockStyle", "textBlockTitleStyle", "navigationListBoxItemStyle",
                    "contentControlStyle", "comboBoxItemStyle", "comboBoxStyle",
                    "listBoxItemStyle", "calendarStyle", "datePickerStyle",
                    "gridSplitterStyle", "sliderStyle", "textBlockSubTitleStyle",
                    "buttonFiveMarginStyle", "textBlockMarginFive", "textBoxMarginFive",
                    "comboBoxPageStyle", "dataGridStyle", "datePickerPageStyle",
                    "listBoxPageStyle", "passwordBoxStyle", "progressBarPageStyle",
                    "scrollViewerStyle", "tabControlStyle", "toolTipStyle", "textBoxCodeStyle"
                };
            // Passed to StylesManager with the style names so it can build each theme's styles
            // from the resources.
            List<string> themeNames = new List<string> { "Default", "Blue", "Red", "LargeText" };

            stylesManager = (StylesManager)rootStackPanel.Resources["stylesManager"];
            stylesManager.InitializeThemesFromResources(rootStackPanel.Resources, styleNames, themeNames);
            stylesManager.ThemeName = "Default";

            Binding myBinding = new Binding("Theme");
            myBinding.Mode = BindingMode.OneWay;
            myBinding.Source = stylesManager;
            // One-way binding, so everything inside the scroll viewer picks up a new Theme object
            // when the theme changes; the same binding is reused for the options popup.
            mainContentScrollViewer.SetBinding(FrameworkElement.DataContextProperty, myBinding);

            bool exampleExists = false;
            // Only an exact match with a menu item's text counts; an empty or unknown state falls
            // back to Home below.
            if (Application.Current.Host.NavigationState != "")
            {
                // Expects every menu item to be a TextBlock; the cast in this foreach throws for
                // any other item.
                foreach (TextBlock i in lbMenu.Items)
                {
                    if (i.Text == Application.Current.Host.NavigationState)
                    {
                        exampleExists = true;
                        break;
                    }
                }
            }

            // While this is true, the menu SelectionChanged raised when LoadPage selects the item
            // does not call LoadPage a second time.
            _loadingNavigationState = true;
            if (Application.Current.Host.NavigationState == "" || !exampleExists)
            {
                // Passes false because the navigation state is either empty or already names this
                // page.
                LoadPage("Home", false);
            }
            else
            {
                LoadPage(Application.Current.Host.NavigationState, false);
            }
            _loadingNavigationState = false;

            // Loads the page only when the new state matches a menu item and the change was not
            // caused by a menu click still in progress.
            Application.Current.Host.NavigationStateChanged += delegate(object s, NavigationStateChangedEventArgs ev)
            {
                bool exampleExists2 = false;
                foreach (TextBlock i in lbMenu.Items)
                {
                    if (i.Text == ev.NewNavigationState)
                    {
                        exampleExists2 = true;
                        break;
                    }
                }
                _loadingNavigationState = true;
                // _selectionChanging is true when a menu click's own LoadPage set this state, so
                // loading again would repeat that work.
                if (!_selectionChanging && exampleExists2)
                {
                    LoadPage(ev.NewNavigationState, false);
                }
                _loadingNavigationState = false;
            };

            // Initialize the main app options panel
            _appOptionsPanel = new Popup();
            // The panel gets the page root and the styles manager so its options can act on the
            // whole page.
            AppOptionsPanel appOptions = new AppOptionsPanel(this.PageRoot, stylesManager);
            appOptions.CloseOptionsClicked += appOptions_CloseOptionsClicked;
            appOptions.PopupOpenedOverOptions += appOptions_PopupOpenedOverOptions;
            appOptions.AppOptionsDragThumb.DragDelta += AppOptionsDragThumb_DragDelta;
            _appOptionsPanel.Child = appOptions;
            _appOptionsPanel.SetBinding(DataContextProperty, myBinding);

            // Parse the query string (used primarily in stress mode)
            if (HtmlPage.IsEnabled)
            {
                // Has to run before the mode check below, because it is what sets _mode.
                ParseQueryString();
                if (_mode == "stress")
                {
                    foreach (var item in lbMenu.Items)
                    {
                        if (item is TextBlock)
                        {
                            _availableSamples.Add(((TextBlock)item).Text);
                        }
                    }

                    // Every 3 seconds a tick picks a random sample and may also change the theme
                    // or toggle the options panel.
                    DispatcherTimer timer = new DispatcherTimer();
                    timer.Tick += new EventHandler(onTick);
                    timer.Interval = TimeSpan.FromMilliseconds(3000);
                    timer.Start();
                }
            }

            mainContentScrollViewer.Height = 800;
        }

        void appOptions_PopupOpenedOverOptions(object sender, RoutedEventArgs e)
        {
            // Flipping IsOpen twice keeps its value; when the panel is open it is closed and
            // reopened, which puts it back above the popup that opened over it.
            _appOptionsPanel.IsOpen = !_appOptionsPanel.IsOpen;
            _appOptionsPanel.IsOpen = !_appOptionsPanel.IsOpen;
        }

        void onTick(object sender, EventArgs args)
        {
            // Next(0, Count) gives an index from 0 to Count - 1.
            _currentTest = _rand.Next(0, _availableSamples.Count);
            // The last four indexes also toggle the options panel; with 20 samples, indexes 16 to
            // 19 are above 15 and flip the checkbox.
            if (_currentTest > _availableSamples.Count - 5)
            {
                this.showOptionsCheckBox.IsChecked = !this.showOptionsCheckBox.IsChecked;
            }
            // Indexes smaller than the number of valid theme names also switch the theme, using
            // that index as the theme's position.
            if (_currentTest < StylesManager.ValidThemeNames.Count)
            {
                stylesManager.ThemeName = StylesManager.ValidThemeNames[_currentTest];
            }
            LoadPage(_availableSamples[_currentTest], true);
        }

        /// <summary>
        /// Sets _selectionChanging around the whole handler so NavigationStateChanged knows the
        /// change started here.
        /// </summary>
        private void lbMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _selectionChanging = true;
            // Skips selections made by LoadPage during navigation-state loading, and cleared
            // selections that add no item.
            if (!_loadingNavigationState && e.AddedItems.Count != 0)
            {
                var pageName = (e.AddedItems[0] as TextBlock).Text;
                if (String.IsNullOrEmpty(pageName))
                {
                    ShowError("Failed to load example!");
                }
                else
                {
                    LoadPage(pageName, true);
                }
            }
            _selectionChanging = false;
        }

        bool _selectionChanging;
        bool _loadingNavigationState;
        string currPage;

        /// <summary>
        /// Maps the page name to a host class, creates that class only if it differs from the one
        /// shown, lets a SamplePage find the named example, then syncs the menu, the options popup
        /// and, if asked, the navigation state.
        /// </summary>
        public void LoadPage(string pageName, bool setNavState)
        {
            string className = "SilverlightControlDemoPage.SamplePage";

            // "Home" and "All" have their own classes; any other name goes to SamplePage, which
            // looks up the example by that name.
            if (String.Compare("Home", pageName) == 0)
            {
                className = "SilverlightControlDemoPage.HomePage";
            }
            else
                if (String.Compare("All", pageName) == 0)
                {
                    className = "SilverlightControlDemoPage.AllSample";
                }

            try
            {
                // Get the currently loaded control
                var ctrl = content.Children[0];

                // Reuses the shown control when the class is the same; going from one sample to
                // another keeps the SamplePage and only reloads the example. If content has no
                // child, the indexing above throws and the catch shows an error.
                if (String.Compare(currPage, className) != 0)
                {
                    // Find and create SamplePage and load into content
                    Type t = typeof(Page).Assembly.GetType(className, false);

                    // GetType with false returns null instead of throwing when the class is not in
                    // this assembly.
                    if (t == null)
                    {
                        ShowError(String.Format(CultureInfo.InvariantCulture, "Failed to find {0}!", className));
                        return;
                    }

                    UIElement newCtrl = Activator.CreateInstance(t) as UIElement;

                    LoadExample(newCtrl);
                    ctrl = newCtrl;
                }

                if (ctrl is SamplePage)
                {
                    (ctrl as SamplePage).FindAndLoadExample(pageName);
                }

                // Updated only after the control is in place; ShowError clears it. So after a
                // failure or an error shown, the next call creates the control again.
                currPage = className;

                //When switching between samples, check if application Options are currently showing over the top.
                //In that case we want to show these on top again.
                if (_appOptionsPanel != null)
                {
                    ((AppOptionsPanel)_appOptionsPanel.Child).ApplyEffects();
                    // Same double flip as in appOptions_PopupOpenedOverOptions, so an open options
                    // panel shows above the new sample.
                    _appOptionsPanel.IsOpen = !_appOptionsPanel.IsOpen;
                    _appOptionsPanel.IsOpen = !_appOptionsPanel.IsOpen;
                }

                // Make the sample the selection in the menu if it exists
                foreach (TextBlock i in lbMenu.Items)
                {
                    // Selecting the item raises lbMenu_SelectionChanged, which does not load again
                    // while _loadingNavigationState is set.
                    if (pageName == i.Text)
                    {
                        lbMenu.SelectedItem = i;
                        break;
                    }
                }

                if (setNavState)
                {
                    // Stores the page in the browser navigation state so it can be restored by
                    // Page_Loaded or NavigationStateChanged; callers acting on a navigation change
                    // pass false.
                    Application.Current.Host.NavigationState = pageName;
                }
            }
            catch (Exception e)
            {
                // In stress mode, only the listed exception types flag the hosting page; all
                // others are shown in the content area.
                if (_mode == "stress" && Stress_ShouldStopOnException(e))
                {
                    ScriptObject scriptObject = (ScriptObject)HtmlPage.Window;
                    scriptObject.SetProperty("errorOccurred", true);
                    HtmlPage.Window.Alert(e.ToString());
                }
                else
                {
                    ShowError(String.Format(
                        CultureInfo.InvariantCulture, "Failed to load {0}! ({1}: {2})", className, e.GetType().Name, e.Message));
                }
            }
        }

        /// <summary>
        /// Show an error message
        /// </summary>
        void ShowError(string errorMessage)
        {
            if (String.IsNullOrEmpty(errorMessage))
            {
                errorMessage = "An error occured!";
            }

            // Add a text block to display the error message
            TextBlock errorText = new TextBlock();
            errorText.Text = errorMessage;
            LoadExample(errorText);
            // Clears currPage because the content now holds only the error text, so the next
            // LoadPage must create its control again.
            currPage = null;
        }

        /// <summary>
        /// Load the specified element into the content of the page
        /// </summary>
        void LoadExample(UIElement element)
        {
            // Clear the existing elements from the example panel
            content.Children.Clear();

            // The content panel is expected to hold one child; LoadPage reads the current control
            // as Children[0].
            content.Children.Add(element);
        }

        /// <summary>
        /// Parse the query string for "mode"
        /// </summary>
        void ParseQueryString()
        {
            try
            {
                var queryString = HtmlPage.Document.QueryString;
                if (queryString.ContainsKey("mode"))
                {
                    // Any value is stored, but only "stress" changes behavior in this class.
                    _mode = queryString["mode"];

                    var scriptObject = (ScriptObject)HtmlPage.Window;

                    // We need to set this so that test html code can determine when page is loaded
                    scriptObject.SetProperty("mode", queryString["mode"]);
                }
            }
            catch (Exception e)
            {
                // A failure here leaves _mode unchanged and shows the message in the content area.
                ShowError("Exception " + e.Message + " when trying to parse query string");
            }
        }

        static bool Stress_ShouldStopOnException(Exception ex)
        {
            // Exception types that end a stress run; any other type is treated as expected by the
            // sample being exercised.
            return (ex is NullReferenceException || ex is AccessViolationException || ex is MethodAccessException ||
                    ex is InvalidCastException || ex is TypeLoadException || ex is AmbiguousMatchException || ex is FileNotFoundException);
        }

        #region Sample App Options

        private void showOptionsCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            _appOptionsPanel.IsOpen = false;
        }

        private void showOptionsCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            _appOptionsPanel.IsOpen = true;
        }

        void appOptions_CloseOptionsClicked(object sender, RoutedEventArgs e)
        {
            // Unchecking the checkbox raises showOptionsCheckBox_Unchecked, which closes the
            // popup.
            this.showOptionsCheckBox.IsChecked = false;
        }

        void AppOptionsDragThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Dragging the thumb moves the popup by the drag change on each axis.
            _appOptionsPanel.VerticalOffset += e.VerticalChange;
            _appOptionsPanel.HorizontalOffset += e.HorizontalChange;
        }

        Popup _appOptionsPanel;
        StylesManager stylesManager;

        #endregion
    }

    /// <summary>
    /// Implements INavigate for the layout root; Page must be set before Navigate is called, which
    /// the Page constructor does.
    /// </summary>
    public class NavigatingGrid : Grid, INavigate
    {
        public Page Page;
        public bool Navigate(Uri navigateUri)
        {
            // The whole URI string is used as the page name, and the method returns true even when
            // LoadPage shows an error.
            Page.LoadPage(navigateUri.ToString(), true);
            return true;
        }
    }
}
