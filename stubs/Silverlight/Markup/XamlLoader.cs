// Stand-in for Silverlight's XAML parser: XamlReader, LoadComponent and deferred templates, built by reflection.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Xml;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    public static class XamlReader
    {
        public static object Load(string xaml)
        {
            return XamlLoader.Load(xaml);
        }
    }

    /// <summary>
    /// Silverlight's XamlParseException also exposes LineNumber and LinePosition properties. Here
    /// the position appears only in the message text that Error builds, such as " [Line: 3
    /// Position: 7]".
    /// </summary>
    public class XamlParseException : Exception
    {
        internal XamlParseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// Only named by the app's serializer (as a type to leave out); no element has a language here.
    /// </summary>
    public sealed class XmlLanguage
    {
    }

    internal static class XamlLoader
    {
        internal const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string ClientNamespace = "http://schemas.microsoft.com/client/2007";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        /// <summary>
        /// Elements and attributes in these two namespaces are always skipped, whether or not the
        /// root lists them in mc:Ignorable. Silverlight's parser instead skips the prefixes that
        /// mc:Ignorable names. An element in any other unknown namespace throws from TypeOf.
        /// </summary>
        private static readonly string[] ignorable = { "http://schemas.openxmlformats.org/markup-compatibility/2006", "http://schemas.microsoft.com/expression/blend/2008" };
        private static readonly string[] presentationClr =
        {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Shapes",
            "System.Windows.Media", "System.Windows.Media.Animation", "System.Windows.Media.Imaging",
            "System.Windows.Media.Effects", "System.Windows.Documents", "System.Windows.Data"
        };
        private static readonly ConcurrentDictionary<string, Type> types = new ConcurrentDictionary<string, Type>();

        /// <summary>What a template keeps from its parse: its XML and the context its content is built in.</summary>
        internal sealed class TemplateSource
        {
            internal XElement Element;
            internal object CodeBehind;
            internal Assembly App;
            internal object[] ResourceOwners;
        }

        internal static object Load(string xaml)
        {
            XElement root = ParseXml(xaml);
            Application app = Application.Current;
            Parser parser = new Parser(null, app == null ? null : app.GetType().Assembly, new object[0], new NameScope(), null);
            return parser.Create(root, true);
        }

        internal static void LoadComponent(object component, string xaml)
        {
            XElement root = ParseXml(xaml);
            Assembly app = component.GetType().Assembly;
            Type type = ResolveType(root.Name.NamespaceName, root.Name.LocalName, app);
            if (type == null || !type.IsInstanceOfType(component))
            {
                throw Error(root, "The root '" + root.Name.LocalName + "' does not match the component type " + component.GetType().Name, null);
            }
            NameScope scope = null;
            DependencyObject d = component as DependencyObject;
            if (d != null)
            {
                scope = NameScope.GetNameScope(d);
                if (scope == null)
                {
                    scope = new NameScope();
                    NameScope.SetNameScope(d, scope);
                }
            }
            new Parser(component, app, new object[0], scope ?? new NameScope(), null).Fill(component, root);
        }

        /// <summary>Builds a fresh copy of a template's content with its own namescope.</summary>
        internal static DependencyObject LoadTemplate(FrameworkTemplate template, FrameworkElement templatedParent)
        {
            TemplateSource source = template.XamlSource;
            XElement root = source == null ? null : source.Element.Elements().FirstOrDefault(e => !e.Name.LocalName.Contains('.') && !IsIgnorable(e.Name.Namespace));
            if (root == null)
            {
                return null;
            }
            Parser parser = new Parser(source.CodeBehind, source.App, source.ResourceOwners, new NameScope(), templatedParent);
            return parser.Create(root, true) as DependencyObject;
        }

        /// <summary>Finds a type by XAML namespace URI and local name (null if unknown).</summary>
        internal static Type ResolveType(string ns, string name, Assembly app)
        {
            string key = ns + "|" + name + "|" + (app == null ? "" : app.FullName);
            Type found;
            if (types.TryGetValue(key, out found))
            {
                return found;
            }
            Assembly standIn = typeof(DependencyObject).Assembly;
            if (ns == PresentationNamespace || ns == ClientNamespace)
            {
                found = presentationClr.Select(n => standIn.GetType(n + "." + name, false)).FirstOrDefault(t => t != null);
            }
            else if (ns.StartsWith("clr-namespace:"))
            {
                string clr = ns.Substring("clr-namespace:".Length);
                int semi = clr.IndexOf(';');
                string full = (semi >= 0 ? clr.Substring(0, semi) : clr).Trim() + "." + name;
                // These assemblies are searched in this order: this stub's assembly, the app
                // assembly, the core library, then every loaded assembly. This happens even when
                // assembly= names an assembly, and Assembly.Load is tried only when none of them
                // has the type. Silverlight instead needs assembly= for a type outside the XAML's
                // own assembly.
                IEnumerable<Assembly> assemblies = new[] { standIn, app, typeof(object).Assembly }.Concat(AppDomain.CurrentDomain.GetAssemblies());
                found = assemblies.Where(a => a != null).Select(a => a.GetType(full, false)).FirstOrDefault(t => t != null);
                string assembly = semi >= 0 ? clr.Substring(semi + 1).Replace("assembly=", "").Trim() : "";
                if (found == null && assembly.Length > 0 && !assembly.StartsWith("System.Windows") && assembly != "mscorlib")
                {
                    try
                    {
                        found = Assembly.Load(assembly).GetType(full, false);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (found != null)
            {
                types[key] = found;
            }
            return found;
        }

        private static XElement ParseXml(string xaml)
        {
            try
            {
                return XDocument.Parse(xaml, LoadOptions.SetLineInfo).Root;
            }
            catch (XmlException e)
            {
                throw new XamlParseException(e.Message, e);
            }
        }

        private static bool IsIgnorable(XNamespace ns)
        {
            return ignorable.Contains(ns.NamespaceName) || ns == XNamespace.Xml;
        }

        private static XamlParseException Error(XObject at, string message, Exception inner)
        {
            TargetInvocationException tie = inner as TargetInvocationException;
            if (tie != null && tie.InnerException != null)
            {
                inner = tie.InnerException;
            }
            IXmlLineInfo info = at;
            int line = info != null && info.HasLineInfo() ? info.LineNumber : 0;
            int position = info != null && info.HasLineInfo() ? info.LinePosition : 0;
            string text = message + (inner != null ? ": " + inner.Message : "") + " [Line: " + line + " Position: " + position + "]";
            return new XamlParseException(text, inner);
        }

        /// <summary>A property as XAML sees it: a CLR property, a dependency property or an attached Get/Set pair.</summary>
        private sealed class Member
        {
            internal string Name;
            internal DependencyProperty Dp;
            internal PropertyInfo Property;
            internal MethodInfo Getter;
            internal MethodInfo Setter;
            internal Type Type;

            internal object Get(object target)
            {
                if (Getter != null)
                {
                    return Getter.Invoke(null, new[] { target });
                }
                if (Property != null && Property.GetGetMethod() != null)
                {
                    return Property.GetValue(target);
                }
                return Dp != null ? ((DependencyObject)target).GetValue(Dp) : null;
            }

            internal void Set(object target, object value)
            {
                if (Property != null && Property.GetSetMethod() != null)
                {
                    Property.SetValue(target, value);
                }
                else if (Setter != null)
                {
                    Setter.Invoke(null, new[] { target, value });
                }
                else if (Dp != null)
                {
                    ((DependencyObject)target).SetValue(Dp, value);
                }
                else
                {
                    throw new InvalidOperationException("The property '" + Name + "' is read-only.");
                }
            }
        }

        /// <summary>A parsed markup extension: {Name positional, Key=Value}; values are strings or nested extensions.</summary>
        private sealed class Extension
        {
            internal string Name;
            internal List<object> Positional = new List<object>();
            internal List<KeyValuePair<string, object>> Named = new List<KeyValuePair<string, object>>();
        }

        private sealed class Parser
        {
            private readonly object codeBehind;
            private readonly Assembly app;
            private readonly object[] captured;
            private readonly NameScope scope;
            private readonly FrameworkElement templatedParent;
            private readonly List<object> stack = new List<object>();

            internal Parser(object codeBehind, Assembly app, object[] captured, NameScope scope, FrameworkElement templatedParent)
            {
                this.codeBehind = codeBehind;
                this.app = app;
                this.captured = captured ?? new object[0];
                this.scope = scope;
                this.templatedParent = templatedParent;
            }

            internal object Create(XElement el, bool isRoot)
            {
                Type type = TypeOf(el.Name.NamespaceName, el.Name.LocalName, el);
                bool hasMembers = el.HasElements || el.Attributes().Any(a => !a.IsNamespaceDeclaration && a.Name.Namespace != X);
                if (type == typeof(string) || type.IsPrimitive || type.IsEnum || (type.IsValueType && !hasMembers)
                    || (!type.IsValueType && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) == null && !el.HasElements))
                {
                    try
                    {
                        return Convert(el.Value, type, el);
                    }
                    catch (Exception e)
                    {
                        throw Error(el, "Cannot create " + type.Name + " from its text", e);
                    }
                }
                object obj;
                try
                {
                    obj = Activator.CreateInstance(type);
                }
                catch (Exception e)
                {
                    throw Error(el, "Cannot create an instance of " + type.FullName, e);
                }
                FrameworkElement fe = obj as FrameworkElement;
                if (fe != null && templatedParent != null)
                {
                    fe.TemplatedParent = templatedParent;
                }
                DependencyObject d = obj as DependencyObject;
                if (isRoot && d != null)
                {
                    NameScope.SetNameScope(d, scope);
                }
                Fill(obj, el);
                return obj;
            }

            internal void Fill(object obj, XElement el)
            {
                stack.Add(obj);
                try
                {
                    List<XAttribute> attributes = el.Attributes().Where(a => !a.IsNamespaceDeclaration)
                        .OrderBy(a => a.Name.LocalName == "TargetType" || a.Name.LocalName == "Property" ? 0 : 1).ToList();
                    List<XAttribute> late = el.HasElements
                        ? attributes.Where(a => a.Name.LocalName == "SelectedIndex" || a.Name.LocalName == "SelectedItem" || a.Name.LocalName == "SelectedValue").ToList()
                        : new List<XAttribute>();
                    foreach (XAttribute a in attributes.Except(late))
                    {
                        Apply(obj, a);
                    }
                    FrameworkTemplate template = obj as FrameworkTemplate;
                    if (template != null)
                    {
                        template.XamlSource = new TemplateSource
                        {
                            Element = el,
                            CodeBehind = codeBehind,
                            App = app,
                            ResourceOwners = Enumerable.Reverse(stack).Concat(captured).ToArray()
                        };
                        return;
                    }
                    foreach (XElement child in el.Elements())
                    {
                        if (!IsIgnorable(child.Name.Namespace) && child.Name.LocalName.Contains('.'))
                        {
                            PropertyElement(obj, child);
                        }
                    }
                    List<KeyValuePair<object, XElement>> content = Children(el, false);
                    if (content.Count > 0)
                    {
                        ContentPropertyAttribute cp = obj.GetType().GetCustomAttribute<ContentPropertyAttribute>(true);
                        if (cp != null)
                        {
                            Assign(obj, ResolveMember(obj, null, cp.Name, el), content, el);
                        }
                        else if (IsCollection(obj))
                        {
                            foreach (KeyValuePair<object, XElement> item in content)
                            {
                                Add(obj, item, el);
                            }
                        }
                        else
                        {
                            throw Error(el, obj.GetType().Name + " has no content property", null);
                        }
                    }
                    foreach (XAttribute a in late)
                    {
                        Apply(obj, a);
                    }
                }
                finally
                {
                    stack.RemoveAt(stack.Count - 1);
                }
            }

            /// <summary>The element's object children in order (text as strings), or those of a property element.</summary>
            private List<KeyValuePair<object, XElement>> Children(XElement el, bool all)
            {
                List<KeyValuePair<object, XElement>> items = new List<KeyValuePair<object, XElement>>();
                List<XNode> nodes = el.Nodes().Where(n => n is XText || n is XElement).ToList();
                for (int i = 0; i < nodes.Count; i++)
                {
                    XElement child = nodes[i] as XElement;
                    if (child != null)
                    {
                        if (!IsIgnorable(child.Name.Namespace) && (all || !child.Name.LocalName.Contains('.')))
                        {
                            items.Add(new KeyValuePair<object, XElement>(Create(child, false), child));
                        }
                        continue;
                    }
                    string text = Regex.Replace(((XText)nodes[i]).Value, @"\s+", " ");
                    if (i == 0)
                    {
                        text = text.TrimStart();
                    }
                    if (i == nodes.Count - 1)
                    {
                        text = text.TrimEnd();
                    }
                    if (text.Trim().Length > 0)
                    {
                        items.Add(new KeyValuePair<object, XElement>(text, null));
                    }
                }
                return items;
            }

            private void PropertyElement(object obj, XElement el)
            {
                string local = el.Name.LocalName;
                int dot = local.IndexOf('.');
                Type owner = TypeOf(el.Name.NamespaceName, local.Substring(0, dot), el);
                Member member = ResolveMember(obj, owner, local.Substring(dot + 1), el);
                List<KeyValuePair<object, XElement>> items = Children(el, true);
                if (items.Count > 0)
                {
                    Assign(obj, member, items, el);
                }
            }

            /// <summary>Gives children to a property: one value is set, several (or a collection-valued property) are added.</summary>
            private void Assign(object obj, Member member, List<KeyValuePair<object, XElement>> items, XElement at)
            {
                try
                {
                    object current = member.Get(obj);
                    object first = items[0].Key;
                    if (items.Count == 1 && first != null && !(first is string) && member.Type.IsInstanceOfType(first)
                        && (!IsCollection(current) || IsCollection(first)))
                    {
                        SetValue(obj, member, first, at);
                        return;
                    }
                    if (current == null && !member.Type.IsAbstract && !member.Type.IsInterface && typeof(IEnumerable).IsAssignableFrom(member.Type)
                        && member.Type != typeof(string) && member.Type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        current = Activator.CreateInstance(member.Type);
                        member.Set(obj, current);
                    }
                    if (IsCollection(current))
                    {
                        foreach (KeyValuePair<object, XElement> item in items)
                        {
                            Add(current, item, at);
                        }
                        return;
                    }
                    if (items.Count != 1)
                    {
                        throw new InvalidOperationException("The property '" + member.Name + "' takes one value.");
                    }
                    SetValue(obj, member, first, at);
                }
                catch (XamlParseException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw Error(at, "Cannot set '" + member.Name + "' on " + obj.GetType().Name, e);
                }
            }

            private static bool IsCollection(object o)
            {
                return o != null && !(o is string)
                    && (o is IList || o is IDictionary || (o is IEnumerable && o.GetType().GetMethods().Any(m => m.Name == "Add" && !m.IsStatic)));
            }

            private static MethodInfo AddMethod(object collection, int arity)
            {
                return collection.GetType().GetMethods().FirstOrDefault(m => m.Name == "Add" && !m.IsStatic && m.GetParameters().Length == arity);
            }

            private void Add(object collection, KeyValuePair<object, XElement> item, XElement at)
            {
                object value = item.Key;
                bool dictionary = collection is IDictionary || collection.GetType().GetInterfaces()
                    .Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
                if (dictionary)
                {
                    object key = KeyOf(value, item.Value ?? at);
                    if (collection is IDictionary)
                    {
                        ((IDictionary)collection).Add(key, value);
                    }
                    else
                    {
                        AddMethod(collection, 2).Invoke(collection, new[] { key, value });
                    }
                    return;
                }
                string text = value as string;
                if (text != null)
                {
                    value = TextItem(collection, text, at);
                }
                if (collection is IList)
                {
                    ((IList)collection).Add(value);
                }
                else
                {
                    AddMethod(collection, 1).Invoke(collection, new[] { value });
                }
            }

            /// <summary>Text added to a collection: kept as a string, or wrapped in a Run for inline collections.</summary>
            private object TextItem(object collection, string text, XElement at)
            {
                Type itemType = collection.GetType().GetInterfaces()
                    .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>))
                    .Select(i => i.GetGenericArguments()[0]).FirstOrDefault();
                if (itemType == null || itemType.IsAssignableFrom(typeof(string)))
                {
                    return text;
                }
                Type run = typeof(DependencyObject).Assembly.GetType("System.Windows.Documents.Run");
                if (run != null && itemType.IsAssignableFrom(run))
                {
                    object r = Activator.CreateInstance(run);
                    run.GetProperty("Text").SetValue(r, text);
                    return r;
                }
                return Convert(text.Trim(), itemType, at);
            }

            /// <summary>The resource key: x:Key, else a Style's TargetType, else x:Name.</summary>
            private object KeyOf(object value, XElement el)
            {
                XAttribute key = el.Attribute(X + "Key");
                if (key != null)
                {
                    return key.Value.StartsWith("{") && !key.Value.StartsWith("{}") ? Evaluate(ParseExtension(key.Value), key) : key.Value;
                }
                Style style = value as Style;
                if (style != null && style.TargetType != null)
                {
                    return style.TargetType;
                }
                XAttribute name = el.Attribute(X + "Name") ?? el.Attribute("Name");
                if (name != null)
                {
                    return name.Value;
                }
                throw Error(el, "A resource needs an x:Key", null);
            }

            private void Apply(object obj, XAttribute a)
            {
                XNamespace ns = a.Name.Namespace;
                string local = a.Name.LocalName;
                if (ns == X)
                {
                    if (local == "Name")
                    {
                        SetName(obj, a.Value, a);
                    }
                    return;
                }
                if (IsIgnorable(ns))
                {
                    return;
                }
                try
                {
                    Member member;
                    int dot = local.IndexOf('.');
                    if (dot > 0)
                    {
                        string owner = (ns == XNamespace.None ? a.Parent.GetDefaultNamespace() : ns).NamespaceName;
                        member = ResolveMember(obj, TypeOf(owner, local.Substring(0, dot), a), local.Substring(dot + 1), a);
                    }
                    else
                    {
                        if (local == "Name" && FindProperty(obj.GetType(), "Name") != null)
                        {
                            SetName(obj, a.Value, a);
                            return;
                        }
                        EventInfo ev = obj.GetType().GetEvent(local);
                        if (ev != null)
                        {
                            Wire(obj, ev, a.Value.Trim(), a);
                            return;
                        }
                        member = ResolveMember(obj, null, local, a);
                    }
                    object value = a.Value;
                    if (a.Value.StartsWith("{}"))
                    {
                        value = a.Value.Substring(2);
                    }
                    else if (a.Value.StartsWith("{"))
                    {
                        value = Evaluate(ParseExtension(a.Value), a);
                    }
                    SetValue(obj, member, value, a);
                }
                catch (XamlParseException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw Error(a, "Cannot set '" + local + "' on " + obj.GetType().Name, e);
                }
            }

            /// <summary>Sets a value: Bindings bind, text is converted to the property type.</summary>
            private void SetValue(object obj, Member member, object value, XObject at)
            {
                BindingBase binding = value as BindingBase;
                if (binding != null && member.Dp != null && !typeof(BindingBase).IsAssignableFrom(member.Dp.PropertyType) && !(obj is Setter))
                {
                    FrameworkElement fe = obj as FrameworkElement;
                    if (fe != null)
                    {
                        fe.SetBinding(member.Dp, (Binding)binding);
                    }
                    else
                    {
                        ((DependencyObject)obj).SetBindingCore(member.Dp, (Binding)binding);
                    }
                    return;
                }
                string text = value as string;
                if (text != null && member.Type != typeof(string) && member.Type != typeof(object))
                {
                    value = Convert(text, member.Type, at);
                }
                member.Set(obj, value);
            }

            private void SetName(object obj, string name, XObject at)
            {
                try
                {
                    PropertyInfo property = FindProperty(obj.GetType(), "Name");
                    MethodInfo setter = property == null || property.PropertyType != typeof(string) ? null : property.GetSetMethod(true);
                    if (setter != null)
                    {
                        setter.Invoke(obj, new object[] { name });
                    }
                    scope.Register(name, obj);
                }
                catch (Exception e)
                {
                    throw Error(at, "Cannot register the name '" + name + "'", e);
                }
            }

            private void Wire(object obj, EventInfo ev, string method, XObject at)
            {
                if (codeBehind == null)
                {
                    throw Error(at, "The event '" + ev.Name + "' needs a code-behind class to find '" + method + "'", null);
                }
                const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
                for (Type t = codeBehind.GetType(); t != null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(all).Where(m => m.Name == method))
                    {
                        Delegate handler = Delegate.CreateDelegate(ev.EventHandlerType, m.IsStatic ? null : codeBehind, m, false);
                        if (handler != null)
                        {
                            ev.AddEventHandler(obj, handler);
                            return;
                        }
                    }
                }
                throw Error(at, "No method '" + method + "' on " + codeBehind.GetType().Name + " fits the event " + ev.Name, null);
            }

            private static PropertyInfo FindProperty(Type type, string name)
            {
                for (Type t = type; t != null; t = t.BaseType)
                {
                    PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                    if (p != null && p.GetIndexParameters().Length == 0)
                    {
                        return p;
                    }
                }
                return null;
            }

            /// <summary>Finds a property on the object, or the attached property Owner.Name (DP or static Get/Set pair).</summary>
            private Member ResolveMember(object obj, Type owner, string name, XObject at)
            {
                Type type = obj.GetType();
                Member m = new Member { Name = name };
                bool isDo = obj is DependencyObject;
                if (owner == null || owner.IsAssignableFrom(type))
                {
                    m.Property = FindProperty(type, name);
                    m.Dp = isDo ? DependencyProperty.Lookup(owner ?? type, name) : null;
                }
                else
                {
                    const BindingFlags statics = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
                    m.Dp = isDo ? DependencyProperty.Lookup(owner, name) : null;
                    m.Setter = owner.GetMethods(statics).FirstOrDefault(x => x.Name == "Set" + name && x.GetParameters().Length == 2);
                    m.Getter = owner.GetMethods(statics).FirstOrDefault(x => x.Name == "Get" + name && x.GetParameters().Length == 1);
                }
                if (m.Property != null && m.Property.GetSetMethod() != null)
                {
                    m.Type = m.Property.PropertyType;
                }
                else if (m.Setter != null)
                {
                    m.Type = m.Setter.GetParameters()[1].ParameterType;
                }
                else if (m.Dp != null)
                {
                    m.Type = m.Dp.PropertyType;
                }
                else if (m.Property != null)
                {
                    m.Type = m.Property.PropertyType;
                }
                else if (m.Getter != null)
                {
                    m.Type = m.Getter.ReturnType;
                }
                else
                {
                    throw Error(at, "Unknown property '" + name + "' on " + type.Name, null);
                }
                Setter setter = obj as Setter;
                if (setter != null && name == "Value" && setter.Property != null)
                {
                    m.Type = setter.Property.PropertyType;
                }
                return m;
            }

            private Type TypeOf(string ns, string name, XObject at)
            {
                Type type = ResolveType(ns, name, app);
                if (type == null)
                {
                    throw Error(at, "Unknown type '" + name + "' in '" + ns + "'", null);
                }
                return type;
            }

            /// <summary>Resolves a prefixed XAML type name ("Button", "Data:DataGridRow") with the namespaces in scope.</summary>
            private Type TypeName(string qualified, XObject at)
            {
                XElement scopeElement = at as XElement ?? at.Parent;
                qualified = qualified.Trim();
                int colon = qualified.IndexOf(':');
                XNamespace ns = colon < 0 ? scopeElement.GetDefaultNamespace() : scopeElement.GetNamespaceOfPrefix(qualified.Substring(0, colon));
                if (ns == null)
                {
                    throw Error(at, "Unknown prefix in '" + qualified + "'", null);
                }
                return TypeOf(ns.NamespaceName, qualified.Substring(colon + 1), at);
            }

            /// <summary>Setter.Property: "Name" on the enclosing Style's TargetType, or "Owner.Name".</summary>
            private DependencyProperty PropertyName(string text, XObject at)
            {
                text = text.Trim().Trim('(', ')');
                int dot = text.LastIndexOf('.');
                Style style = stack.OfType<Style>().LastOrDefault();
                Type owner = dot > 0 ? TypeName(text.Substring(0, dot), at) : (style == null ? null : style.TargetType);
                if (owner == null)
                {
                    throw Error(at, "The property '" + text + "' needs a Style TargetType", null);
                }
                DependencyProperty dp = DependencyProperty.Lookup(owner, text.Substring(dot + 1));
                if (dp == null)
                {
                    throw Error(at, "Unknown dependency property '" + text + "' on " + owner.Name, null);
                }
                return dp;
            }

            private object Convert(string text, Type type, XObject at)
            {
                return XamlConverter.FromString(text, type, n => TypeName(n, at), n => PropertyName(n, at));
            }

            private object FindResource(object key, XObject at)
            {
                object value;
                for (int i = stack.Count - 1; i >= 0; i--)
                {
                    if (TryResource(stack[i], key, out value))
                    {
                        return value;
                    }
                }
                foreach (object owner in captured)
                {
                    if (TryResource(owner, key, out value))
                    {
                        return value;
                    }
                }
                if (Application.Current != null && TryResource(Application.Current, key, out value))
                {
                    return value;
                }
                throw Error(at, "Cannot find a Resource with the Name/Key " + key, null);
            }

            private static bool TryResource(object owner, object key, out object value)
            {
                ResourceDictionary resources = owner as ResourceDictionary;
                if (resources == null && owner is FrameworkElement && ((FrameworkElement)owner).HasResources)
                {
                    resources = ((FrameworkElement)owner).Resources;
                }
                if (resources == null && owner is Application)
                {
                    resources = ((Application)owner).Resources;
                }
                value = null;
                if (resources == null || !resources.Contains(key))
                {
                    return false;
                }
                value = resources[key];
                return true;
            }

            private object Evaluate(Extension e, XObject at)
            {
                string name = e.Name.Substring(e.Name.IndexOf(':') + 1);
                string first = e.Positional.Count > 0 ? Arg(e.Positional[0], at) as string : null;
                // Only these three extensions are known. {x:Null}, {RelativeSource ...} and any
                // other extension throw the error below, whereas Silverlight's parser accepts
                // x:Null and RelativeSource.
                switch (name)
                {
                    case "Binding":
                        Binding binding = new Binding();
                        if (e.Positional.Count > 0)
                        {
                            SetValue(binding, ResolveMember(binding, null, "Path", at), Arg(e.Positional[0], at), at);
                        }
                        foreach (KeyValuePair<string, object> pair in e.Named)
                        {
                            SetValue(binding, ResolveMember(binding, null, pair.Key, at), Arg(pair.Value, at), at);
                        }
                        return binding;
                    // TemplateBinding becomes an ordinary one-way Binding to the templated parent,
                    // with the first positional argument as its path, not Silverlight's separate
                    // TemplateBinding expression. For example, {TemplateBinding Background} binds
                    // Path Background with RelativeSource TemplatedParent.
                    case "TemplateBinding":
                        return new Binding(first)
                        {
                            RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
                            Mode = BindingMode.OneWay
                        };
                    case "StaticResource":
                        return FindResource(first, at);
                }
                throw Error(at, "Unknown markup extension '" + e.Name + "'", null);
            }

            private object Arg(object value, XObject at)
            {
                Extension e = value as Extension;
                return e != null ? Evaluate(e, at) : value;
            }
        }

        private static Extension ParseExtension(string text)
        {
            int i = 0;
            Extension e = ParseExtension(text, ref i);
            if (text.Substring(i).Trim().Length > 0)
            {
                throw new FormatException("Text after the markup extension '" + text + "'.");
            }
            return e;
        }

        private static Extension ParseExtension(string s, ref int i)
        {
            i++;
            int start = i;
            while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != '}' && s[i] != ',')
            {
                i++;
            }
            Extension e = new Extension { Name = s.Substring(start, i - start) };
            while (true)
            {
                while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == ','))
                {
                    i++;
                }
                if (i >= s.Length)
                {
                    throw new FormatException("Unterminated markup extension '" + s + "'.");
                }
                if (s[i] == '}')
                {
                    i++;
                    return e;
                }
                bool plain;
                object value = ReadValue(s, ref i, out plain);
                while (i < s.Length && char.IsWhiteSpace(s[i]))
                {
                    i++;
                }
                if (plain && i < s.Length && s[i] == '=')
                {
                    i++;
                    bool ignored;
                    e.Named.Add(new KeyValuePair<string, object>((string)value, ReadValue(s, ref i, out ignored)));
                }
                else
                {
                    e.Positional.Add(value);
                }
            }
        }

        private static object ReadValue(string s, ref int i, out bool plain)
        {
            plain = false;
            while (i < s.Length && char.IsWhiteSpace(s[i]))
            {
                i++;
            }
            if (i < s.Length && s[i] == '{' && !(i + 1 < s.Length && s[i + 1] == '}'))
            {
                return ParseExtension(s, ref i);
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (i < s.Length && (s[i] == '\'' || s[i] == '"'))
            {
                char quote = s[i++];
                while (i < s.Length && s[i] != quote)
                {
                    if (s[i] == '\\' && i + 1 < s.Length)
                    {
                        i++;
                    }
                    sb.Append(s[i++]);
                }
                i++;
            }
            else
            {
                plain = true;
                int depth = 0;
                while (i < s.Length && (depth > 0 || (s[i] != ',' && s[i] != '=' && s[i] != '}')))
                {
                    depth += s[i] == '{' ? 1 : s[i] == '}' ? -1 : 0;
                    if (s[i] == '\\' && i + 1 < s.Length)
                    {
                        i++;
                    }
                    sb.Append(s[i++]);
                }
            }
            string text = plain ? sb.ToString().Trim() : sb.ToString();
            return text.StartsWith("{}") ? text.Substring(2) : text;
        }
    }
}

namespace System.Windows
{
    partial class FrameworkTemplate
    {
        /// <summary>The deferred XAML of this template (set by the XAML loader).</summary>
        internal System.Windows.Markup.XamlLoader.TemplateSource XamlSource;

        /// <summary>Builds a new instance of the template's content; elements get <paramref name="templatedParent"/>.</summary>
        internal DependencyObject LoadContent(FrameworkElement templatedParent)
        {
            return System.Windows.Markup.XamlLoader.LoadTemplate(this, templatedParent);
        }
    }
}
