// Stand-in for Silverlight's styles, resources and templates (System.Windows): setters applied as a value layer, implicit styles by exact type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;

namespace System.Windows
{
    public abstract class SetterBase : DependencyObject
    {
    }

    public sealed class Setter : SetterBase
    {
        public Setter()
        {
        }

        public Setter(DependencyProperty property, object value)
        {
            Property = property;
            Value = value;
        }

        public DependencyProperty Property { get; set; }

        public object Value { get; set; }
    }

    public sealed class SetterBaseCollection : PresentationFrameworkCollection<SetterBase>
    {
    }

    public sealed class TriggerCollection : PresentationFrameworkCollection<object>
    {
    }

    [ContentProperty("Setters")]
    public sealed class Style : DependencyObject
    {
        readonly SetterBaseCollection setters = new SetterBaseCollection();

        public Style()
        {
        }

        public Style(Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; set; }

        /// <summary>
        /// Setters stay editable here after the style is in use; Silverlight seals a style once it
        /// is applied and then rejects changes to it.
        /// </summary>
        public SetterBaseCollection Setters
        {
            get { return setters; }
        }

        /// <summary>
        /// The values this style gives, each converted to its property's type.
        /// </summary>
        internal Dictionary<DependencyProperty, object> CollectValues()
        {
            Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
            foreach (SetterBase setterBase in setters)
            {
                Setter setter = setterBase as Setter;
                if (setter == null || setter.Property == null)
                {
                    continue;
                }
                object value = setter.Value;
                if (value is string && setter.Property.PropertyType != typeof(string) && setter.Property.PropertyType != typeof(object))
                {
                    value = XamlConverter.FromString((string)value, setter.Property.PropertyType);
                    setter.Value = value;
                }
                values[setter.Property] = value;
            }
            return values;
        }
    }

    public class ResourceDictionary : DependencyObject, IDictionary<object, object>, IDictionary
    {
        readonly Dictionary<object, object> items = new Dictionary<object, object>();

        /// <summary>
        /// The element (or null for the application) whose subtree sees these resources.
        /// </summary>
        internal FrameworkElement Owner { get; set; }

        internal bool IsApplicationResources { get; set; }

        public int Count
        {
            get { return items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public object this[object key]
        {
            get
            {
                object value;
                return items.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                items[key] = value;
                Changed(key);
            }
        }

        public ICollection<object> Keys
        {
            get { return items.Keys; }
        }

        public ICollection<object> Values
        {
            get { return items.Values; }
        }

        public void Add(object key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            items.Add(key, value);
            Changed(key);
        }

        public bool Contains(object key)
        {
            return items.ContainsKey(key);
        }

        public bool ContainsKey(object key)
        {
            return Contains(key);
        }

        public bool Remove(object key)
        {
            bool removed = items.Remove(key);
            if (removed)
            {
                Changed(key);
            }
            return removed;
        }

        public void Clear()
        {
            items.Clear();
            Changed(typeof(object));
        }

        public bool TryGetValue(object key, out object value)
        {
            value = this[key];
            return Contains(key);
        }

        void Changed(object key)
        {
            if (!(key is Type))
            {
                return;
            }
            if (Owner != null)
            {
                Owner.RefreshImplicitStyles();
            }
            else if (IsApplicationResources)
            {
                PluginServices.RefreshAllImplicitStyles();
            }
        }

        void ICollection<KeyValuePair<object, object>>.Add(KeyValuePair<object, object> item)
        {
            Add(item.Key, item.Value);
        }

        bool ICollection<KeyValuePair<object, object>>.Contains(KeyValuePair<object, object> item)
        {
            return ((ICollection<KeyValuePair<object, object>>)items).Contains(item);
        }

        void ICollection<KeyValuePair<object, object>>.CopyTo(KeyValuePair<object, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<object, object>>)items).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<object, object>>.Remove(KeyValuePair<object, object> item)
        {
            return Remove(item.Key);
        }

        IEnumerator<KeyValuePair<object, object>> IEnumerable<KeyValuePair<object, object>>.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        bool IDictionary.IsFixedSize
        {
            get { return false; }
        }

        ICollection IDictionary.Keys
        {
            get { return items.Keys; }
        }

        ICollection IDictionary.Values
        {
            get { return items.Values; }
        }

        void IDictionary.Remove(object key)
        {
            Remove(key);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return items; }
        }
    }

    public abstract partial class FrameworkTemplate : DependencyObject
    {
    }

    public sealed class DataTemplate : FrameworkTemplate
    {
        public DependencyObject LoadContent()
        {
            return LoadContent(null);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplatePartAttribute : Attribute
    {
        public string Name { get; set; }

        public Type Type { get; set; }
    }

}

namespace System.Windows.Controls
{
    public sealed class ControlTemplate : FrameworkTemplate
    {
        public Type TargetType { get; set; }
    }

    public sealed class ItemsPanelTemplate : FrameworkTemplate
    {
    }
}
