/*
 * Wraps an inner Popup named rootPopup in a user control that can be dragged by a Thumb and closed
 * from its own UI. Open-state changes are reported through IsOpenedChanged so a host can react,
 * for example by disabling the page behind it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SilverlightControlDemoPage
{
    public partial class PopupDialog : UserControl
    {
        public event RoutedPropertyChangedEventHandler<bool> IsOpenedChanged;

        /// <summary>
        /// Raises IsOpenedChanged only when the value actually differs, passing the old and new
        /// values. Setting rootPopup.IsOpen directly bypasses the event.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return rootPopup.IsOpen;
            }
            set
            {
                if (value != rootPopup.IsOpen)
                {
                    bool oldValue = rootPopup.IsOpen;
                    rootPopup.IsOpen = value;
                    if (IsOpenedChanged != null)
                    {
                        IsOpenedChanged(this, new RoutedPropertyChangedEventArgs<bool>(oldValue, value));
                    }
                }
            }
        }

        public PopupDialog()
        {
            InitializeComponent();
        }

        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            this.Focus();
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Offsets accumulate on each drag step, so a drag of 10 pixels to the right moves
            // HorizontalOffset from 0 to 10, and a later 5 pixel step moves it to 15.
            rootPopup.VerticalOffset += e.VerticalChange;
            rootPopup.HorizontalOffset += e.HorizontalChange;

            this.UpdateLayout();
        }

        private void CloseDialog(object sender, RoutedEventArgs e)
        {
            IsOpen = false;
        }
    }
}
