// Stand-in for Silverlight's System.Windows.Media.Animation (Storyboard, timelines, key frames, KeyTime, RepeatBehavior) and System.Windows.PropertyPath: an animation sets its final values at once, then completes.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Markup;

namespace System.Windows
{
    /// <summary>
    /// A property path: a DependencyProperty, or text such as "Opacity", "(Fill).Color",
    /// "(UIElement.RenderTransform).(ScaleTransform.ScaleX)" or "(Canvas.Left)".
    /// </summary>
    public sealed class PropertyPath : DependencyObject
    {
        private readonly string path;
        private readonly DependencyProperty property;

        public PropertyPath(object parameter)
        {
            property = parameter as DependencyProperty;
            path = property != null ? property.Name : Convert.ToString(parameter, CultureInfo.InvariantCulture);
        }

        public PropertyPath(string path, params object[] pathParameters)
        {
            this.path = path;
            if (pathParameters != null && pathParameters.Length > 0)
            {
                property = pathParameters[0] as DependencyProperty;
            }
        }

        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// Walks the path from root to the object owning the last property. False when a step
        /// cannot be found or an intermediate value is not a DependencyObject.
        /// </summary>
        internal bool Resolve(DependencyObject root, out DependencyObject target, out DependencyProperty dp)
        {
            target = root;
            dp = null;
            if (root == null)
            {
                return false;
            }
            if (property != null && (string.IsNullOrEmpty(path) || path == property.Name || path == "(0)"))
            {
                dp = property;
                return true;
            }
            List<string> steps = Split(path ?? "");
            for (int i = 0; i < steps.Count; i++)
            {
                string step = steps[i];
                int index = -1;
                int bracket = step.LastIndexOf('[');
                if (bracket > 0 && step.EndsWith("]", StringComparison.Ordinal))
                {
                    index = int.Parse(step.Substring(bracket + 1, step.Length - bracket - 2), CultureInfo.InvariantCulture);
                    step = step.Substring(0, bracket).Trim();
                }
                if (step.StartsWith("(", StringComparison.Ordinal) && step.EndsWith(")", StringComparison.Ordinal))
                {
                    step = step.Substring(1, step.Length - 2).Trim();
                }
                dp = Find(target, step);
                if (dp == null)
                {
                    return false;
                }
                if (i == steps.Count - 1 && index < 0)
                {
                    return true;
                }
                object value = target.GetValue(dp);
                if (index >= 0)
                {
                    IList list = value as IList;
                    value = list != null && index < list.Count ? list[index] : null;
                }
                target = value as DependencyObject;
                if (target == null)
                {
                    return false;
                }
            }
            return false;
        }

        private static List<string> Split(string text)
        {
            List<string> steps = new List<string>();
            int depth = 0;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '(' || c == '[')
                {
                    depth++;
                }
                else if (c == ')' || c == ']')
                {
                    depth--;
                }
                else if (c == '.' && depth == 0)
                {
                    steps.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            steps.Add(text.Substring(start).Trim());
            return steps;
        }

        /// <summary>"Prop" on the target's type, or "Owner.Prop" (attached or qualified).</summary>
        private static DependencyProperty Find(DependencyObject target, string name)
        {
            int dot = name.LastIndexOf('.');
            if (dot < 0)
            {
                return DependencyProperty.Lookup(target.GetType(), name);
            }
            string ownerName = name.Substring(0, dot).Trim();
            string propertyName = name.Substring(dot + 1).Trim();
            int colon = ownerName.IndexOf(':');
            if (colon >= 0)
            {
                ownerName = ownerName.Substring(colon + 1);
            }
            DependencyProperty dp = DependencyProperty.Lookup(target.GetType(), propertyName);
            if (dp == null)
            {
                Type owner = FindType(ownerName, target.GetType());
                if (owner != null)
                {
                    dp = DependencyProperty.Lookup(owner, propertyName);
                }
            }
            return dp;
        }

        private static Type FindType(string name, Type hint)
        {
            for (Type t = hint; t != null; t = t.BaseType)
            {
                if (t.Name == name)
                {
                    return t;
                }
            }
            return XamlLoader.ResolveType(XamlLoader.PresentationNamespace, name, null);
        }
    }
}

