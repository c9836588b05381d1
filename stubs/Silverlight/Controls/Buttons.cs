// Stand-in for Silverlight's ButtonBase, Button, HyperlinkButton, RepeatButton, ToggleButton, CheckBox, RadioButton and INavigate: clicks, checks, commands and links; no pointer input (a RepeatButton's hold repeats at once, without time passing), nothing is drawn.
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows.Controls
{
    public interface INavigate
    {
        bool Navigate(Uri source);
    }

    public class Button : ButtonBase
    {
    }

    public class CheckBox : ToggleButton
    {
    }

    public class RadioButton : ToggleButton
    {
        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.Register("GroupName", typeof(string), typeof(RadioButton),
            new PropertyMetadata(null));

        public string GroupName { get { return (string)GetValue(GroupNameProperty); } set { SetValue(GroupNameProperty, value); } }

        /// <summary>
        /// A click only checks: a checked radio stays checked.
        /// </summary>
        protected internal override void OnToggle()
        {
            IsChecked = true;
        }

        /// <summary>
        /// Unchecks the others of the group first: radios without a GroupName share their parent,
        /// named groups share the visual root.
        /// </summary>
        protected override void OnChecked(RoutedEventArgs e)
        {
            string group = GroupName;
            UIElement scope = VisualParent as UIElement;
            if (!string.IsNullOrEmpty(group))
            {
                while (scope != null && scope.VisualParent is UIElement)
                {
                    scope = (UIElement)scope.VisualParent;
                }
            }
            if (scope != null)
            {
                List<RadioButton> others = new List<RadioButton>();
                CollectGroup(scope, group, others);
                foreach (RadioButton other in others)
                {
                    other.IsChecked = false;
                }
            }
            base.OnChecked(e);
        }

        void CollectGroup(UIElement element, string group, List<RadioButton> found)
        {
            foreach (UIElement child in element.GetVisualChildren())
            {
                RadioButton radio = child as RadioButton;
                if (radio != null && radio != this && radio.IsChecked == true)
                {
                    bool same = string.IsNullOrEmpty(group)
                        ? string.IsNullOrEmpty(radio.GroupName) && radio.VisualParent == VisualParent
                        : radio.GroupName == group;
                    if (same)
                    {
                        found.Add(radio);
                    }
                }
                CollectGroup(child, group, found);
            }
        }
    }

    public class HyperlinkButton : ButtonBase
    {
        public static readonly DependencyProperty NavigateUriProperty = DependencyProperty.Register("NavigateUri", typeof(Uri), typeof(HyperlinkButton),
            new PropertyMetadata(null));
        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.Register("TargetName", typeof(string), typeof(HyperlinkButton),
            new PropertyMetadata(null));

        public Uri NavigateUri { get { return (Uri)GetValue(NavigateUriProperty); } set { SetValue(NavigateUriProperty, value); } }
        public string TargetName { get { return (string)GetValue(TargetNameProperty); } set { SetValue(TargetNameProperty, value); } }

        /// <summary>
        /// After Click and the command: a relative URI goes to the INavigate ancestor named TargetName,
        /// else the nearest one; an absolute URI is handed to the browser.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            Uri uri = NavigateUri;
            if (uri == null)
            {
                return;
            }
            if (uri.IsAbsoluteUri)
            {
                string target = TargetName;
                // Here an absolute URI only prints a [navigate] line, holding the URI and any
                // TargetName, through ControlSupport.Print; in Silverlight the browser opens the
                // page in the frame or window that TargetName names.
                ControlSupport.Print(("[navigate] " + uri.OriginalString + " " + (target ?? "")).TrimEnd());
                return;
            }
            INavigate navigator = null;
            for (UIElement e = VisualParent as UIElement; e != null; e = e.VisualParent as UIElement)
            {
                INavigate candidate = e as INavigate;
                if (candidate == null)
                {
                    continue;
                }
                if (navigator == null)
                {
                    navigator = candidate;
                }
                FrameworkElement fe = e as FrameworkElement;
                if (!string.IsNullOrEmpty(TargetName) && fe != null && fe.Name == TargetName)
                {
                    navigator = candidate;
                    break;
                }
            }
            if (navigator != null)
            {
                navigator.Navigate(uri);
            }
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ButtonBase),
            new PropertyMetadata(null, OnCommandChanged));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ButtonBase),
            new PropertyMetadata(null, OnCommandParameterChanged));

        public event RoutedEventHandler Click;

        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }
        public object CommandParameter { get { return GetValue(CommandParameterProperty); } set { SetValue(CommandParameterProperty, value); } }

        /// <summary>
        /// What a user's click does (the driver's <c>click</c>): focus, then OnClick; a disabled button does nothing.
        /// </summary>
        internal void PerformClick()
        {
            if (!IsEnabled)
            {
                return;
            }
            Focus();
            OnClick();
        }

        /// <summary>
        /// Raises Click, then runs the command if it can execute.
        /// </summary>
        protected virtual void OnClick()
        {
            RoutedEventHandler handler = Click;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs { OriginalSource = this });
            }
            ICommand command = Command;
            object parameter = CommandParameter;
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonBase button = (ButtonBase)d;
            ICommand oldCommand = e.OldValue as ICommand;
            ICommand newCommand = e.NewValue as ICommand;
            if (oldCommand != null)
            {
                oldCommand.CanExecuteChanged -= button.OnCanExecuteChanged;
            }
            if (newCommand != null)
            {
                newCommand.CanExecuteChanged += button.OnCanExecuteChanged;
            }
            button.UpdateCanExecute();
        }

        static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ButtonBase)d).UpdateCanExecute();
        }

        void OnCanExecuteChanged(object sender, EventArgs e)
        {
            UpdateCanExecute();
        }

        void UpdateCanExecute()
        {
            ICommand command = Command;
            IsEnabled = command == null || command.CanExecute(CommandParameter);
        }
    }

    public class RepeatButton : ButtonBase
    {
        public static readonly DependencyProperty DelayProperty = DependencyProperty.Register("Delay", typeof(int), typeof(RepeatButton),
            new PropertyMetadata(500));
        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register("Interval", typeof(int), typeof(RepeatButton),
            new PropertyMetadata(33));

        public int Delay { get { return (int)GetValue(DelayProperty); } set { SetValue(DelayProperty, value); } }
        public int Interval { get { return (int)GetValue(IntervalProperty); } set { SetValue(IntervalProperty, value); } }

        /// <summary>
        /// What holding the button down for a time does (the driver's <c>hold</c>): Click at once, then after Delay every Interval.
        /// </summary>
        internal void Hold(int milliseconds)
        {
            PerformClick();
            // Silverlight's RepeatButton keeps clicking as time passes while the pointer is held
            // down; here the whole count is worked out at once. There is one click, then one for
            // each tick from Delay up to the held time, and an Interval of zero or less counts as
            // 1 ms. For example, holding for 100 ms with Delay 50 and Interval 20 clicks at 0, 50,
            // 70 and 90, four clicks in all. Each PerformClick still does nothing while IsEnabled
            // is false.
            for (long t = Delay; t <= milliseconds; t += Math.Max(1, Interval))
            {
                PerformClick();
            }
        }
    }

    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton),
            new PropertyMetadata(false, OnIsCheckedChanged));
        public static readonly DependencyProperty IsThreeStateProperty = DependencyProperty.Register("IsThreeState", typeof(bool), typeof(ToggleButton),
            new PropertyMetadata(false));

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        public bool? IsChecked { get { return (bool?)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }
        public bool IsThreeState { get { return (bool)GetValue(IsThreeStateProperty); } set { SetValue(IsThreeStateProperty, value); } }

        /// <summary>
        /// A click toggles first (a TwoWay binding pushes the new value), then raises Click.
        /// </summary>
        protected override void OnClick()
        {
            OnToggle();
            base.OnClick();
        }

        /// <summary>
        /// false → true → (null when three-state) → false.
        /// </summary>
        protected internal virtual void OnToggle()
        {
            bool? value = IsChecked;
            if (value == true)
            {
                IsChecked = IsThreeState ? (bool?)null : false;
            }
            else
            {
                IsChecked = value.HasValue;
            }
        }

        protected virtual void OnChecked(RoutedEventArgs e)
        {
            RoutedEventHandler handler = Checked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToggleButton button = (ToggleButton)d;
            bool? value = (bool?)e.NewValue;
            RoutedEventArgs args = new RoutedEventArgs { OriginalSource = button };
            // Setting IsChecked to null raises no event here, while Silverlight's ToggleButton
            // raises Indeterminate. Unchecked is also raised directly, with no OnUnchecked to
            // override, which Silverlight has.
            if (value == true)
            {
                button.OnChecked(args);
            }
            else if (value == false)
            {
                button.Unchecked?.Invoke(button, args);
            }
        }
    }
}
