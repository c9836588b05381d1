/*
 * Drives the demo page through a PluginDriver the way a user would, with clicks, selections,
 * drags, resizes and waits given as text commands, and checks what the options panel does to the
 * visual tree. Each test starts its own page through Open, which also ticks showOptionsCheckBox so
 * the options popup is open before the first step. Controls are then reached by name and property
 * path through Get and Find. The last test calls ColorToDoubleConverter directly, with no page.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using PluginHost;
using SilverlightControlDemoPage;
using Xunit;

namespace SilverlightControlDemoPage.Tests
{
    /// <summary>
    /// The options panel and the themes, driven as the user does, and the rules under them.
    /// </summary>
    public class OptionsTests
    {
        /// <summary>
        /// Starts a fresh driver on the given URL and opens the options panel, so later clicks can
        /// find the panel's controls. Tests that need a particular sample's controls pass a
        /// fragment such as #Slider.
        /// </summary>
        static PluginDriver Open(string url)
        {
            PluginDriver driver = new PluginDriver();
            driver.Start(url);
            driver.Run("click showOptionsCheckBox");
            return driver;
        }

        static Popup OptionsPopup(PluginDriver driver)
        {
            // The popup is reached as dragThumb's grandparent through the path Parent.Parent, so
            // this cast fails if the thumb sits at another depth in the panel.
            return (Popup)driver.Get("dragThumb", "Parent.Parent");
        }

        static object Resource(PluginDriver driver, string key)
        {
            // Theme styles and the stylesManager are fetched from rootStackPanel's own Resources,
            // so Assert.Same can prove that a control holds that exact entry.
            return driver.Find("rootStackPanel").Resources[key];
        }

        [Fact]
        public void ThemeComboGivesEveryThemedControlThatThemesStyle()
        {
            PluginDriver driver = Open("http://localhost/TestPage.html#HyperlinkButton");
            // Before any theme is chosen, the combo shows Default.
            Assert.Equal("Default", driver.Get("themeCombo", "SelectedItem"));

            // Style keys are the theme name plus a suffix: Red gives RedbuttonStyle and
            // RedtextBlockTitleStyle.
            driver.Run("select themeCombo Red");
            Assert.Same(Resource(driver, "RedbuttonStyle"), driver.Get("mixLink", "Style"));
            Assert.Same(Resource(driver, "RedtextBlockTitleStyle"), driver.Get("demoTitle", "Style"));
            Assert.Equal(Colors.Red, driver.Get("demoTitle", "Foreground.Color"));
            // The options popup must carry the very same DataContext object as the main content.
            Assert.Same(driver.Get("mainContentScrollViewer", "DataContext"), OptionsPopup(driver).DataContext);
            // Choosing in the combo also writes the name back into the stylesManager resource.
            Assert.Equal("Red", ((StylesManager)Resource(driver, "stylesManager")).ThemeName);

            // LargeText changes size rather than colour, and codeTb is expected at 16.
            driver.Run("select themeCombo LargeText");
            Assert.Equal(16.0, driver.Get("codeTb", "FontSize"));
        }

        [Fact]
        public void AThemeNameNotInTheDictionaryLeavesControlsWithoutThemeStyle()
        {
            PluginDriver driver = Open("http://localhost/TestPage.html#HyperlinkButton");
            StylesManager manager = (StylesManager)Resource(driver, "stylesManager");

            // Set in code instead of through the combo. Purple has no dictionary entries, so Theme
            // becomes null and mixLink loses its style rather than keeping the previous one.
            manager.ThemeName = "Purple";
            // Wait(0) lets queued work run, so the test does not assume the style change happens
            // inside the setter.
            driver.Wait(0);
            Assert.Null(manager.Theme);
            Assert.Null(driver.Get("mixLink", "Style"));

            // A known name restores the styles, and the combo follows the manager as well.
            manager.ThemeName = "Blue";
            driver.Wait(0);
            Assert.Same(Resource(driver, "BluebuttonStyle"), driver.Get("mixLink", "Style"));
            Assert.Equal("Blue", driver.Get("themeCombo", "SelectedItem"));
        }

        [Fact]
        public void CheckBoxAndCloseButtonOpenAndCloseThePanel()
        {
            PluginDriver driver = Open("http://localhost/TestPage.html");
            Popup options = OptionsPopup(driver);
            // Open already ticked the check box, so the popup starts open.
            Assert.True(options.IsOpen);

            // The close button must close the popup and also untick the check box, so the two stay
            // in step.
            driver.Run("click closeOptionsButton");
            Assert.Equal(false, driver.Get("showOptionsCheckBox", "IsChecked"));
            Assert.False(options.IsOpen);
        }

        [Fact]
        public void DraggingTheThumbAddsUpThePanelOffsets()
        {
            PluginDriver driver = Open("http://localhost/TestPage.html");
            // Each drag moves the thumb by 10,5 and the offsets add up from 0: 10+10=20 across and
            // 5+5=10 down.
            driver.Run("drag dragThumb 10 5");
            driver.Run("drag dragThumb 10 5");

            Assert.Equal(20.0, OptionsPopup(driver).HorizontalOffset);
            Assert.Equal(10.0, OptionsPopup(driver).VerticalOffset);
        }

        [Fact]
        public void PlaneProjectionSlidersDriveTheProjectionBothWays()
        {
            PluginDriver driver = Open("http://localhost/TestPage.html#Slider");
            // Ticking puts a PlaneProjection on mainContentScrollViewer, and the
            // centre-of-rotation Y slider starts at 0.5.
            driver.Run("click planeProjectionCheckBox");
            PlaneProjection projection = (PlaneProjection)driver.Get("mainContentScrollViewer", "Projection");
            Assert.Equal(0.5, driver.Get("centerOfRotationYSlider", "Value"));

            driver.Run("set rotationYSlider Value 45");
            driver.Run("set LocalOffsetZSlider Value -30");
            Assert.Equal(45.0, projection.RotationY);
            Assert.Equal(-30.0, projection.LocalOffsetZ);
            // A change made on the projection itself flows back to its slider, so the binding
            // works both ways.
            projection.GlobalOffsetX = 120;
            Assert.Equal(120.0, driver.Get("GlobalOffsetXSlider", "Value"));

            // Unticking removes the projection instead of resetting its values.
            driver.Run("click planeProjectionCheckBox");
            Assert.Null(driver.Get("mainContentScrollViewer", "Projection"));
        }

        [Fact]
        public void EffectsGoOnEveryControlOfTheSampleAndFollowNavigation()
        {
            PluginDriver driver = Open("http://localhost/TestPage.html#Slider");
            driver.Run("click shaderCheckBox");
            driver.Run("click shadowRadioButton");
            // In shadow mode the direction slider starts at 315 and the colour slider at 0.
            Assert.Equal(315.0, driver.Get("DirectionSlider", "Value"));
            Assert.Equal(0.0, driver.Get("ColorSlider", "Value"));

            driver.Run("set ColorSlider Value 0.5");
            // Colour 0.5 gives (0,127,255), and one DropShadowEffect instance is shared by Slider
            // and btnSetMax.
            DropShadowEffect shadow = (DropShadowEffect)driver.Get("Slider", "Effect");
            Assert.Equal(Color.FromArgb(255, 0, 127, 255), shadow.Color);
            Assert.Same(shadow, driver.Get("btnSetMax", "Effect"));
            // The band edges reach 256 before the channel is kept at 255.
            driver.Run("set ColorSlider Value 0.143");
            Assert.Equal(Colors.Red, shadow.Color);
            driver.Run("set ColorSlider Value 1");
            Assert.Equal(Colors.White, shadow.Color);
            // Going the other way, pure red reads as 0.714 and not the 0.143 it came from, so this
            // colour does not round-trip through the slider.
            shadow.Color = Colors.Red;
            Assert.Equal(0.714, driver.Get("ColorSlider", "Value"));

            // After navigating to the Button sample, its controls get the same effect instance.
            driver.Run("select lbMenu Button");
            Assert.Same(shadow, driver.Get("btnTest1", "Effect"));

            // Blur mode swaps in an effect whose Radius follows BlurSlider.
            driver.Run("click blurRadioButton");
            driver.Run("set BlurSlider Value 7");
            Assert.Equal(7.0, driver.Get("btnTest1", "Effect.Radius"));

            // Unticking the shader check box strips the effect and also clears the radio choice.
            driver.Run("click shaderCheckBox");
            Assert.Null(driver.Get("btnTest1", "Effect"));
            Assert.Equal(false, driver.Get("blurRadioButton", "IsChecked"));
        }

        [Fact]
        public void TheAppMovesBetweenUserControlAndBothPopups()
        {
            PluginDriver driver = Open("http://localhost/TestPage.html#Popup");
            // Parented mode wraps the content in a Popup that becomes rootStackPanel's first
            // child.
            driver.Run("click parentedPopupRadioButton");
            Popup parented = (Popup)driver.Get("rootStackPanel", "Children[0]");
            Assert.Same(driver.Find("mainContentScrollViewer"), parented.Child);
            Assert.True(parented.IsOpen);

            // Parentless mode moves the content into a Popup with no parent, empties
            // rootStackPanel and clears the old popup's Child, because an element can have only
            // one parent.
            driver.Run("click noParentPopupRadioButton");
            Popup parentless = (Popup)driver.Get("mainContentScrollViewer", "Parent");
            Assert.Equal(0, driver.Get("rootStackPanel", "Children.Count"));
            Assert.Null(parented.Child);
            Assert.True(parentless.IsOpen);
            Assert.Null(parentless.Parent);
            Assert.Equal(true, driver.Get("rootPopup", "IsOpen"));
            string shown = string.Join("\n", driver.Run("show"));
            // In the tree listed by show, AppOptionsPanel must come after the main content.
            Assert.True(shown.IndexOf("AppOptionsPanel") > shown.IndexOf("mainContentScrollViewer"));

            // Back in user-control mode, the content returns to rootStackPanel and the parentless
            // popup is emptied and closed.
            driver.Run("click userControlRadioButton");
            Assert.Same(driver.Find("mainContentScrollViewer"), driver.Get("rootStackPanel", "Children[0]"));
            Assert.Null(parentless.Child);
            Assert.False(parentless.IsOpen);
        }

        [Fact]
        public void RightToLeftFlipsTheAppAndShiftsTheParentlessPopup()
        {
            PluginDriver driver = Open("http://localhost/TestPage.html");
            // The resize comes before hooking so that the plug-in width is 800, and parentless
            // mode is chosen so that flipping has an offset to move.
            driver.Run("resize 800 600");
            driver.Run("click hookPlugResizedCheckBox");
            driver.Run("click noParentPopupRadioButton");
            driver.Run("click flipAppToRightToLeftStyleCheckBox");
            Popup parentless = (Popup)driver.Get("mainContentScrollViewer", "Parent");

            Assert.Equal(FlowDirection.RightToLeft, driver.Get("lbMenu", "FlowDirection"));
            // Flipping to right-to-left pushes the parentless popup's HorizontalOffset to the
            // plug-in width, 800.
            Assert.Equal(800.0, parentless.HorizontalOffset);

            // Flipping back restores LeftToRight and an offset of 0.
            driver.Run("click flipAppToRightToLeftStyleCheckBox");
            Assert.Equal(FlowDirection.LeftToRight, driver.Get("mainContentScrollViewer", "FlowDirection"));
            Assert.Equal(0.0, parentless.HorizontalOffset);
        }

        [Fact]
        public void ContentFollowsThePlugInSizeWhileHooked()
        {
            PluginDriver driver = Open("http://localhost/TestPage.html");
            driver.Run("click hookPlugResizedCheckBox");
            // Hooking sizes the content to the plug-in at once, starting from 1024x768.
            Assert.Equal(1024.0, driver.Get("mainContentScrollViewer", "Width"));
            Assert.Equal(768.0, driver.Get("mainContentScrollViewer", "Height"));

            driver.Run("resize 1200 900");
            Assert.Equal(1200.0, driver.Get("mainContentScrollViewer", "Width"));
            Assert.Equal(900.0, driver.Get("mainContentScrollViewer", "Height"));

            // After unhooking, a resize leaves the content at the last hooked size, 1200.
            driver.Run("click hookPlugResizedCheckBox");
            driver.Run("resize 800 600");
            Assert.Equal(1200.0, driver.Get("mainContentScrollViewer", "Width"));
        }

        [Fact]
        public void SnapshotIsRefreshedOnlyWhileChecked()
        {
            PluginDriver driver = Open("http://localhost/TestPage.html");
            // Snapshots are taken in parentless mode, and the waits give the periodic refresh time
            // to run.
            driver.Run("click noParentPopupRadioButton");
            driver.Run("click showWriteableBitmapOfAppCheckBox");
            driver.Wait(150);
            object first = driver.Get("outputImage", "Source");
            Assert.Equal(800, driver.Get("outputImage", "Source.PixelHeight"));
            driver.Wait(150);
            object second = driver.Get("outputImage", "Source");
            // A later refresh assigns a new bitmap object as Source instead of redrawing the old
            // one.
            Assert.NotSame(first, second);

            // Once unticked, no new bitmap appears, even after a longer wait.
            driver.Run("click showWriteableBitmapOfAppCheckBox");
            driver.Wait(250);
            Assert.Same(second, driver.Get("outputImage", "Source"));
        }

        [Fact]
        public void FullScreenButtonTogglesFullScreen()
        {
            PluginDriver driver = Open("http://localhost/TestPage.html");
            // Each click flips IsFullScreen on the host content.
            driver.Run("click fullScreenButton");
            Assert.True(driver.App.Host.Content.IsFullScreen);
            driver.Run("click fullScreenButton");
            Assert.False(driver.App.Host.Content.IsFullScreen);
        }

        [Fact]
        public void WindowlessLinkPointsToTheSiblingPageOrIsRemovedOutOfBrowser()
        {
            PluginDriver driver = Open("http://h/TestPage.html?mode=x");
            // The link's address puts Windowless after TestPage in the current page name and keeps
            // the query, so TestPage.html?mode=x becomes TestPageWindowless.html?mode=x and
            // TestPageVS.html becomes TestPageWindowlessVS.html.
            Assert.Equal(new Uri("http://h/TestPageWindowless.html?mode=x"), driver.Get("windowLessHyperlink", "NavigateUri"));
            // Clicking the link makes the driver report a navigation to that address.
            Assert.Contains("[navigate] http://h/TestPageWindowless.html?mode=x", driver.Run("click windowLessHyperlink")[0]);

            driver = Open("http://h/TestPageVS.html");
            Assert.Equal(new Uri("http://h/TestPageWindowlessVS.html"), driver.Get("windowLessHyperlink", "NavigateUri"));

            // With no page URL, as when running out of browser, the link is taken out of the tree
            // while the rest of the options stay.
            driver = Open(null);
            Assert.Throws<DriverException>(() => driver.Find("windowLessHyperlink"));
            Assert.NotNull(driver.Find("optionsStack"));
        }

        [Fact]
        public void ColorToDoubleConverterMapsEachBandBothWays()
        {
            ColorToDoubleConverter converter = new ColorToDoubleConverter();
            // These wrap ConvertBack and Convert with the invariant culture and no parameter.
            Func<double, Color> back = v => (Color)converter.ConvertBack(v, typeof(Color), null, CultureInfo.InvariantCulture);
            Func<Color, double> to = c => (double)converter.Convert(c, typeof(double), null, CultureInfo.InvariantCulture);

            Assert.Equal(0.0, to(Colors.Black));
            // Black is 0 and white is 1, and 0.5 gives (0,127,255).
            Assert.Equal(Color.FromArgb(255, 0, 127, 255), back(0.5));
            // Pure red is caught by the R == 255 band first.
            Assert.Equal(0.714, to(Colors.Red));
            Assert.Equal(1.0, to(Colors.White));
            // A value in every band comes back to itself (within one step) after ConvertBack then Convert.
            foreach (double value in new[] { 0.07, 0.2, 0.35, 0.5, 0.65, 0.8, 0.858, 0.93 })
            {
                // The round trip may come out up to 0.002 below the value but only 0.001 above it.
                Assert.InRange(to(back(value)), value - 0.002, value + 0.001);
            }
        }
    }
}
