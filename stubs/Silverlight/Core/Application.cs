// Stand-in for Silverlight's Application, host, dispatcher and browser bridge (System.Windows, .Interop, .Threading, .Browser): the plug-in stand-in drives them and prints what the app asks of the browser.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    /// <summary>
    /// Silverlight's StartupEventArgs carries the plug-in's InitParams dictionary; this stub's has
    /// no members at all.
    /// </summary>
    public sealed class StartupEventArgs : EventArgs
    {
        internal StartupEventArgs()
        {
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public class Application
    {
        UIElement rootVisual;

        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary { IsApplicationResources = true };
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; set; }

        public SilverlightHost Host { get; private set; }

        public UIElement RootVisual
        {
            get { return rootVisual; }
            set
            {
                if (rootVisual != null)
                {
                    throw new InvalidOperationException("The RootVisual can be set only once.");
                }
                rootVisual = value;
            }
        }

        public event StartupEventHandler Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Fills component from the XAML resource the URI names: "/Assembly;component/path.xaml".
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string text = resourceLocator.OriginalString.TrimStart('/');
            int separator = text.IndexOf(";component/", StringComparison.Ordinal);
            if (separator < 0)
            {
                throw new ArgumentException("Not a component URI: " + resourceLocator.OriginalString);
            }
            string assemblyName = text.Substring(0, separator);
            string path = text.Substring(separator + ";component/".Length);
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName) ?? Assembly.Load(assemblyName);
            using (Stream stream = assembly.GetManifestResourceStream(path) ?? assembly.GetManifestResourceStream(path.Replace('/', '\\')))
            {
                if (stream == null)
                {
                    throw new IOException("Cannot locate resource '" + path + "'.");
                }
                using (StreamReader reader = new StreamReader(stream))
                {
                    XamlLoader.LoadComponent(component, reader.ReadToEnd());
                }
            }
        }

        internal void RaiseStartup()
        {
            StartupEventHandler handler = Startup;
            if (handler != null)
            {
                handler(this, new StartupEventArgs());
            }
        }

        internal void RaiseExit()
        {
            EventHandler handler = Exit;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        internal bool RaiseUnhandledException(Exception exception)
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(exception, false);
            EventHandler<ApplicationUnhandledExceptionEventArgs> handler = UnhandledException;
            if (handler != null)
            {
                handler(this, args);
            }
            return args.Handled;
        }
    }

    /// <summary>
    /// What the plug-in stand-in (stubs/PluginHost) sets and reads: the page, the output lines, the open popups, the clock.
    /// </summary>
    internal static class PluginServices
    {
        internal static Action<string> Output = line => Console.WriteLine(line);
        internal static bool UserInitiated;
        internal static bool HtmlEnabled;
        internal static Uri DocumentUri;
        internal static double ContentWidth = 1024;
        internal static double ContentHeight = 768;
        internal static readonly List<Popup> OpenPopups = new List<Popup>();
        internal static readonly Dictionary<string, object> PageProperties = new Dictionary<string, object>();
        internal static readonly List<KeyValuePair<FrameworkElement, EventHandler>> LayoutUpdatedHandlers = new List<KeyValuePair<FrameworkElement, EventHandler>>();
        static readonly List<FrameworkElement> pendingLoaded = new List<FrameworkElement>();
        static readonly Stopwatch clock = Stopwatch.StartNew();

        internal static long Now
        {
            get { return clock.ElapsedMilliseconds; }
        }

        internal static void Dispatch(Action action)
        {
            Dispatcher.UI.BeginInvoke(action);
        }

        internal static void QueueLoaded(FrameworkElement element)
        {
            if (pendingLoaded.Count == 0)
            {
                Dispatch(RaisePendingLoaded);
            }
            pendingLoaded.Add(element);
        }

        static void RaisePendingLoaded()
        {
            FrameworkElement[] elements = pendingLoaded.ToArray();
            pendingLoaded.Clear();
            foreach (FrameworkElement element in elements)
            {
                element.RaiseLoaded();
            }
        }

        /// <summary>
        /// The live roots in tree order: the root visual, then open popups that have no parent.
        /// </summary>
        internal static IEnumerable<UIElement> LiveRoots
        {
            get
            {
                if (Application.Current != null && Application.Current.RootVisual != null)
                {
                    yield return Application.Current.RootVisual;
                }
                foreach (Popup popup in OpenPopups.ToArray())
                {
                    if (popup.Parent == null || !popup.IsLive)
                    {
                        yield return popup;
                    }
                }
            }
        }

        internal static void RefreshAllImplicitStyles()
        {
            foreach (UIElement root in LiveRoots.ToArray())
            {
                if (root.IsLive || root is Popup)
                {
                    FrameworkElement.RefreshImplicitStyleTree(root);
                }
            }
        }

        internal static void RaiseLayoutUpdated()
        {
            foreach (KeyValuePair<FrameworkElement, EventHandler> pair in LayoutUpdatedHandlers.ToArray())
            {
                if (pair.Key.IsLive && LayoutUpdatedHandlers.Contains(pair))
                {
                    pair.Value(pair.Key, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// An exception nothing caught: the application's handlers see it; if none handles it the plug-in reports it.
        /// </summary>
        internal static void ReportUnhandled(Exception exception)
        {
            if (exception is TargetInvocationException && exception.InnerException != null)
            {
                exception = exception.InnerException;
            }
            bool handled = false;
            try
            {
                handled = Application.Current != null && Application.Current.RaiseUnhandledException(exception);
            }
            catch (Exception inner)
            {
                Output("[unhandled] " + inner.GetType().Name + ": " + inner.Message);
            }
            if (!handled)
            {
                Output("[unhandled] " + exception.GetType().Name + ": " + exception.Message);
            }
        }
    }

    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }

    /// <summary>
    /// The plug-in prints the box and the user answers OK.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            PluginServices.Output("[messagebox] " + caption + ": " + messageBoxText + (button == MessageBoxButton.OKCancel ? " [OK/Cancel]" : ""));
            return MessageBoxResult.OK;
        }
    }

    /// <summary>
    /// The system clipboard: reading and writing text is allowed only while a user action is being handled.
    /// </summary>
    public static class Clipboard
    {
        internal static string Text = "";

        public static bool ContainsText()
        {
            return !string.IsNullOrEmpty(Text);
        }

        public static string GetText()
        {
            CheckAccess();
            return Text;
        }

        public static void SetText(string text)
        {
            CheckAccess();
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            Text = text;
        }

        static void CheckAccess()
        {
            if (!PluginServices.UserInitiated)
            {
                throw new SecurityException("Access to the clipboard is denied: it is allowed only in a user-initiated event.");
            }
        }
    }
}

