// Stand-in for Silverlight's dependency property system (System.Windows): values, defaults, change callbacks, inheritance and bindings.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
            : this(defaultValue, null)
        {
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
            : this(null, propertyChangedCallback)
        {
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }

        public PropertyChangedCallback PropertyChangedCallback { get; private set; }

        internal bool Inherits { get; set; }
    }

    public sealed class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);

    public sealed class DependencyProperty
    {
        public static readonly object UnsetValue = new UnsetValueMarker();

        static readonly Dictionary<Type, Dictionary<string, DependencyProperty>> registry = new Dictionary<Type, Dictionary<string, DependencyProperty>>();
        internal static readonly List<DependencyProperty> Inheriting = new List<DependencyProperty>();

        DependencyProperty()
        {
        }

        internal string Name { get; private set; }

        internal Type PropertyType { get; private set; }

        internal Type OwnerType { get; private set; }

        internal PropertyMetadata Metadata { get; private set; }

        internal bool IsAttached { get; private set; }

        internal bool Inherits
        {
            get { return Metadata != null && Metadata.Inherits; }
        }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return Create(name, propertyType, ownerType, typeMetadata, false);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Create(name, propertyType, ownerType, defaultMetadata, true);
        }

        static DependencyProperty Create(string name, Type propertyType, Type ownerType, PropertyMetadata metadata, bool attached)
        {
            DependencyProperty dp = new DependencyProperty { Name = name, PropertyType = propertyType, OwnerType = ownerType, Metadata = metadata, IsAttached = attached };
            lock (registry)
            {
                Dictionary<string, DependencyProperty> byName;
                if (!registry.TryGetValue(ownerType, out byName))
                {
                    byName = new Dictionary<string, DependencyProperty>();
                    registry[ownerType] = byName;
                }
                byName[name] = dp;
                if (dp.Inherits)
                {
                    Inheriting.Add(dp);
                }
            }
            return dp;
        }

        /// <summary>
        /// Finds a property registered under its name on the type or one of its bases.
        /// </summary>
        internal static DependencyProperty Lookup(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                lock (registry)
                {
                    Dictionary<string, DependencyProperty> byName;
                    DependencyProperty dp;
                    if (registry.TryGetValue(t, out byName) && byName.TryGetValue(name, out dp))
                    {
                        return dp;
                    }
                }
            }
            return null;
        }

        internal object DefaultValue
        {
            get
            {
                object value = Metadata != null ? Metadata.DefaultValue : null;
                if (value == null && PropertyType.IsValueType && Nullable.GetUnderlyingType(PropertyType) == null)
                {
                    value = Activator.CreateInstance(PropertyType);
                }
                return value;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        sealed class UnsetValueMarker
        {
            public override string ToString()
            {
                return "{DependencyProperty.UnsetValue}";
            }
        }
    }

    public class DependencyObject
    {
        sealed class Entry
        {
            public object Local = DependencyProperty.UnsetValue;
            public object StyleValue = DependencyProperty.UnsetValue;
            public BindingExpression Binding;
            public List<Action> Listeners;
        }

        Dictionary<DependencyProperty, Entry> entries;

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.UI; }
        }

        Entry GetEntry(DependencyProperty dp, bool create)
        {
            if (entries == null)
            {
                if (!create)
                {
                    return null;
                }
                entries = new Dictionary<DependencyProperty, Entry>();
            }
            Entry entry;
            if (!entries.TryGetValue(dp, out entry) && create)
            {
                entry = new Entry();
                entries[dp] = entry;
            }
            return entry;
        }

        /// <summary>
        /// The object whose values inheriting properties (DataContext, FlowDirection) come from.
        /// </summary>
        internal virtual DependencyObject InheritanceParent
        {
            get { return null; }
        }

        /// <summary>
        /// The objects that inherit from this one.
        /// </summary>
        internal virtual IEnumerable<DependencyObject> InheritanceChildren
        {
            get { return new DependencyObject[0]; }
        }

        public object GetValue(DependencyProperty dp)
        {
            return EffectiveValue(dp, GetBaseValue(dp));
        }

        /// <summary>
        /// The value a type reports from its stored value (a Control is enabled only while its parent control is).
        /// </summary>
        internal virtual object EffectiveValue(DependencyProperty dp, object value)
        {
            return value;
        }

        object GetBaseValue(DependencyProperty dp)
        {
            if (dp == null)
            {
                throw new ArgumentNullException("dp");
            }
            Entry entry = GetEntry(dp, false);
            if (entry != null)
            {
                if (entry.Local != DependencyProperty.UnsetValue)
                {
                    return entry.Local;
                }
                if (entry.StyleValue != DependencyProperty.UnsetValue)
                {
                    return entry.StyleValue;
                }
            }
            if (dp.Inherits)
            {
                DependencyObject parent = InheritanceParent;
                if (parent != null)
                {
                    return parent.GetValue(dp);
                }
            }
            return GetDefaultValue(dp);
        }

        internal virtual object GetDefaultValue(DependencyProperty dp)
        {
            return dp.DefaultValue;
        }

        public object ReadLocalValue(DependencyProperty dp)
        {
            Entry entry = GetEntry(dp, false);
            if (entry == null)
            {
                return DependencyProperty.UnsetValue;
            }
            if (entry.Binding != null)
            {
                return entry.Binding;
            }
            return entry.Local;
        }

        internal bool HasOwnValue(DependencyProperty dp)
        {
            Entry entry = GetEntry(dp, false);
            return entry != null && (entry.Local != DependencyProperty.UnsetValue || entry.StyleValue != DependencyProperty.UnsetValue);
        }

        /// <summary>
        /// This stub does no thread check, whereas Silverlight throws UnauthorizedAccessException
        /// when a DependencyObject's values are set or read off the UI thread.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            if (dp == null)
            {
                throw new ArgumentNullException("dp");
            }
            Entry entry = GetEntry(dp, true);
            BindingExpression binding = entry.Binding;
            if (binding != null && !binding.IsUpdatingTarget)
            {
                if (binding.ParentBinding.Mode != BindingMode.TwoWay)
                {
                    entry.Binding = null;
                    binding.Detach();
                    binding = null;
                }
            }
            SetLayer(dp, value, false);
            if (binding != null && !binding.IsUpdatingTarget)
            {
                binding.UpdateSource(GetValue(dp));
            }
        }

        /// <summary>
        /// Sets the local value without touching a binding on the property (bindings and animations use it).
        /// </summary>
        internal void SetValueInternal(DependencyProperty dp, object value)
        {
            SetLayer(dp, value, false);
        }

        internal void SetStyleValue(DependencyProperty dp, object value)
        {
            SetLayer(dp, value, true);
        }

        void SetLayer(DependencyProperty dp, object value, bool style)
        {
            value = CoerceType(dp, value);
            Entry entry = GetEntry(dp, true);
            object oldValue = GetValue(dp);
            if (style)
            {
                entry.StyleValue = value;
            }
            else
            {
                entry.Local = value;
            }
            object newValue = GetValue(dp);
            if (!Equals(oldValue, newValue))
            {
                RaisePropertyChanged(dp, oldValue, newValue);
            }
        }

        static object CoerceType(DependencyProperty dp, object value)
        {
            if (value == null || value == DependencyProperty.UnsetValue || dp.PropertyType.IsInstanceOfType(value))
            {
                return value;
            }
            Type target = Nullable.GetUnderlyingType(dp.PropertyType) ?? dp.PropertyType;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is string && target != typeof(object))
            {
                return System.Windows.Markup.XamlConverter.FromString((string)value, dp.PropertyType);
            }
            if (value is IConvertible && (target.IsPrimitive || target == typeof(decimal)))
            {
                return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (target.IsEnum && value is IConvertible)
            {
                return Enum.ToObject(target, value);
            }
            throw new ArgumentException(string.Format("Value of type {0} cannot be assigned to {1}.{2} of type {3}.", value.GetType().Name, dp.OwnerType.Name, dp.Name, dp.PropertyType.Name));
        }

        public void ClearValue(DependencyProperty dp)
        {
            Entry entry = GetEntry(dp, false);
            if (entry == null)
            {
                return;
            }
            if (entry.Binding != null)
            {
                BindingExpression binding = entry.Binding;
                entry.Binding = null;
                binding.Detach();
            }
            object oldValue = GetValue(dp);
            entry.Local = DependencyProperty.UnsetValue;
            object newValue = GetValue(dp);
            if (!Equals(oldValue, newValue))
            {
                RaisePropertyChanged(dp, oldValue, newValue);
            }
        }

        internal void ClearStyleValue(DependencyProperty dp)
        {
            Entry entry = GetEntry(dp, false);
            if (entry != null && entry.StyleValue != DependencyProperty.UnsetValue)
            {
                SetLayer(dp, DependencyProperty.UnsetValue, true);
            }
        }

        internal BindingExpression SetBindingCore(DependencyProperty dp, Binding binding)
        {
            if (binding == null)
            {
                throw new ArgumentNullException("binding");
            }
            Entry entry = GetEntry(dp, true);
            if (entry.Binding != null)
            {
                entry.Binding.Detach();
            }
            BindingExpression expression = new BindingExpression(binding, this, dp);
            entry.Binding = expression;
            expression.Attach();
            return expression;
        }

        internal BindingExpression GetBindingCore(DependencyProperty dp)
        {
            Entry entry = GetEntry(dp, false);
            return entry == null ? null : entry.Binding;
        }

        internal IEnumerable<BindingExpression> Bindings
        {
            get
            {
                List<BindingExpression> list = new List<BindingExpression>();
                if (entries != null)
                {
                    foreach (Entry entry in entries.Values)
                    {
                        if (entry.Binding != null)
                        {
                            list.Add(entry.Binding);
                        }
                    }
                }
                return list;
            }
        }

        internal void AddListener(DependencyProperty dp, Action listener)
        {
            Entry entry = GetEntry(dp, true);
            if (entry.Listeners == null)
            {
                entry.Listeners = new List<Action>();
            }
            entry.Listeners.Add(listener);
        }

        internal void RemoveListener(DependencyProperty dp, Action listener)
        {
            Entry entry = GetEntry(dp, false);
            if (entry != null && entry.Listeners != null)
            {
                entry.Listeners.Remove(listener);
            }
        }

        internal void RaisePropertyChanged(DependencyProperty dp, object oldValue, object newValue)
        {
            DependencyPropertyChangedEventArgs args = new DependencyPropertyChangedEventArgs(dp, oldValue, newValue);
            if (dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null)
            {
                dp.Metadata.PropertyChangedCallback(this, args);
            }
            OnPropertyChanged(args);
            Entry entry = GetEntry(dp, false);
            if (entry != null && entry.Listeners != null)
            {
                foreach (Action listener in entry.Listeners.ToArray())
                {
                    listener();
                }
            }
            if (dp.Inherits)
            {
                foreach (DependencyObject child in InheritanceChildren)
                {
                    if (child != null && !child.HasOwnValue(dp))
                    {
                        child.RaisePropertyChanged(dp, oldValue, newValue);
                    }
                }
            }
        }

        /// <summary>
        /// Called after a property's effective value changed and its callback ran.
        /// </summary>
        protected internal virtual void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Raises changes of inherited values after the object moved from oldParent to its new inheritance parent.
        /// </summary>
        internal void OnInheritanceParentChanged(DependencyObject oldParent)
        {
            DependencyProperty[] inheriting;
            lock (DependencyProperty.Inheriting)
            {
                inheriting = DependencyProperty.Inheriting.ToArray();
            }
            foreach (DependencyProperty dp in inheriting)
            {
                if (HasOwnValue(dp))
                {
                    continue;
                }
                object oldValue = oldParent != null ? oldParent.GetValue(dp) : GetDefaultValue(dp);
                object newValue = GetValue(dp);
                if (!Equals(oldValue, newValue))
                {
                    RaisePropertyChanged(dp, oldValue, newValue);
                }
            }
        }
    }
}
