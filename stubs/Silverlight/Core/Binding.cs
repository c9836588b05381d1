// Stand-in for Silverlight's data binding (System.Windows.Data): Source, ElementName, RelativeSource and DataContext sources, paths, converters, OneWay/TwoWay and validation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Controls;

namespace System.Windows.Data
{
    public enum BindingMode
    {
        OneWay = 1,
        OneTime = 2,
        TwoWay = 3
    }

    /// <summary>
    /// Silverlight's RelativeSourceMode also has Self, which this stub lacks. ResolveSource never
    /// reads Mode anyway: any RelativeSource binds to the templated parent.
    /// </summary>
    public enum RelativeSourceMode
    {
        TemplatedParent = 1
    }

    public class RelativeSource
    {
        public RelativeSource()
        {
        }

        public RelativeSource(RelativeSourceMode mode)
        {
            Mode = mode;
        }

        public RelativeSourceMode Mode { get; set; }
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
    }

    public class Binding : BindingBase
    {
        public Binding()
        {
            Mode = BindingMode.OneWay;
        }

        public Binding(string path)
            : this()
        {
            if (path != null)
            {
                Path = new PropertyPath(path);
            }
        }

        public PropertyPath Path { get; set; }

        public object Source { get; set; }

        public string ElementName { get; set; }

        public RelativeSource RelativeSource { get; set; }

        public BindingMode Mode { get; set; }

        public IValueConverter Converter { get; set; }

        public object ConverterParameter { get; set; }

        public bool ValidatesOnExceptions { get; set; }

        /// <summary>
        /// Nothing in this stub reads this flag, so no BindingValidationError event is raised. In
        /// Silverlight, a binding with this flag set raises that event on the target when a
        /// validation error is added or removed.
        /// </summary>
        public bool NotifyOnValidationError { get; set; }

        internal string PathText
        {
            get { return Path == null ? "" : Path.Path ?? ""; }
        }
    }

    public abstract class BindingExpressionBase
    {
        internal BindingExpressionBase()
        {
        }
    }

    /// <summary>
    /// A live binding of one target property: follows the source path and pushes values both ways.
    /// </summary>
    public sealed class BindingExpression : BindingExpressionBase
    {
        readonly DependencyObject target;
        readonly DependencyProperty targetProperty;
        readonly List<Action> unsubscribe = new List<Action>();
        object leafObject;
        PropertyInfo leafClrProperty;
        DependencyProperty leafDependencyProperty;
        bool attached;
        bool updatingSource;

        internal BindingExpression(Binding binding, DependencyObject target, DependencyProperty targetProperty)
        {
            ParentBinding = binding;
            this.target = target;
            this.targetProperty = targetProperty;
        }

        public Binding ParentBinding { get; private set; }

        internal bool IsUpdatingTarget { get; private set; }

        internal string ValidationError { get; private set; }

        internal void Attach()
        {
            attached = true;
            Binding b = ParentBinding;
            if (b.Source == null && b.ElementName == null && b.RelativeSource == null)
            {
                target.AddListener(FrameworkElement.DataContextProperty, Refresh);
                unsubscribe.Add(() => target.RemoveListener(FrameworkElement.DataContextProperty, Refresh));
            }
            Refresh();
        }

        internal void Detach()
        {
            attached = false;
            Unhook();
            foreach (Action action in unsubscribe)
            {
                action();
            }
            unsubscribe.Clear();
        }

        readonly List<Action> pathHooks = new List<Action>();

        void Unhook()
        {
            foreach (Action action in pathHooks)
            {
                action();
            }
            pathHooks.Clear();
        }

        object ResolveSource(out bool found)
        {
            Binding b = ParentBinding;
            found = true;
            if (b.Source != null)
            {
                return b.Source;
            }
            if (b.ElementName != null)
            {
                FrameworkElement fe = target as FrameworkElement;
                object element = fe != null ? fe.FindName(b.ElementName) : null;
                found = element != null;
                return element;
            }
            if (b.RelativeSource != null)
            {
                FrameworkElement fe = target as FrameworkElement;
                found = fe != null && fe.TemplatedParent != null;
                return found ? fe.TemplatedParent : null;
            }
            if (targetProperty == FrameworkElement.DataContextProperty)
            {
                DependencyObject parent = target.InheritanceParent;
                return parent != null ? parent.GetValue(FrameworkElement.DataContextProperty) : null;
            }
            return target.GetValue(FrameworkElement.DataContextProperty);
        }