namespace System.Windows.Interop
{
    public sealed class NavigationStateChangedEventArgs : EventArgs
    {
        internal NavigationStateChangedEventArgs(string newState)
        {
            NewNavigationState = newState;
        }

        public string NewNavigationState { get; private set; }
    }

    public sealed class SilverlightHost
    {
        string navigationState = "";

        internal SilverlightHost()
        {
            Content = new Content();
        }

        public Content Content { get; private set; }

        public Uri Source
        {
            get { return PluginServices.DocumentUri; }
        }

        public string NavigationState
        {
            get { return navigationState; }
            set
            {
                if ((value ?? "") != navigationState)
                {
                    PluginServices.Output("[url] #" + value);
                }
                SetNavigationState(value ?? "");
            }
        }

        /// <summary>
        /// The fragment changed (by the app, or by the browser's back/forward): raises NavigationStateChanged when it differs.
        /// </summary>
        internal void SetNavigationState(string value)
        {
            string old = navigationState;
            if (old == value)
            {
                return;
            }
            navigationState = value;
            EventHandler<NavigationStateChangedEventArgs> handler = NavigationStateChanged;
            if (handler != null)
            {
                handler(this, new NavigationStateChangedEventArgs(value));
            }
        }

        public event EventHandler<NavigationStateChangedEventArgs> NavigationStateChanged;
    }

    public sealed class Content
    {
        bool isFullScreen;

        internal Content()
        {
        }

        public double ActualWidth
        {
            get { return PluginServices.ContentWidth; }
        }

        public double ActualHeight
        {
            get { return PluginServices.ContentHeight; }
        }

        /// <summary>
        /// Setting this only flips the flag, with no user-initiated check and no FullScreenChanged
        /// event; Content in this stub has no such event. In Silverlight, a request to enter full
        /// screen outside a user-initiated event is ignored, and each change raises
        /// FullScreenChanged.
        /// </summary>
        public bool IsFullScreen
        {
            get { return isFullScreen; }
            set
            {
                if (isFullScreen == value)
                {
                    return;
                }
                isFullScreen = value;
            }
        }

        public event EventHandler Resized;

        /// <summary>
        /// The plug-in's size changed.
        /// </summary>
        internal void Resize(double width, double height)
        {
            PluginServices.ContentWidth = width;
            PluginServices.ContentHeight = height;
            if (Resized != null)
            {
                Resized(this, EventArgs.Empty);
            }
        }
    }
}

namespace System.Windows.Threading
{
    public sealed class DispatcherOperation
    {
        internal DispatcherOperation()
        {
        }
    }

    /// <summary>
    /// The UI thread's queue: work posted from any thread runs when the plug-in pumps it.
    /// </summary>
    public sealed class Dispatcher
    {
        internal static readonly Dispatcher UI = new Dispatcher();

        readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        internal readonly List<DispatcherTimer> Timers = new List<DispatcherTimer>();

        Dispatcher()
        {
        }

        public DispatcherOperation BeginInvoke(Action a)
        {
            queue.Enqueue(a);
            return new DispatcherOperation();
        }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            queue.Enqueue(() => DelegateInvoker.InvokeArgs(d, args));
            return new DispatcherOperation();
        }

