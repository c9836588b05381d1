// Stand-in for the browser plug-in that hosts the app: starts it for a page URL, runs the UI dispatcher and turns typed commands into user input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

namespace PluginHost
{
    /// <summary>
    /// Plays the plug-in for one run of the app; the console start and the tests both use it.
    /// </summary>
    public sealed class PluginDriver
    {
        readonly List<string> output = new List<string>();
        Application app;

        /// <summary>
        /// Each line the app shows the user or asks of the browser, as it happens.
        /// </summary>
        public Action<string> Echo { get; set; }

        public Application App
        {
            get { return app; }
        }

        /// <summary>
        /// Creates the app for the hosting page (null: out of the browser), raises Startup and shows the RootVisual.
        /// </summary>
        public void Start(string pageUrl)
        {
            Reset();
            Uri uri = pageUrl == null ? null : new Uri(pageUrl, UriKind.Absolute);
            PluginServices.DocumentUri = uri;
            // HTML access depends only on whether a page URL was given. In Silverlight,
            // HtmlPage.IsEnabled is also false inside the browser when the hosting page turns HTML
            // access off with the enableHtmlAccess parameter.
            PluginServices.HtmlEnabled = uri != null;
            Type appType = typeof(SilverlightControlDemoPage.App);
            RunGuarded(() =>
            {
                app = (Application)Activator.CreateInstance(appType);
                if (uri != null && uri.Fragment.Length > 1)
                {
                    app.Host.SetNavigationState(Uri.UnescapeDataString(uri.Fragment.Substring(1)));
                }
                app.RaiseStartup();
                if (app.RootVisual != null)
                {
                    app.RootVisual.SetRoot(true);
                }
            });
            Pump();
        }

        void Reset()
        {
            output.Clear();
            PluginServices.Output = Write;
            PluginServices.UserInitiated = false;
            // Each run starts with a fixed 1024 by 768 content area that changes only through the
            // resize command. In Silverlight, the content size follows the size of the plug-in's
            // element on the page, or of the out-of-browser window.
            PluginServices.ContentWidth = 1024;
            PluginServices.ContentHeight = 768;
            PluginServices.OpenPopups.Clear();
            PluginServices.PageProperties.Clear();
            PluginServices.LayoutUpdatedHandlers.Clear();
            Dispatcher.UI.Timers.Clear();
            Dispatcher.UI.RunQueued();
            FocusManager.Focused = null;
            Keyboard.Modifiers = ModifierKeys.None;
            Clipboard.Text = "";
        }

        void Write(string line)
        {
            output.Add(line);
            if (Echo != null)
            {
                Echo(line);
            }
        }

        /// <summary>
        /// The plug-in closes: Exit is raised.
        /// </summary>
        public void Stop()
        {
            RunGuarded(() => app.RaiseExit());
        }

        /// <summary>
        /// Every line printed since the app started.
        /// </summary>
        public IList<string> Output
        {
            get { return output; }
        }

        void RunGuarded(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e) when (!(e is DriverException))
            {
                PluginServices.ReportUnhandled(e);
            }
        }

        /// <summary>
        /// Runs queued work and Loaded until nothing is left, then two layout passes (sizes set in the first are laid out
        /// in the second).
        /// </summary>
        void Pump()
        {
            Dispatcher.UI.RunQueued();
            PluginServices.RaiseLayoutUpdated();
            PluginServices.RaiseLayoutUpdated();
            Dispatcher.UI.RunQueued();
        }