        /// <summary>
        /// Reads the source again along the path and sets the target (OneTime only once).
        /// </summary>
        internal void Refresh()
        {
            if (!attached || updatingSource)
            {
                return;
            }
            Unhook();
            bool found;
            object source = ResolveSource(out found);
            object value = null;
            bool ok = found && Walk(source, out value);
            if (!ok)
            {
                value = targetProperty.DefaultValue;
                leafObject = null;
            }
            else
            {
                value = ConvertToTarget(value);
            }
            IsUpdatingTarget = true;
            try
            {
                target.SetValueInternal(targetProperty, value);
            }
            finally
            {
                IsUpdatingTarget = false;
            }
        }

        object ConvertToTarget(object value)
        {
            Binding b = ParentBinding;
            if (b.Converter != null)
            {
                // The converter gets CultureInfo.CurrentCulture. In Silverlight it gets the
                // binding's ConverterCulture, or else the culture of the target element's
                // Language, and Binding in this stub has no ConverterCulture property.
                value = b.Converter.Convert(value, targetProperty.PropertyType, b.ConverterParameter, CultureInfo.CurrentCulture);
            }
            return ChangeType(value, targetProperty.PropertyType);
        }

        internal static object ChangeType(object value, Type type)
        {
            if (value == null || value == DependencyProperty.UnsetValue || type.IsInstanceOfType(value))
            {
                return value;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target == typeof(string))
            {
                return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            if (value is string)
            {
                if (((string)value).Length == 0 && target.IsValueType && Nullable.GetUnderlyingType(type) != null)
                {
                    return null;
                }
                if (target.IsPrimitive || target == typeof(decimal))
                {
                    return System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
                }
                return System.Windows.Markup.XamlConverter.FromString((string)value, type);
            }
            if (target.IsEnum)
            {
                return Enum.ToObject(target, value);
            }
            if (value is IConvertible && (target.IsPrimitive || target == typeof(decimal)))
            {
                return System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
            }
            return value;
        }

        static readonly char[] separators = { '.' };

        internal static List<string> SplitPath(string path)
        {
            List<string> parts = new List<string>();
            int depth = 0;
            int start = 0;
            for (int i = 0; i < path.Length; i++)
            {
                char c = path[i];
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
                    parts.Add(path.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            string last = path.Substring(start).Trim();
            if (last.Length > 0)
            {
                parts.Add(last);
            }
            return parts;
        }

        /// <summary>
        /// Finds the dependency property a path step names on an object: "Name" or "(Owner.Name)".
        /// </summary>
        internal static DependencyProperty FindProperty(object obj, string step)
        {
            if (!(obj is DependencyObject))
            {
                return null;
            }
            if (step.StartsWith("(") && step.EndsWith(")"))
            {
                string inner = step.Substring(1, step.Length - 2);
                int dot = inner.LastIndexOf('.');
                if (dot < 0)
                {
                    return DependencyProperty.Lookup(obj.GetType(), inner);
                }
                Type owner = FindTypeByName(inner.Substring(0, dot));
                return owner == null ? null : DependencyProperty.Lookup(owner, inner.Substring(dot + 1));
            }
            return DependencyProperty.Lookup(obj.GetType(), step);
        }

        internal static Type FindTypeByName(string name)
        {
            int colon = name.IndexOf(':');
            if (colon >= 0)
            {
                name = name.Substring(colon + 1);
            }
            foreach (Type t in typeof(DependencyObject).Assembly.GetTypes())
            {
                if (t.Name == name && t.IsPublic)
                {
                    return t;
                }
            }
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly == typeof(DependencyObject).Assembly || assembly.IsDynamic)
                {
                    continue;
                }
                try
                {
                    foreach (Type t in assembly.GetTypes())
                    {
                        if (t.Name == name && typeof(DependencyObject).IsAssignableFrom(t))
                        {
                            return t;
                        }
                    }
                }
                catch (ReflectionTypeLoadException)
                {
                }
            }
            return null;
        }