        internal bool HasWork
        {
            get { return !queue.IsEmpty; }
        }

        /// <summary>
        /// Runs the queued work (and what it queues), reporting exceptions as unhandled.
        /// </summary>
        internal void RunQueued()
        {
            int guard = 0;
            Action action;
            while (guard++ < 100000 && queue.TryDequeue(out action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    PluginServices.ReportUnhandled(e);
                }
            }
        }

        /// <summary>
        /// Raises Tick on each running timer that is due.
        /// </summary>
        internal void RunTimers()
        {
            long now = PluginServices.Now;
            foreach (DispatcherTimer timer in Timers.ToArray())
            {
                if (timer.IsEnabled && timer.Due <= now && Timers.Contains(timer))
                {
                    timer.Due = now + Math.Max(1, (long)timer.Interval.TotalMilliseconds);
                    try
                    {
                        timer.RaiseTick();
                    }
                    catch (Exception e)
                    {
                        PluginServices.ReportUnhandled(e);
                    }
                    RunQueued();
                }
            }
        }

        internal long NextDue
        {
            get
            {
                long next = long.MaxValue;
                foreach (DispatcherTimer timer in Timers.ToArray())
                {
                    if (timer.IsEnabled)
                    {
                        next = Math.Min(next, timer.Due);
                    }
                }
                return next;
            }
        }
    }

    public class DispatcherTimer
    {
        public DispatcherTimer()
        {
        }

        public TimeSpan Interval { get; set; }

        public bool IsEnabled { get; private set; }

        internal long Due { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            Due = PluginServices.Now + Math.Max(1, (long)Interval.TotalMilliseconds);
            if (!IsEnabled)
            {
                IsEnabled = true;
                Dispatcher.UI.Timers.Add(this);
            }
        }

        public void Stop()
        {
            IsEnabled = false;
            Dispatcher.UI.Timers.Remove(this);
        }

        internal void RaiseTick()
        {
            EventHandler handler = Tick;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}

namespace System.Windows.Browser
{
    public class ScriptObject
    {
        internal ScriptObject()
        {
        }

        /// <summary>
        /// All script objects share the single PluginServices.PageProperties table, so a name set
        /// through one object can be read back through any other. In Silverlight each ScriptObject
        /// reads and writes the properties of its own script or DOM object.
        /// </summary>
        public void SetProperty(string name, object value)
        {
            PluginServices.PageProperties[name] = value;
            PluginServices.Output("[page] " + name + " = " + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        public object GetProperty(string name)
        {
            object value;
            return PluginServices.PageProperties.TryGetValue(name, out value) ? value : null;
        }
    }

    public class HtmlObject : ScriptObject
    {
        internal HtmlObject()
        {
        }
    }

    public sealed class HtmlWindow : HtmlObject
    {
        internal HtmlWindow()
        {
        }

        /// <summary>
        /// The text is only printed; Silverlight shows the browser's alert dialog.
        /// </summary>
        public void Alert(string alertText)
        {
            PluginServices.Output("[alert] " + alertText);
        }

        /// <summary>
        /// The code is printed and never run, so this always returns null. In Silverlight, Eval
        /// runs the script in the page and returns its result.
        /// </summary>
        public object Eval(string code)
        {
            PluginServices.Output("[script] " + code);
            return null;
        }
    }

    public sealed class HtmlDocument : HtmlObject
    {
        internal HtmlDocument()
        {
        }

        public Uri DocumentUri
        {
            get { return PluginServices.DocumentUri; }
        }

        /// <summary>
        /// The page address's query string; a missing key throws KeyNotFoundException.
        /// </summary>
        public IDictionary<string, string> QueryString
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                string query = DocumentUri == null ? "" : DocumentUri.Query.TrimStart('?');
                foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                    result[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
                return result;
            }
        }
    }

    /// <summary>
    /// The hosting page; out of the browser (no page URL) the bridge is disabled and using it throws.
    /// </summary>
    public static class HtmlPage
    {
        static readonly HtmlWindow window = new HtmlWindow();
        static readonly HtmlDocument document = new HtmlDocument();

        public static bool IsEnabled
        {
            get { return PluginServices.HtmlEnabled; }
        }

        public static HtmlWindow Window
        {
            get
            {
                CheckEnabled();
                return window;
            }
        }

        public static HtmlDocument Document
        {
            get
            {
                CheckEnabled();
                return document;
            }
        }

        static void CheckEnabled()
        {
            if (!PluginServices.HtmlEnabled)
            {
                throw new InvalidOperationException("The DOM/scripting bridge is disabled.");
            }
        }
    }
}

namespace System.Windows.Media
{
    public static class VisualTreeHelper
    {
        public static int GetChildrenCount(DependencyObject reference)
        {
            UIElement element = reference as UIElement;
            return element == null ? 0 : element.GetVisualChildren().Count();
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return ((UIElement)reference).GetVisualChildren().ElementAt(childIndex);
        }
    }
}