        /// <summary>
        /// Runs one typed command and returns the lines it printed.
        /// </summary>
        public IList<string> Run(string command)
        {
            int start = output.Count;
            string[] words = command.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return new List<string>();
            }
            string rest = words.Length > 1 ? words[1] : "";
            try
            {
                Execute(words[0].ToLowerInvariant(), rest);
            }
            catch (DriverException e)
            {
                Write("[error] " + e.Message);
            }
            Pump();
            return output.Skip(start).ToList();
        }

        void Execute(string verb, string rest)
        {
            string[] args = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (verb)
            {
                case "show":
                    Show(args.Length > 0 ? Find(args[0]) : null);
                    break;
                case "click":
                    UserAction(() => Click(Tail(rest, 0)));
                    break;
                case "type":
                    UserAction(() => Type(Enabled(Find(Arg(args, 0))), Tail(rest, 1)));
                    break;
                case "key":
                    UserAction(() => Key(Enabled(Find(Arg(args, 0))), Arg(args, 1)));
                    break;
                case "select":
                    UserAction(() => Select(Enabled(Find(Arg(args, 0))), Tail(rest, 1)));
                    break;
                case "set":
                    UserAction(() => SetProperty(Find(Arg(args, 0)), Arg(args, 1), Tail(rest, 2)));
                    break;
                case "drag":
                    UserAction(() => Drag(Find(Arg(args, 0)), Number(Arg(args, 1)), Number(Arg(args, 2))));
                    break;
                case "hold":
                    UserAction(() => Hold(Find(Arg(args, 0)), (int)Number(Arg(args, 1))));
                    break;
                case "hover":
                    Hover(Find(Arg(args, 0)));
                    break;
                case "nav":
                    RunGuarded(() => app.Host.SetNavigationState(rest.Trim().TrimStart('#')));
                    break;
                case "wait":
                    Wait((int)Number(Arg(args, 0)));
                    break;
                case "get":
                    Write(Arg(args, 0) + "." + Arg(args, 1) + " = " + Format(Get(Arg(args, 0), Arg(args, 1))));
                    break;
                case "resize":
                    RunGuarded(() => app.Host.Content.Resize(Number(Arg(args, 0)), Number(Arg(args, 1))));
                    break;
                default:
                    throw new DriverException("unknown command '" + verb + "'");
            }
        }

        static string Arg(string[] args, int index)
        {
            if (index >= args.Length)
            {
                throw new DriverException("missing argument");
            }
            return args[index];
        }

        static string Tail(string rest, int skipWords)
        {
            string text = rest.TrimStart();
            for (int i = 0; i < skipWords; i++)
            {
                int space = text.IndexOf(' ');
                text = space < 0 ? "" : text.Substring(space + 1);
            }
            return text;
        }

        static double Number(string text)
        {
            double value;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new DriverException("not a number: " + text);
            }
            return value;
        }

        void UserAction(Action action)
        {
            PluginServices.UserInitiated = true;
            try
            {
                RunGuarded(action);
            }
            finally
            {
                PluginServices.UserInitiated = false;
                Keyboard.Modifiers = ModifierKeys.None;
            }
        }

        /// <summary>
        /// Lets time pass: queued work runs and due timer ticks fire, as the UI thread would.
        /// </summary>
        public void Wait(int milliseconds)
        {
            long end = PluginServices.Now + milliseconds;
            while (true)
            {
                Dispatcher.UI.RunQueued();
                Dispatcher.UI.RunTimers();
                PluginServices.RaiseLayoutUpdated();
                long now = PluginServices.Now;
                if (now >= end)
                {
                    break;
                }
                long next = Math.Min(end, Dispatcher.UI.NextDue);
                Thread.Sleep((int)Math.Max(1, Math.Min(5, next - now)));
            }
            Pump();
        }

        // ---- finding elements ----

        /// <summary>
        /// The first element named so in the live trees, in tree order (template parts included); else the first
        /// unnamed one whose type name, else shown text (Content, Text), is NAME, e.g. `DataGrid`, `Print column summary`;
        /// else `OUTER/NAME` is NAME inside OUTER, e.g. `FontSizeSelector/ValueSelectorComboBox`.
        /// </summary>
        public FrameworkElement Find(string name)
        {
            for (int by = 0; by < 3; by++)
            {
                foreach (UIElement root in PluginServices.LiveRoots)
                {
                    FrameworkElement found = Find(root, name, by);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            int slash = name.LastIndexOf('/');
            FrameworkElement inner = slash > 0 ? Find(Find(name.Substring(0, slash)), name.Substring(slash + 1), 0) : null;
            if (inner != null)
            {
                return inner;
            }
            throw new DriverException("no element named '" + name + "'");
        }

        static FrameworkElement Find(UIElement element, string name, int by)
        {
            FrameworkElement fe = element as FrameworkElement;
            if (fe != null && (by == 0 ? fe.Name == name : string.IsNullOrEmpty(fe.Name) && (by == 1 ? fe.GetType().Name : Format(fe)) == name))
            {
                return fe;
            }
            foreach (UIElement child in element.GetVisualChildren())
            {
                if (!child.IsLive && !(element is Popup))
                {
                    continue;
                }
                if (element is Popup && !((Popup)element).IsOpen)
                {
                    continue;
                }
                FrameworkElement found = Find(child, name, by);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // ---- user actions ----

        /// <summary>
        /// A disabled control takes no click, typing, key or selection.
        /// </summary>
        static FrameworkElement Enabled(FrameworkElement element)
        {
            if (element is Control && !((Control)element).IsEnabled)
            {
                throw new DriverException((element.GetType().Name + " " + element.Name).Trim() + " is disabled");
            }
            return element;
        }

        void Click(string name)
        {
            // `click GRID/COLUMN` clicks the header of that column (header or bound property) of a DataGrid.
            int slash = name.LastIndexOf('/');
            DataGrid grid = slash > 0 ? Find(name.Substring(0, slash)) as DataGrid : null;
            if (grid != null)
            {
                Enabled(grid);
                if (!grid.SortBy(name.Substring(slash + 1)))
                {
                    throw new DriverException("cannot sort " + name);
                }
                return;
            }
            FrameworkElement element = Enabled(Find(name));
            ButtonBase button = element as ButtonBase;
            if (button == null)
            {
                throw new DriverException((element.GetType().Name + " " + element.Name).Trim() + " is not a button");
            }
            button.PerformClick();
        }

        static void Type(FrameworkElement element, string text)
        {
            Control control = element as Control;
            if (control != null)
            {
                control.Focus();
            }
            if (element is TextBox || element is PasswordBox || element is RichTextBox)
            {
                TextInputDriver.TypeText(element, text);
            }
            else if (element is DataGrid && text.IndexOf('=') > 0)
            {
                // `type GRID COLUMN=TEXT` edits that cell (COLUMN: header or bound property) of the selected row.
                DataGrid grid = (DataGrid)element;
                if (!grid.EditCell(grid.SelectedIndex, text.Substring(0, text.IndexOf('=')), text.Substring(text.IndexOf('=') + 1)) && grid.ValidationErrors.Count == 0)
                {
                    throw new DriverException("cannot edit " + text + " in " + element.Name);
                }
            }
            else
            {
                throw new DriverException((element.GetType().Name + " " + element.Name).Trim() + " does not take text");
            }
        }

        static void Key(FrameworkElement element, string keyText)
        {
            ModifierKeys modifiers = ModifierKeys.None;
            string[] parts = keyText.Split('+');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                switch (parts[i].ToLowerInvariant())
                {
                    case "ctrl":
                    case "control":
                        modifiers |= ModifierKeys.Control;
                        break;
                    case "shift":
                        modifiers |= ModifierKeys.Shift;
                        break;
                    case "alt":
                        modifiers |= ModifierKeys.Alt;
                        break;
                    case "apple":
                    case "cmd":
                        modifiers |= ModifierKeys.Apple;
                        break;
                    default:
                        throw new DriverException("unknown modifier " + parts[i]);
                }
            }
            System.Windows.Input.Key key;
            if (!Enum.TryParse(parts[parts.Length - 1], true, out key))
            {
                throw new DriverException("unknown key " + parts[parts.Length - 1]);
            }
            if (element is TextBox || element is PasswordBox || element is RichTextBox)
            {
                TextInputDriver.PressKey(element, key, modifiers);
                return;
            }
            // The key goes to the focused element when it is inside NAME (e.g. a grid's current row), else NAME takes focus.
            UIElement target = FocusManager.Focused;
            while (target != null && target != element)
            {
                target = target.VisualParent as UIElement;
            }
            target = target == null ? element : FocusManager.Focused;
            Control control = element as Control;
            if (control != null && target == element)
            {
                control.Focus();
            }
            TextInputDriver.PressKey(target, key, modifiers);
        }

        static void Select(FrameworkElement element, string item)
        {
            if (element is TextBox)
            {
                if (!((TextBox)element).SelectText(item))
                {
                    throw new DriverException("no text '" + item + "' in " + element.Name);
                }
                return;
            }
            if (element is RichTextBox)
            {
                if (!((RichTextBox)element).SelectText(item))
                {
                    throw new DriverException("no text '" + item + "' in " + element.Name);
                }
                return;
            }
            if (element is DataGrid)
            {
                if (!((DataGrid)element).SelectByText(item))
                {
                    throw new DriverException("no row '" + item + "' in " + element.Name);
                }
                return;
            }
            if (element is TreeView)
            {
                if (!((TreeView)element).SelectByText(item))
                {
                    throw new DriverException("no item '" + item + "' in " + element.Name);
                }
                return;
            }
            Selector selector = element as Selector;
            if (selector == null)
            {
                throw new DriverException((element.GetType().Name + " " + element.Name).Trim() + " has no items to select");
            }
            if (!selector.SelectByText(item))
            {
                throw new DriverException("no item '" + item + "' in " + element.Name);
            }
        }

        static void SetProperty(FrameworkElement element, string property, string text)
        {
            DependencyProperty dp = DependencyProperty.Lookup(element.GetType(), property);
            if (dp != null)
            {
                element.SetValue(dp, Convert(text, dp.PropertyType));
                return;
            }
            PropertyInfo pi = element.GetType().GetProperty(property);
            if (pi == null || !pi.CanWrite)
            {
                throw new DriverException(element.GetType().Name + " has no property " + property);
            }
            pi.SetValue(element, Convert(text, pi.PropertyType), null);
        }

        static object Convert(string text, Type type)
        {
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            if (text == "null")
            {
                return null;
            }
            if (plain == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            }
            return XamlConverter.FromString(text, type);
        }

        static void Hold(FrameworkElement element, int milliseconds)
        {
            if (!(element is RepeatButton))
            {
                throw new DriverException((element.GetType().Name + " " + element.Name).Trim() + " is not a repeat button");
            }
            ((RepeatButton)element).Hold(milliseconds);
        }

        /// <summary>
        /// The pointer rests on the element: its validation errors, then its tooltip (text, or the tooltip's elements).
        /// </summary>
        void Hover(FrameworkElement element)
        {
            foreach (ValidationError error in Validation.GetErrors(element))
            {
                Write("[tooltip] " + Format(error.ErrorContent));
            }
            object tip = ToolTipService.GetToolTip(element);
            if (tip is FrameworkElement)
            {
                Show((FrameworkElement)tip);
            }
            else if (tip != null)
            {
                Write("[tooltip] " + Format(tip));
            }
        }

        static void Drag(FrameworkElement element, double dx, double dy)
        {
            if (element is Thumb)
            {
                ((Thumb)element).Drag(dx, dy);
            }
            else if (element is GridSplitter)
            {
                ((GridSplitter)element).Drag(dx, dy);
            }
            else
            {
                throw new DriverException((element.GetType().Name + " " + element.Name).Trim() + " cannot be dragged");
            }
        }

        // ---- reading values ----

        /// <summary>
        /// Reads a value by a dotted path from a named element, e.g. "Projection.RotationY" or "Items.Count".
        /// </summary>
        public object Get(string name, string path)
        {
            object current = Find(name);
            foreach (string step in path.Split('.'))
            {
                if (current == null)
                {
                    return null;
                }
                current = ReadMember(current, step);
            }
            return current;
        }

        static object ReadMember(object target, string step)
        {
            int bracket = step.IndexOf('[');
            string member = bracket < 0 ? step : step.Substring(0, bracket);
            object value = target;
            if (member.Length > 0)
            {
                DependencyObject d = target as DependencyObject;
                DependencyProperty dp = d != null ? DependencyProperty.Lookup(target.GetType(), member) : null;
                if (dp != null)
                {
                    value = d.GetValue(dp);
                }
                else
                {
                    PropertyInfo pi = target.GetType().GetProperty(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    FieldInfo fi = pi == null ? target.GetType().GetField(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) : null;
                    if (pi == null && fi == null)
                    {
                        throw new DriverException(target.GetType().Name + " has no member " + member);
                    }
                    value = pi != null ? pi.GetValue(target, null) : fi.GetValue(target);
                }
            }
            if (bracket >= 0)
            {
                int index = int.Parse(step.Substring(bracket + 1, step.Length - bracket - 2), CultureInfo.InvariantCulture);
                IList list = (IList)value;
                if (index < 0 || index >= list.Count)
                {
                    throw new DriverException(step + " is past the end (Count " + list.Count + ")");
                }
                value = list[index];
            }
            return value;
        }

        /// <summary>
        /// How a value shows in the printout: elements by type and name, text elements by their text.
        /// </summary>
        public static string Format(object value)
        {
            if (value == null)
            {
                return "null";
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is TextBlock)
            {
                return ((TextBlock)value).Text;
            }
            if (value is ContentControl && !(((ContentControl)value).Content is UIElement) && ((ContentControl)value).Content != null)
            {
                return Format(((ContentControl)value).Content);
            }
            if (value is FrameworkElement)
            {
                FrameworkElement fe = (FrameworkElement)value;
                return fe.GetType().Name + (string.IsNullOrEmpty(fe.Name) ? "" : " " + fe.Name);
            }
            if (value is IFormattable)
            {
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            }
            return value.ToString();
        }

        static readonly string[] shownProperties =
        {
            "Text", "Content", "Header", "IsChecked", "SelectedItem", "Value", "SelectedDate", "IsOpen", "Password", "Source"
        };

        void Show(FrameworkElement start)
        {
            StringBuilder text = new StringBuilder();
            if (start != null)
            {
                Print(start, 0, text);
            }
            else
            {
                foreach (UIElement root in PluginServices.LiveRoots)
                {
                    Print(root, 0, text);
                }
            }
            foreach (string line in text.ToString().TrimEnd('\n').Split('\n'))
            {
                Write(line);
            }
        }

        /// <summary>
        /// One line per element: type, name and its shown values, children indented below.
        /// </summary>
        static void Print(UIElement element, int depth, StringBuilder text)
        {
            FrameworkElement fe = element as FrameworkElement;
            text.Append(new string(' ', depth * 2)).Append(element.GetType().Name);
            if (fe != null && !string.IsNullOrEmpty(fe.Name))
            {
                text.Append(' ').Append(fe.Name);
            }
            foreach (string property in shownProperties)
            {
                DependencyProperty dp = DependencyProperty.Lookup(element.GetType(), property);
                if (dp == null)
                {
                    continue;
                }
                object value = element.GetValue(dp);
                if (value == null || value is UIElement || (property == "IsOpen" && !(bool)value))
                {
                    continue;
                }
                text.Append(' ').Append(property).Append("=\"").Append(Format(value).Replace("\r", "\\r").Replace("\n", "\\n")).Append('"');
            }
            if (element.Visibility == Visibility.Collapsed)
            {
                text.Append(" Visibility=\"Collapsed\"");
            }
            if (element is Control && !((Control)element).IsEnabled)
            {
                text.Append(" IsEnabled=\"False\"");
            }
            List<UIElement> children = element.GetVisualChildren().ToList();
            if (element is DataGrid && ((DataGrid)element).ValidationErrors.Count > 0)
            {
                text.Append(" Errors=\"").Append(string.Join(" | ", ((DataGrid)element).ValidationErrors)).Append('"');
            }
            if (element is DataGridRow)
            {
                // A row is one line: its shown cells' values, then its other children (template, details).
                List<DataGridCell> cells = children.OfType<DataGridCell>().Where(c => c.Visibility == Visibility.Visible).ToList();
                text.Append(" Cells=\"").Append(string.Join(" | ", cells.Select(c => Format(c.Content is ToggleButton ? ((ToggleButton)c.Content).IsChecked : c.Content)))).Append('"');
                children = children.Where(c => !(c is DataGridCell)).ToList();
            }
            text.Append('\n');
            foreach (UIElement child in children)
            {
                if (element is Popup && !((Popup)element).IsOpen)
                {
                    continue;
                }
                TreeViewItem item = element as TreeViewItem;
                if (item != null && !item.IsExpanded && child != item.Header)
                {
                    continue; // a collapsed item's children are not on screen
                }
                Print(child, depth + 1, text);
            }
        }
    }

    /// <summary>
    /// A command the driver cannot carry out (no such element, wrong kind of element).
    /// </summary>
    public sealed class DriverException : Exception
    {
        public DriverException(string message)
            : base(message)
        {
        }
    }
}
