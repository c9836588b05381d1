/*
 * Builds an options panel that changes the page's main content at runtime. It can move the content
 * ScrollViewer between three hosts: the page's root StackPanel, a popup inside that panel, or a
 * popup with no parent. It can also apply a plane projection, or one shared blur or drop-shadow
 * effect, with their properties bound two-way to sliders. Other options flip flow direction,
 * follow plug-in resizes, toggle full screen and show a bitmap snapshot refreshed by a timer. The
 * constructor must run first, because it finds the content and creates both popups and the timer
 * that the handlers use.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows.Media.Effects;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Collections.Generic;

namespace SilverlightControlDemoPage
{
    public partial class AppOptionsPanel : Grid
    {
        /// <summary>
        /// Requires pageRoot to hold a StackPanel named rootStackPanel whose first child is the
        /// ScrollViewer with the app; every option later moves, projects, resizes or snapshots that
        /// one ScrollViewer.
        /// </summary>
        public AppOptionsPanel(UserControl pageRoot, StylesManager stylesManager)
        {
            InitializeComponent();
            AppOptionsDragThumb = dragThumb;

            PageRoot = pageRoot;
            // Set only after InitializeComponent, so guarded handlers ignore Checked events fired
            // while the XAML loads, before mainContent and the popups are assigned.
            controlsInitialized = true;

            mainContentStackPanel = PageRoot.FindName("rootStackPanel") as StackPanel;
            this.mainContent = mainContentStackPanel.Children[0] as ScrollViewer;
            unParentedPopup = new Popup();
            parentedPopup = new Popup();

            System.Uri uri;
            // Outside a browser there is no HTML document to read, so the windowless link is
            // removed instead of built.
            if (HtmlPage.IsEnabled)
            {
                uri = HtmlPage.Document.DocumentUri;
                if (uri.OriginalString.Contains("TestPageVS"))
                {
                    windowLessHyperlink.NavigateUri = new Uri(uri.OriginalString.Replace("TestPageVS.html", "TestPageWindowlessVS.html"));
                }
                else
                {
                    windowLessHyperlink.NavigateUri = new Uri(uri.OriginalString.Replace("TestPage.html", "TestPageWindowless.html"));
                }

            }
			else
			{
				// The app is not running in a browser so remove the UI
				this.optionsStack.Children.Remove(windowLessHyperlink);
			}

			// The combo lists only the names StylesManager exposes, so the bound ThemeName
			// receives values from that list.
			themeCombo.ItemsSource = StylesManager.ValidThemeNames;

            this.stylesManager = stylesManager;
            // Two-way: picking an item writes stylesManager.ThemeName, and changes to ThemeName
            // move the combo's selection.
            Binding selectedItemBinding = new Binding("ThemeName");
            selectedItemBinding.Mode = BindingMode.TwoWay;
            selectedItemBinding.Source = stylesManager;
            selectedItemBinding.ConverterParameter = themeCombo;
            themeCombo.SetBinding(ComboBox.SelectedItemProperty, selectedItemBinding);

            // Created stopped; the snapshot checkbox starts and stops it, and it fires about every
            // 100 ms while running.
            writeableBitmapTimer = new DispatcherTimer();
            writeableBitmapTimer.Tick += new EventHandler(writeableBitmapTimer_Tick);
            writeableBitmapTimer.Interval = TimeSpan.FromMilliseconds(100);
            
		}

        private void PlaneProjectCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Skipped during XAML loading, when mainContent is still null.
            if (controlsInitialized)
            {
                // A fresh projection is made on each check; binding the sliders to it two-way
                // first pushes its default values into the sliders, after which slider moves
                // update the projection live.
                PlaneProjection pp = new PlaneProjection();


                // Rotation
                Binding rotationXBinding = new Binding("RotationX");
                rotationXBinding.Mode = BindingMode.TwoWay;
                rotationXBinding.Source = pp;
                rotationXSlider.SetBinding(Slider.ValueProperty, rotationXBinding);

                Binding rotationYBinding = new Binding("RotationY");
                rotationYBinding.Mode = BindingMode.TwoWay;
                rotationYBinding.Source = pp;
                rotationYSlider.SetBinding(Slider.ValueProperty, rotationYBinding);

                Binding rotationZBinding = new Binding("RotationZ");
                rotationZBinding.Mode = BindingMode.TwoWay;
                rotationZBinding.Source = pp;
                rotationZSlider.SetBinding(Slider.ValueProperty, rotationZBinding);

                // Center of Rotation
                Binding cXBinding = new Binding("CenterOfRotationX");
                cXBinding.Mode = BindingMode.TwoWay;
                cXBinding.Source = pp;
                centerOfRotationXSlider.SetBinding(Slider.ValueProperty, cXBinding);

                Binding cYBinding = new Binding("CenterOfRotationY");
                cYBinding.Mode = BindingMode.TwoWay;
                cYBinding.Source = pp;
                centerOfRotationYSlider.SetBinding(Slider.ValueProperty, cYBinding);

                Binding cZBinding = new Binding("CenterOfRotationZ");
                cZBinding.Mode = BindingMode.TwoWay;
                cZBinding.Source = pp;
                centerOfRotationZSlider.SetBinding(Slider.ValueProperty, cZBinding);

                // Global Offset
                Binding goXBinding = new Binding("GlobalOffsetX");
                goXBinding.Mode = BindingMode.TwoWay;
                goXBinding.Source = pp;
                GlobalOffsetXSlider.SetBinding(Slider.ValueProperty, goXBinding);

                Binding goYBinding = new Binding("GlobalOffsetY");
                goYBinding.Mode = BindingMode.TwoWay;
                goYBinding.Source = pp;
                GlobalOffsetYSlider.SetBinding(Slider.ValueProperty, goYBinding);

                Binding goZBinding = new Binding("GlobalOffsetZ");
                goZBinding.Mode = BindingMode.TwoWay;
                goZBinding.Source = pp;
                GlobalOffsetZSlider.SetBinding(Slider.ValueProperty, goZBinding);

                // Local Offset
                Binding loXBinding = new Binding("LocalOffsetX");
                loXBinding.Mode = BindingMode.TwoWay;
                loXBinding.Source = pp;
                LocalOffsetXSlider.SetBinding(Slider.ValueProperty, loXBinding);


                Binding loYBinding = new Binding("LocalOffsetY");
                loYBinding.Mode = BindingMode.TwoWay;
                loYBinding.Source = pp;
                LocalOffsetYSlider.SetBinding(Slider.ValueProperty, loYBinding);


                Binding loZBinding = new Binding("LocalOffsetZ");
                loZBinding.Mode = BindingMode.TwoWay;
                loZBinding.Source = pp;
                LocalOffsetZSlider.SetBinding(Slider.ValueProperty, loZBinding);

                // Set the projection
                this.mainContent.Projection = pp;

            }


        }

        /// <summary>
        /// Clears the shared effect from every collected control and unchecks both effect radio
        /// buttons, so checking one again creates and binds a new effect.
        /// </summary>
        private void ShaderCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            
            foreach (Control control in allControls)
            {
                control.Effect = null;
            }

            blurRadioButton.IsChecked = false;

            shadowRadioButton.IsChecked = false;

            // Left null so a later ApplyEffects call collects controls but assigns no effect.
            currentEffect = null;
        }

        private void PlaneProjectCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // The slider bindings still point at the detached projection until the box is checked
            // again and new bindings replace them.
            this.mainContent.Projection = null;
        }

        private void CloseOptionsPanel(object sender, RoutedEventArgs e)
        {
            // Null when nobody has subscribed.
            if (CloseOptionsClicked != null)
            {
                CloseOptionsClicked(this, new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Exposes the XAML element dragThumb to code outside this class.
        /// </summary>
        public System.Windows.Controls.Primitives.Thumb AppOptionsDragThumb;
        public event RoutedEventHandler CloseOptionsClicked;
        /// <summary>
        /// Raised after each hosting change, once the content has been moved and the sample popup
        /// re-opened if needed.
        /// </summary>
        public event RoutedEventHandler PopupOpenedOverOptions;

        #region Private Vars
        private UserControl PageRoot;
        /// <summary>
        /// Root StackPanel of the page; it directly holds the content or the parented popup, and it
        /// is cleared on every move.
        /// </summary>
        private StackPanel mainContentStackPanel;
        /// <summary>
        /// The app's ScrollViewer, found once in the constructor; all options act on this single
        /// instance.
        /// </summary>
        private ScrollViewer mainContent;
        /// <summary>
        /// Added to mainContentStackPanel when used, so it stays in the page's visual tree.
        /// </summary>
        private Popup parentedPopup;
        /// <summary>
        /// Never added to any panel; it shows the content as a root-level popup.
        /// </summary>
        private Popup unParentedPopup;
        /// <summary>
        /// Filled by PopulateControlsList; the one current effect instance is assigned to each
        /// entry.
        /// </summary>
        private List<Control> allControls = new List<Control>();
        private bool controlsInitialized = false;
        /// <summary>
        /// The effect the radio buttons last created, or null when effects are off.
        /// </summary>
        private Effect currentEffect;
        private StylesManager stylesManager;
        private DispatcherTimer writeableBitmapTimer;
        #endregion Private Vars

        private void Blur_Checked(object sender, RoutedEventArgs e)
        {
            // A single BlurEffect shared by all listed controls, so one slider move changes every
            // control at once.
            currentEffect = new BlurEffect();
            Binding radius = new Binding("Radius");
            radius.Mode = BindingMode.TwoWay;
            radius.Source = currentEffect;
            BlurSlider.SetBinding(Slider.ValueProperty, radius);

            ApplyEffects();
        }

        private void DropShadowChecked(object sender, RoutedEventArgs e)
        {
            
            // Replaces any blur; five properties are bound two-way to sliders, and Color goes
            // through ColorToDoubleConverter so a slider's double can drive it.
            currentEffect = new DropShadowEffect();
            Binding shadowRadius = new Binding("BlurRadius");
            shadowRadius.Mode = BindingMode.TwoWay;
            shadowRadius.Source = currentEffect;
            ShadowBlurSlider.SetBinding(Slider.ValueProperty, shadowRadius);

            Binding direction = new Binding("Direction");
            direction.Mode = BindingMode.TwoWay;
            direction.Source = currentEffect;
            DirectionSlider.SetBinding(Slider.ValueProperty, direction);

            Binding color = new Binding("Color");
            color.Mode = BindingMode.TwoWay;
            color.Source = currentEffect;
            color.Converter = new ColorToDoubleConverter();
            ColorSlider.SetBinding(Slider.ValueProperty, color);

            Binding opacity = new Binding("Opacity");
            opacity.Mode = BindingMode.TwoWay;
            opacity.Source = currentEffect;
            OpacitySlider.SetBinding(Slider.ValueProperty, opacity);

            Binding depth = new Binding("ShadowDepth");
            depth.Mode = BindingMode.TwoWay;
            depth.Source = currentEffect;
            DepthSlider.SetBinding(Slider.ValueProperty, depth);
            ApplyEffects();

        }
        /// <summary>
        /// Rebuilds the control list from the grid named content inside mainContent, then, if an
        /// effect is chosen, gives every listed control that same effect.
        /// </summary>
        public void ApplyEffects()
        {
            
            PopulateControlsList((mainContent.FindName("content")) as Grid);
            if (currentEffect != null)
            {
                foreach (Control control in allControls)
			{
                    control.Effect = currentEffect;
			}
                
            }
        }

        private void PopulateControlsList(Panel panel)
        {
            // Controls are collected but not descended into, Panels are searched recursively, and
            // other elements such as text or shapes are skipped.
            foreach (FrameworkElement element in panel.Children)
            { 
                // A UserControl's inner layout is not in Children, so its visual children are
                // walked and any Panel among them is searched too; the UserControl itself is then
                // added below as a Control.
                if (element is UserControl)
                {
                    for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                    {
                        DependencyObject visual = VisualTreeHelper.GetChild(element, i);
                        if (visual is Panel)
                        {
                            PopulateControlsList((Panel)visual);
                        }
                    }
                }
                if (element is Control)
                {
                    allControls.Add(element as Control);
                }
                else if (element is Panel)
                {
                    PopulateControlsList((Panel)element);
                }
            }
        }

        private void RadioButton_PutAppInUserControl(object sender, RoutedEventArgs e)
        {
            // Skipped during XAML loading, when the popups do not yet exist.
            if (controlsInitialized)
            {
                // Both popups release the content first, since an element can have only one parent
                // and re-adding it to the panel would fail otherwise.
                unParentedPopup.Child = null;
                unParentedPopup.IsOpen = false;
                parentedPopup.Child = null;
                parentedPopup.IsOpen = false;

                // Clearing also drops the parented popup, if present, before the content itself is
                // added back.
                mainContentStackPanel.Children.Clear();
                mainContentStackPanel.Children.Add(this.mainContent);
                ReOpenPopupSampleIfNecessary();
                if (this.PopupOpenedOverOptions != null)
                {
                    PopupOpenedOverOptions(this, new RoutedEventArgs());
                } 
            }
        }


        private void RadioButton_PutAppInParentedPopup(object sender, RoutedEventArgs e)
        {
            //Remove the application Content from the visual tree
            mainContentStackPanel.Children.Clear();

            // Remove the unparented popup 
            unParentedPopup.Child = null;
            unParentedPopup.IsOpen = false;

            // Add the application content to the visual tree inside a parented popup
            mainContentStackPanel.Children.Add(this.parentedPopup);
            // Child is set after the popup joins the panel, so the content is hosted by a popup
            // that belongs to the page tree.
            this.parentedPopup.Child = this.mainContent;
            parentedPopup.IsOpen = true;
            ReOpenPopupSampleIfNecessary();
            if (this.PopupOpenedOverOptions != null)
            {
                PopupOpenedOverOptions(this, new RoutedEventArgs());
            }

        }

        private void RadioButton_PutAppInNoParentPopup(object sender, RoutedEventArgs e)
        {
            //Remove the application Content from the visual tree
            mainContentStackPanel.Children.Clear();

            // Remove the parented popup 
            parentedPopup.Child = null;
            parentedPopup.IsOpen = false;

            // Add the application content to the visual tree inside a parentless popup
            this.unParentedPopup.Child = this.mainContent;
            // The content now has no ancestor in the page tree; this popup alone shows it.
            unParentedPopup.IsOpen = true;

            // Passes the current flow direction so the popup's horizontal offset matches content
            // that arrives already flipped.
            WorkAroundBug77287(this.mainContent.FlowDirection);

            ReOpenPopupSampleIfNecessary();
            if (this.PopupOpenedOverOptions != null)
            {
                PopupOpenedOverOptions(this, new RoutedEventArgs());
            }
        }

        private void ReOpenPopupSampleIfNecessary()
        {
            // The first child of the content grid is the page being shown; only a SamplePage has a
            // popup to re-open after the move.
            Grid contentGrid = (this.mainContent.FindName("content")) as Grid;
            if (contentGrid.Children[0] is SamplePage)
            {
                ((SamplePage)contentGrid.Children[0]).OpenPopupSamplesPopup();
            }
        }

        private void hookPlugResizedCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (PageRoot != null)
            {
                // Matches the content to the page's current rendered size at once, before any
                // Resized event arrives.
                this.mainContent.Width = PageRoot.RenderSize.Width;
                this.mainContent.Height = PageRoot.RenderSize.Height;
            }

            // From now on each plug-in resize copies the host's actual width and height onto the
            // content.
            Application.Current.Host.Content.Resized += new EventHandler(Content_Resized);
        }

        private void hookPlugResizedCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // A new delegate for the same instance method compares equal, so this removes the
            // handler added on check.
            Application.Current.Host.Content.Resized -= new EventHandler(Content_Resized);
        }
        private void Content_Resized(object sender, EventArgs e)
        {
            this.mainContent.Width = Application.Current.Host.Content.ActualWidth;
            this.mainContent.Height = Application.Current.Host.Content.ActualHeight;
        }

        private void showWriteableBitmapOfApp_Checked(object sender, RoutedEventArgs e)
        {
            this.writeableBitmapTimer.Start();

        }

        private void showWriteableBitmapOfApp_Unchecked(object sender, RoutedEventArgs e)
        {
            this.writeableBitmapTimer.Stop();

        }

        private void flipAppToRightToLeftStyle_Checked(object sender, RoutedEventArgs e)
        {
            // Flipping mainContent mirrors its layout; the helper then adjusts the popup offset
            // when the content is in the parentless popup.
            this.mainContent.FlowDirection = FlowDirection.RightToLeft;
            WorkAroundBug77287(FlowDirection.RightToLeft);
            
        }

        private void flipAppToRightToLeftStyle_Unchecked(object sender, RoutedEventArgs e)
        {
            this.mainContent.FlowDirection = FlowDirection.LeftToRight;
            WorkAroundBug77287(FlowDirection.LeftToRight);
        }

        private void writeableBitmapTimer_Tick(object sender, EventArgs e)
        {
            // Stopping and restarting around the capture resets the interval, so the next snapshot
            // comes 100 ms after this one finishes.
            writeableBitmapTimer.Stop();
            WriteableBitmap bitmap;
            // Renders whichever element holds the content: the parentless popup's child, else the
            // parented popup's child, else the root StackPanel.
            if (this.unParentedPopup.IsOpen)
            {
                // A null transform captures the element without extra scaling or offset.
                bitmap = new WriteableBitmap(this.unParentedPopup.Child, null);
            }
            else if (this.parentedPopup.IsOpen)
            {
                bitmap = new WriteableBitmap(this.parentedPopup.Child, null);
            }
            else
            {
                bitmap = new WriteableBitmap(this.mainContentStackPanel, null);
            }

            outputImage.Source = bitmap;
            writeableBitmapTimer.Start();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Toggles full screen; the plug-in allows entering it only from a user-initiated event
            // such as this click.
            Application.Current.Host.Content.IsFullScreen = !Application.Current.Host.Content.IsFullScreen;
        }

        private void WorkAroundBug77287(FlowDirection flowDirection)
        {
            // Acts only while the parentless popup holds content; in the other hosting modes the
            // offset is left alone.
            if (this.unParentedPopup != null && this.unParentedPopup.Child != null)
            {
                if (flowDirection == FlowDirection.LeftToRight)
                {
                    this.unParentedPopup.HorizontalOffset = 0;
                }
                else
                {
                    // Forces a layout pass so RenderSize reflects the content's current width.
                    this.unParentedPopup.UpdateLayout();
                    // Right-to-left moves the popup right by that width, e.g. content 800 px wide
                    // gives HorizontalOffset 800; left-to-right resets it to 0.
                    this.unParentedPopup.HorizontalOffset = this.unParentedPopup.Child.RenderSize.Width;
                }

            }

        }


	
    }
}
