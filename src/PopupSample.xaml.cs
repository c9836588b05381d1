/*
 * Demonstrates two popups: one declared in XAML, and one built in code on Loaded whose child is a
 * PopupDialog outside the visual tree. When that dialog opens or closes, its IsOpenedChanged event
 * disables or re-enables both this control and the page's main scroll viewer. The scroll viewer is
 * found by walking up the parent chain. The same lookup gates a two-way binding between a combo
 * box and rootPopup's tooltip placement.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace SilverlightControlDemoPage
{
    public partial class PopupSample : UserControl, ISampleContent
    {
        /// <summary>
        /// Created in code on Loaded and not added to any panel; its child is a PopupDialog.
        /// </summary>
        private Popup codePopupDialogParent;
        /// <summary>
        /// Stays null when no ancestor ScrollViewer named mainContentScrollViewer exists; in that
        /// case opening the dialog leaves the page enabled and the placement binding is not set up.
        /// </summary>
        private ScrollViewer pageContentScrollViewer;

        public PopupSample()
        {
            this.Loaded += new RoutedEventHandler(PopupSample_Loaded);
            InitializeComponent();
        }

        void PopupSample_Loaded(object sender, RoutedEventArgs e)
        {
            // Create the popup and control instances
            codePopupDialogParent = new Popup();
            PopupDialog codePopupDialog = new PopupDialog();

            // Setup event handlers
            codePopupDialog.IsOpenedChanged += new RoutedPropertyChangedEventHandler<bool>(popupDialog_IsOpenedChanged);

            // Wire them up in the visual tree..
            codePopupDialogParent.Child = codePopupDialog;

            // Disable UI when dialog is displayed
            pageContentScrollViewer = FindPageContentScrollViewer(this);

            if (null != pageContentScrollViewer)
            {
                // Reuses the scroll viewer's DataContext binding so the code-built popup gets the
                // same data context.
                codePopupDialogParent.SetBinding(ScrollViewer.DataContextProperty,
                    pageContentScrollViewer.GetBindingExpression(ScrollViewer.DataContextProperty).ParentBinding);

                // The parentheses mark an attached property path. TwoWay lets a combo choice
                // change rootPopup's placement and lets a placement change update the combo.
                Binding b = new Binding("(ToolTipService.Placement)");
                b.Mode = BindingMode.TwoWay;
                b.Source = rootPopup;

                placementCombo.SetBinding(ComboBox.SelectedItemProperty, b);
            }
        }

        /// <summary>
        /// Recurses through Parent and returns the first ScrollViewer with the expected name.
        /// Returns null once a parent is missing or is not a FrameworkElement.
        /// </summary>
        private ScrollViewer FindPageContentScrollViewer(FrameworkElement element)
        {
            if (null == element)
            {
                return null;
            }

            if (element is ScrollViewer && element.Name == "mainContentScrollViewer")
            {
                return element as ScrollViewer;
            }

            return FindPageContentScrollViewer(element.Parent as FrameworkElement);
        }

        private void ShowDialogInParentedPopup(object sender, RoutedEventArgs e)
        {
            popupDialogInVisualTree.IsOpen = true;
        }

        private void ShowDialogInUNParentedPopup(object sender, RoutedEventArgs e)
        {
            // Opens the outer Popup first and then the dialog's own popup; the second assignment
            // raises IsOpenedChanged, which disables the page.
            codePopupDialogParent.IsOpen = true;
            (codePopupDialogParent.Child as PopupDialog).IsOpen = true;
        }

        public string GetXamlCode()
        {
            string xamlCode = "";
            xamlCode += "<Popup Height=\"30\" IsOpen=\"True\"> \n";
            xamlCode += "</Popup>";

            return xamlCode;
        }

        private void popupDialog_IsOpenedChanged(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            if (null != pageContentScrollViewer)
            {
                // A NewValue of true (dialog opened) disables both; false re-enables them.
                pageContentScrollViewer.IsEnabled = !e.NewValue;
                this.IsEnabled = !e.NewValue;
            }
        }
    }
}