        bool Walk(object source, out object value)
        {
            value = source;
            leafObject = null;
            leafClrProperty = null;
            leafDependencyProperty = null;
            List<string> steps = SplitPath(ParentBinding.PathText);
            object current = source;
            for (int i = 0; i < steps.Count; i++)
            {
                string step = steps[i];
                if (current == null)
                {
                    return false;
                }
                bool last = i == steps.Count - 1;
                string indexer = null;
                int bracket = step.IndexOf('[');
                if (bracket >= 0 && !step.StartsWith("("))
                {
                    indexer = step.Substring(bracket + 1, step.Length - bracket - 2);
                    step = step.Substring(0, bracket);
                }
                if (step.Length > 0)
                {
                    DependencyProperty dp = FindProperty(current, step);
                    if (dp != null)
                    {
                        DependencyObject d = (DependencyObject)current;
                        d.AddListener(dp, Refresh);
                        pathHooks.Add(() => d.RemoveListener(dp, Refresh));
                        if (last && indexer == null)
                        {
                            leafObject = current;
                            leafDependencyProperty = dp;
                        }
                        current = d.GetValue(dp);
                    }
                    else
                    {
                        PropertyInfo pi = current.GetType().GetProperty(step, BindingFlags.Public | BindingFlags.Instance);
                        if (pi == null || pi.GetIndexParameters().Length > 0)
                        {
                            return false;
                        }
                        HookNotify(current, step);
                        if (last && indexer == null)
                        {
                            leafObject = current;
                            leafClrProperty = pi;
                        }
                        current = pi.GetValue(current, null);
                    }
                }
                if (indexer != null && current != null)
                {
                    IList list = current as IList;
                    int index;
                    if (list != null && int.TryParse(indexer, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
                    {
                        current = index >= 0 && index < list.Count ? list[index] : null;
                    }
                    else
                    {
                        PropertyInfo item = current.GetType().GetProperty("Item", new[] { typeof(string) });
                        if (item == null)
                        {
                            return false;
                        }
                        current = item.GetValue(current, new object[] { indexer });
                    }
                }
            }
            value = current;
            return true;
        }

        void HookNotify(object source, string property)
        {
            INotifyPropertyChanged notify = source as INotifyPropertyChanged;
            if (notify == null)
            {
                return;
            }
            PropertyChangedEventHandler handler = (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == property)
                {
                    Refresh();
                }
            };
            notify.PropertyChanged += handler;
            pathHooks.Add(() => notify.PropertyChanged -= handler);
        }

        /// <summary>
        /// Pushes a changed target value back to the source (TwoWay), recording a validation error when the source refuses it.
        /// </summary>
        internal void UpdateSource(object value)
        {
            if (ParentBinding.Mode != BindingMode.TwoWay || leafObject == null)
            {
                return;
            }
            Binding b = ParentBinding;
            Type sourceType = leafDependencyProperty != null ? leafDependencyProperty.PropertyType : leafClrProperty.PropertyType;
            string error = null;
            Exception exception = null;
            updatingSource = true;
            try
            {
                if (b.Converter != null)
                {
                    // ConvertBack gets CultureInfo.CurrentCulture here as well, rather than the
                    // ConverterCulture or Language culture Silverlight passes.
                    value = b.Converter.ConvertBack(value, sourceType, b.ConverterParameter, CultureInfo.CurrentCulture);
                }
                value = ChangeType(value, sourceType);
                if (leafDependencyProperty != null)
                {
                    ((DependencyObject)leafObject).SetValue(leafDependencyProperty, value);
                }
                else if (leafClrProperty.CanWrite)
                {
                    try
                    {
                        leafClrProperty.SetValue(leafObject, value, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw e.InnerException;
                    }
                }
            }
            catch (Exception e)
            {
                if (!b.ValidatesOnExceptions)
                {
                    throw;
                }
                exception = e;
                error = e.Message;
            }
            finally
            {
                updatingSource = false;
            }
            SetValidationError(error, exception);
        }

        void SetValidationError(string error, Exception exception)
        {
            FrameworkElement fe = target as FrameworkElement;
            if (error == ValidationError || fe == null)
            {
                return;
            }
            ValidationError old = Validation.FindError(fe, this);
            ValidationError = error;
            if (old != null)
            {
                Validation.Errors(fe).Remove(old);
            }
            if (error != null)
            {
                Validation.Errors(fe).Add(new ValidationError(error, exception, this));
            }
        }
    }
}

namespace System.Windows.Controls
{
    using System.Windows.Data;

    public class ValidationError
    {
        internal ValidationError(object errorContent, Exception exception, BindingExpression source)
        {
            ErrorContent = errorContent;
            Exception = exception;
            Source = source;
        }

        public object ErrorContent { get; private set; }

        public Exception Exception { get; private set; }

        internal BindingExpression Source { get; private set; }
    }

    /// <summary>
    /// The validation errors that bindings found on an element.
    /// </summary>
    public static class Validation
    {
        static readonly DependencyProperty ErrorsProperty = DependencyProperty.RegisterAttached("Errors", typeof(ObservableCollection<ValidationError>), typeof(Validation), null);

        public static ReadOnlyObservableCollection<ValidationError> GetErrors(DependencyObject element)
        {
            return new ReadOnlyObservableCollection<ValidationError>(Errors(element));
        }

        internal static ObservableCollection<ValidationError> Errors(DependencyObject element)
        {
            ObservableCollection<ValidationError> errors = (ObservableCollection<ValidationError>)element.GetValue(ErrorsProperty);
            if (errors == null)
            {
                errors = new ObservableCollection<ValidationError>();
                element.SetValue(ErrorsProperty, errors);
            }
            return errors;
        }

        internal static ValidationError FindError(DependencyObject element, BindingExpression source)
        {
            foreach (ValidationError error in Errors(element))
            {
                if (error.Source == source)
                {
                    return error;
                }
            }
            return null;
        }

    }
}