namespace System.Windows.Media.Animation
{
    public struct KeyTime
    {
        private readonly TimeSpan timeSpan;

        private KeyTime(TimeSpan timeSpan)
        {
            this.timeSpan = timeSpan;
        }

        public TimeSpan TimeSpan
        {
            get { return timeSpan; }
        }

        public override string ToString()
        {
            return timeSpan.ToString();
        }

        internal static KeyTime Parse(string text)
        {
            return new KeyTime(TimeSpan.Parse(text.Trim(), CultureInfo.InvariantCulture));
        }
    }

    /// <summary>A repeat count ("3x") or Forever.</summary>
    public struct RepeatBehavior
    {
        private readonly bool forever;
        private readonly double count;

        public RepeatBehavior(double count)
        {
            forever = false;
            this.count = count;
        }

        private RepeatBehavior(bool forever)
        {
            this.forever = forever;
            count = 0;
        }

        public static RepeatBehavior Forever
        {
            get { return new RepeatBehavior(true); }
        }

        internal bool IsForever
        {
            get { return forever; }
        }

        public override string ToString()
        {
            return forever ? "Forever" : count.ToString(CultureInfo.InvariantCulture) + "x";
        }

        /// <summary>
        /// Only "Forever" or a count with an optional x suffix is accepted here. Silverlight's
        /// RepeatBehavior also accepts a repeat duration written as a time span; such text reaches
        /// double.Parse in this stub and throws a FormatException.
        /// </summary>
        internal static RepeatBehavior Parse(string text)
        {
            string t = text.Trim();
            if (t == "Forever")
            {
                return Forever;
            }
            return new RepeatBehavior(double.Parse(t.TrimEnd('x', 'X'), NumberStyles.Float, CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// This stub has no BeginTime, FillBehavior or SpeedRatio. Final values always stay in place
    /// after Completed until Stop is called. That matches Silverlight's default HoldEnd fill, but
    /// it cannot be switched to FillBehavior Stop.
    /// </summary>
    public abstract class Timeline : DependencyObject
    {
        public static readonly DependencyProperty AutoReverseProperty =
            DependencyProperty.Register("AutoReverse", typeof(bool), typeof(Timeline), new PropertyMetadata(false));
        public static readonly DependencyProperty DurationProperty =
            DependencyProperty.Register("Duration", typeof(Duration), typeof(Timeline), new PropertyMetadata(Duration.Automatic));
        public static readonly DependencyProperty RepeatBehaviorProperty =
            DependencyProperty.Register("RepeatBehavior", typeof(RepeatBehavior), typeof(Timeline), new PropertyMetadata(new RepeatBehavior(1.0)));

        /// <summary>The object given to Storyboard.SetTarget.</summary>
        internal DependencyObject TargetObject;

        public event EventHandler Completed;

        /// <summary>Kept for XAML; the final value is the end value either way.</summary>
        public bool AutoReverse
        {
            get { return (bool)GetValue(AutoReverseProperty); }
            set { SetValue(AutoReverseProperty, value); }
        }

        /// <summary>
        /// Duration is only stored. Begin never waits for it, and a repeat count above 1 does not
        /// delay Completed either. In Silverlight, Completed comes only after the duration has run
        /// the given number of times.
        /// </summary>
        public Duration Duration
        {
            get { return (Duration)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }

        public RepeatBehavior RepeatBehavior
        {
            get { return (RepeatBehavior)GetValue(RepeatBehaviorProperty); }
            set { SetValue(RepeatBehaviorProperty, value); }
        }

        /// <summary>The value the animation leaves on the property; false when it changes nothing.</summary>
        internal virtual bool TryGetFinalValue(out object value)
        {
            value = null;
            return false;
        }

        internal void RaiseCompleted()
        {
            EventHandler handler = Completed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    public sealed class TimelineCollection : PresentationFrameworkCollection<Timeline>
    {
    }

    /// <summary>
    /// Begin sets every child's target property to its final value at once and queues Completed on
    /// the dispatcher (never for RepeatBehavior Forever); Stop puts back the values it changed.
    /// Targets: Storyboard.SetTarget, else Storyboard.TargetName looked up with FindName from the
    /// storyboard's scope element (the element whose Resources hold it).
    /// </summary>
    [ContentProperty("Children")]
    public sealed class Storyboard : Timeline
    {
        public static readonly DependencyProperty TargetNameProperty =
            DependencyProperty.RegisterAttached("TargetName", typeof(string), typeof(Storyboard), new PropertyMetadata(null));
        public static readonly DependencyProperty TargetPropertyProperty =
            DependencyProperty.RegisterAttached("TargetProperty", typeof(PropertyPath), typeof(Storyboard), new PropertyMetadata(null));

        private readonly TimelineCollection children = new TimelineCollection();
        private readonly List<Change> changes = new List<Change>();
        private int generation;

        private sealed class Change
        {
            public DependencyObject Target;
            public DependencyProperty Property;
            public object OldLocalValue;
        }

        public TimelineCollection Children
        {
            get { return children; }
        }

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.TargetObject = target;
        }

        public static string GetTargetName(Timeline element)
        {
            return (string)element.GetValue(TargetNameProperty);
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
            element.SetValue(TargetPropertyProperty, path);
        }

        public static PropertyPath GetTargetProperty(Timeline element)
        {
            return (PropertyPath)element.GetValue(TargetPropertyProperty);
        }

        public void Begin()
        {
            generation++;
            bool forever = RepeatBehavior.IsForever;
            FrameworkElement scope = null;
            bool searched = false;
            Apply(this, ref scope, ref searched, null, null, null, ref forever);
            if (!forever)
            {
                int started = generation;
                Dispatcher.BeginInvoke(new Action(delegate
                {
                    if (started == generation)
                    {
                        Complete(this);
                    }
                }));
            }
        }

        public void Stop()
        {
            generation++;
            for (int i = changes.Count - 1; i >= 0; i--)
            {
                Change change = changes[i];
                if (change.OldLocalValue == DependencyProperty.UnsetValue)
                {
                    change.Target.ClearValue(change.Property);
                }
                else
                {
                    change.Target.SetValueInternal(change.Property, change.OldLocalValue);
                }
            }
            changes.Clear();
        }

        private static void Complete(Timeline timeline)
        {
            Storyboard storyboard = timeline as Storyboard;
            if (storyboard != null)
            {
                foreach (Timeline child in storyboard.Children)
                {
                    Complete(child);
                }
            }
            timeline.RaiseCompleted();
        }

        private void Apply(Storyboard storyboard, ref FrameworkElement scope, ref bool searched, DependencyObject inheritedTarget,
            string inheritedName, PropertyPath inheritedPath, ref bool forever)
        {
            foreach (Timeline child in storyboard.Children)
            {
                forever |= child.RepeatBehavior.IsForever;
                DependencyObject target = child.TargetObject;
                string name = GetTargetName(child);
                if (target == null && name == null)
                {
                    target = inheritedTarget;
                    name = inheritedName;
                }
                PropertyPath path = GetTargetProperty(child) ?? inheritedPath;
                Storyboard nested = child as Storyboard;
                if (nested != null)
                {
                    Apply(nested, ref scope, ref searched, target, name, path, ref forever);
                    continue;
                }
                if (target == null && name != null)
                {
                    if (!searched)
                    {
                        scope = FindScope();
                        searched = true;
                    }
                    target = scope == null ? null : scope.FindName(name) as DependencyObject;
                }
                DependencyObject owner;
                DependencyProperty dp;
                object value;
                // A child is skipped without error when it has no target, when its name is not
                // found or when its path does not resolve. Silverlight's Begin throws an
                // InvalidOperationException in these cases.
                if (path != null && path.Resolve(target, out owner, out dp) && child.TryGetFinalValue(out value))
                {
                    Remember(owner, dp);
                    owner.SetValueInternal(dp, value);
                }
            }
        }

        private void Remember(DependencyObject target, DependencyProperty dp)
        {
            foreach (Change change in changes)
            {
                if (change.Target == target && change.Property == dp)
                {
                    return;
                }
            }
            object local = target.ReadLocalValue(dp);
            if (local is System.Windows.Data.BindingExpression)
            {
                local = target.GetValue(dp);
            }
            changes.Add(new Change { Target = target, Property = dp, OldLocalValue = local });
        }

        /// <summary>The live element whose Resources hold this storyboard (the root for Application resources).</summary>
        private FrameworkElement FindScope()
        {
            foreach (UIElement root in PluginServices.LiveRoots)
            {
                FrameworkElement found = FindOwner(root);
                if (found != null)
                {
                    return found;
                }
            }
            Application app = Application.Current;
            return app != null && app.Resources.Values.Contains(this) ? app.RootVisual as FrameworkElement : null;
        }

        private FrameworkElement FindOwner(UIElement element)
        {
            FrameworkElement fe = element as FrameworkElement;
            if (fe != null && fe.HasResources && fe.Resources.Values.Contains(this))
            {
                return fe;
            }
            foreach (UIElement child in element.GetVisualChildren())
            {
                FrameworkElement found = FindOwner(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public sealed class DoubleAnimation : Timeline
    {
        public static readonly DependencyProperty FromProperty =
            DependencyProperty.Register("From", typeof(double?), typeof(DoubleAnimation), new PropertyMetadata(null));
        public static readonly DependencyProperty ToProperty =
            DependencyProperty.Register("To", typeof(double?), typeof(DoubleAnimation), new PropertyMetadata(null));

        public double? From
        {
            get { return (double?)GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        public double? To
        {
            get { return (double?)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        /// <summary>
        /// From is never read, so the end state matches Silverlight only when To is set. An
        /// animation that sets only From leaves the property untouched here. In Silverlight it
        /// shows the From value while it runs and then returns to the base value.
        /// </summary>
        internal override bool TryGetFinalValue(out object value)
        {
            value = To;
            return value != null;
        }
    }

    /// <summary>
    /// Unlike Silverlight's ColorAnimation, this stub has no From or By property. Only To is
    /// applied.
    /// </summary>
    public sealed class ColorAnimation : Timeline
    {
        public static readonly DependencyProperty ToProperty =
            DependencyProperty.Register("To", typeof(Color?), typeof(ColorAnimation), new PropertyMetadata(null));

        public Color? To
        {
            get { return (Color?)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        internal override bool TryGetFinalValue(out object value)
        {
            value = To;
            return value != null;
        }
    }

    public abstract class ObjectKeyFrame : DependencyObject
    {
        public static readonly DependencyProperty KeyTimeProperty =
            DependencyProperty.Register("KeyTime", typeof(KeyTime), typeof(ObjectKeyFrame), new PropertyMetadata(null));
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(ObjectKeyFrame), new PropertyMetadata(null));

        public KeyTime KeyTime
        {
            get { return (KeyTime)GetValue(KeyTimeProperty); }
            set { SetValue(KeyTimeProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }

    public sealed class DiscreteObjectKeyFrame : ObjectKeyFrame
    {
    }

    public sealed class ObjectKeyFrameCollection : PresentationFrameworkCollection<ObjectKeyFrame>
    {
    }

    [ContentProperty("KeyFrames")]
    public sealed class ObjectAnimationUsingKeyFrames : Timeline
    {
        private readonly ObjectKeyFrameCollection keyFrames = new ObjectKeyFrameCollection();

        public ObjectKeyFrameCollection KeyFrames
        {
            get { return keyFrames; }
        }

        /// <summary>The value of the latest key frame (text is converted when it is set on the property).</summary>
        internal override bool TryGetFinalValue(out object value)
        {
            ObjectKeyFrame last = null;
            foreach (ObjectKeyFrame frame in keyFrames)
            {
                if (last == null || frame.KeyTime.TimeSpan >= last.KeyTime.TimeSpan)
                {
                    last = frame;
                }
            }
            value = last == null ? null : last.Value;
            return last != null;
        }
    }
}
