// Stand-in for Silverlight's UIElement and FrameworkElement (System.Windows): the element tree, names, Loaded and Unloaded, styles and input events; no layout or rendering.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch
    }

    public enum FlowDirection
    {
        LeftToRight,
        RightToLeft
    }

    /// <summary>
    /// The names registered by one XAML load (a page, a sample or one template instance).
    /// </summary>
    internal sealed class NameScope
    {
        static readonly DependencyProperty NameScopeProperty = DependencyProperty.RegisterAttached("NameScope", typeof(NameScope), typeof(NameScope), null);

        readonly Dictionary<string, object> names = new Dictionary<string, object>();

        internal void Register(string name, object element)
        {
            names[name] = element;
        }

        internal object Find(string name)
        {
            object found;
            return names.TryGetValue(name, out found) ? found : null;
        }

        internal static NameScope GetNameScope(DependencyObject owner)
        {
            return (NameScope)owner.GetValue(NameScopeProperty);
        }

        internal static void SetNameScope(DependencyObject owner, NameScope scope)
        {
            owner.SetValue(NameScopeProperty, scope);
        }
    }

    public class UIElement : DependencyObject
    {
        public static readonly RoutedEvent KeyDownEvent = EventManager.Register("KeyDown", typeof(UIElement));
        public static readonly RoutedEvent KeyUpEvent = EventManager.Register("KeyUp", typeof(UIElement));
        public static readonly RoutedEvent TextInputEvent = EventManager.Register("TextInput", typeof(UIElement));
        public static readonly RoutedEvent TextInputStartEvent = EventManager.Register("TextInputStart", typeof(UIElement));
        public static readonly RoutedEvent TextInputUpdateEvent = EventManager.Register("TextInputUpdate", typeof(UIElement));
        internal static readonly RoutedEvent GotFocusEvent = EventManager.Register("GotFocus", typeof(UIElement));
        internal static readonly RoutedEvent LostFocusEvent = EventManager.Register("LostFocus", typeof(UIElement));

        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), null);
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));
        public static readonly DependencyProperty IsHitTestVisibleProperty = DependencyProperty.Register("IsHitTestVisible", typeof(bool), typeof(UIElement), new PropertyMetadata(true));
        public static readonly DependencyProperty RenderTransformProperty = DependencyProperty.Register("RenderTransform", typeof(Transform), typeof(UIElement), null);
        public static readonly DependencyProperty ProjectionProperty = DependencyProperty.Register("Projection", typeof(Projection), typeof(UIElement), null);
        public static readonly DependencyProperty EffectProperty = DependencyProperty.Register("Effect", typeof(Effect), typeof(UIElement), null);

        Dictionary<RoutedEvent, List<KeyValuePair<Delegate, bool>>> handlers;
        bool isLive;
        bool isRoot;

        internal DependencyObject VisualParent { get; private set; }

        /// <summary>
        /// True for the root of a template instance.
        /// </summary>
        internal bool IsTemplateRoot { get; set; }

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        public double Opacity
        {
            get { return (double)GetValue(OpacityProperty); }
            set { SetValue(OpacityProperty, value); }
        }

        public bool IsHitTestVisible
        {
            get { return (bool)GetValue(IsHitTestVisibleProperty); }
            set { SetValue(IsHitTestVisibleProperty, value); }
        }

        public Transform RenderTransform
        {
            get { return (Transform)GetValue(RenderTransformProperty); }
            set { SetValue(RenderTransformProperty, value); }
        }

        public Projection Projection
        {
            get { return (Projection)GetValue(ProjectionProperty); }
            set { SetValue(ProjectionProperty, value); }
        }

        public Effect Effect
        {
            get { return (Effect)GetValue(EffectProperty); }
            set { SetValue(EffectProperty, value); }
        }

        public Size RenderSize
        {
            get { return RenderSizeCore; }
        }

        internal virtual Size RenderSizeCore
        {
            // This is always an empty size in this stub; FrameworkElement overrides it with
            // ActualWidth and ActualHeight. In Silverlight, RenderSize is the size that the layout
            // pass arranged the element to.
            get { return new Size(0, 0); }
        }

        public event KeyEventHandler KeyDown
        {
            add { AddHandler(KeyDownEvent, value, false); }
            remove { RemoveHandler(KeyDownEvent, value); }
        }

        public event KeyEventHandler KeyUp
        {
            add { AddHandler(KeyUpEvent, value, false); }
            remove { RemoveHandler(KeyUpEvent, value); }
        }

        public event RoutedEventHandler GotFocus
        {
            add { AddHandler(GotFocusEvent, value, false); }
            remove { RemoveHandler(GotFocusEvent, value); }
        }

        public event RoutedEventHandler LostFocus
        {
            add { AddHandler(LostFocusEvent, value, false); }
            remove { RemoveHandler(LostFocusEvent, value); }
        }

        public event TextCompositionEventHandler TextInput
        {
            add { AddHandler(TextInputEvent, value, false); }
            remove { RemoveHandler(TextInputEvent, value); }
        }

        public event TextCompositionEventHandler TextInputStart
        {
            add { AddHandler(TextInputStartEvent, value, false); }
            remove { RemoveHandler(TextInputStartEvent, value); }
        }

        public event TextCompositionEventHandler TextInputUpdate
        {
            add { AddHandler(TextInputUpdateEvent, value, false); }
            remove { RemoveHandler(TextInputUpdateEvent, value); }
        }

        public void AddHandler(RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
        {
            if (handler == null)
            {
                return;
            }
            if (handlers == null)
            {
                handlers = new Dictionary<RoutedEvent, List<KeyValuePair<Delegate, bool>>>();
            }
            List<KeyValuePair<Delegate, bool>> list;
            if (!handlers.TryGetValue(routedEvent, out list))
            {
                list = new List<KeyValuePair<Delegate, bool>>();
                handlers[routedEvent] = list;
            }
            list.Add(new KeyValuePair<Delegate, bool>(handler, handledEventsToo));
        }

        public void RemoveHandler(RoutedEvent routedEvent, Delegate handler)
        {
            List<KeyValuePair<Delegate, bool>> list;
            if (handlers != null && handlers.TryGetValue(routedEvent, out list))
            {
                int index = list.FindLastIndex(p => Equals(p.Key, handler));
                if (index >= 0)
                {
                    list.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Raises a routed event here and on each ancestor: first the class handler (OnKeyDown …), then the handlers added.
        /// </summary>
        internal void RaiseEvent(RoutedEvent routedEvent, RoutedEventArgs args)
        {
            if (args.OriginalSource == null)
            {
                args.OriginalSource = this;
            }
            for (DependencyObject node = this; node != null; node = (node as UIElement) != null ? ((UIElement)node).VisualParent : null)
            {
                UIElement element = node as UIElement;
                if (element == null)
                {
                    break;
                }
                if (!args.InternalHandled)
                {
                    element.OnRoutedEvent(routedEvent, args);
                }
                List<KeyValuePair<Delegate, bool>> list;
                if (element.handlers != null && element.handlers.TryGetValue(routedEvent, out list))
                {
                    foreach (KeyValuePair<Delegate, bool> pair in list.ToArray())
                    {
                        if (!args.InternalHandled || pair.Value)
                        {
                            DelegateInvoker.Invoke(pair.Key, element, args);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The class handler of a routed event on this element (Control maps it to OnKeyDown and the like).
        /// </summary>
        internal virtual void OnRoutedEvent(RoutedEvent routedEvent, RoutedEventArgs args)
        {
        }

        /// <summary>
        /// Does nothing in this stub. In Silverlight it marks the element's measure as out of date,
        /// so the next layout pass measures it again.
        /// </summary>
        public void InvalidateMeasure()
        {
        }

        /// <summary>
        /// Does nothing in this stub. In Silverlight it runs a layout pass at once, so sizes such
        /// as ActualWidth and RenderSize are current when it returns.
        /// </summary>
        public void UpdateLayout()
        {
        }

        /// <summary>
        /// No layout: only a Grid moves its children right, each column as wide as its set Width, else its widest child.
        /// </summary>
        public GeneralTransform TransformToVisual(UIElement visual)
        {
            double x = 0;
            for (UIElement e = this; e != null && e != visual; e = e.VisualParent as UIElement)
            {
                Grid grid = e.VisualParent as Grid;
                for (int column = 0; grid != null && column < (int)e.GetValue(Grid.ColumnProperty) && column < grid.ColumnDefinitions.Count; column++)
                {
                    double width = grid.ColumnDefinitions[column].ActualWidth;
                    foreach (UIElement child in grid.Children)
                    {
                        if (!grid.ColumnDefinitions[column].Width.IsAbsolute && (int)child.GetValue(Grid.ColumnProperty) == column)
                        {
                            width = Math.Max(width, ((FrameworkElement)child).ActualWidth);
                        }
                    }
                    x += width;
                }
            }
            return new TranslateTransform { X = x };
        }

        // ---- the tree ----

        internal override DependencyObject InheritanceParent
        {
            get { return VisualParent; }
        }

        internal override IEnumerable<DependencyObject> InheritanceChildren
        {
            get
            {
                foreach (UIElement child in GetVisualChildren())
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// The children of this element in order: template root, content, panel children, popup child …
        /// </summary>
        internal virtual IEnumerable<UIElement> GetVisualChildren()
        {
            return new UIElement[0];
        }

        internal void AddVisualChild(UIElement child)
        {
            AttachChild(this, child);
        }

        internal void RemoveVisualChild(UIElement child)
        {
            DetachChild(this, child);
        }

        /// <summary>
        /// Makes parent (an element or a text element) the one parent of child.
        /// </summary>
        internal static void AttachChild(DependencyObject parent, UIElement child)
        {
            if (child == null)
            {
                return;
            }
            if (child.VisualParent != null)
            {
                if (child.VisualParent == parent)
                {
                    return;
                }
                throw new InvalidOperationException("Element is already the child of another element.");
            }
            child.VisualParent = parent;
            child.OnInheritanceParentChanged(null);
            child.UpdateLive();
        }

        /// <summary>
        /// The change callback of a property whose element value is a child of its owner (Content, Child, Header).
        /// </summary>
        internal static void OnChildPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DetachChild(d, e.OldValue as UIElement);
            AttachChild(d, e.NewValue as UIElement);
        }

        internal static void DetachChild(DependencyObject parent, UIElement child)
        {
            if (child == null || child.VisualParent != parent)
            {
                return;
            }
            child.VisualParent = null;
            child.OnInheritanceParentChanged(parent);
            child.UpdateLive();
        }

        /// <summary>
        /// Whether this element's children are part of the shown screen (a Popup overrides it with IsOpen).
        /// </summary>
        internal virtual bool IsChildLive(UIElement child)
        {
            return isLive;
        }

        internal bool IsLive
        {
            get { return isLive; }
        }

        /// <summary>
        /// Marks this element as the root of the shown screen (the plug-in does it for the RootVisual).
        /// </summary>
        internal void SetRoot(bool root)
        {
            isRoot = root;
            UpdateLive();
        }

        internal void UpdateLive()
        {
            bool live = isRoot;
            if (!live && VisualParent != null)
            {
                UIElement parentElement = VisualParent as UIElement;
                if (parentElement != null)
                {
                    live = parentElement.IsChildLive(this);
                }
                else
                {
                    live = IsLiveUnder(VisualParent);
                }
            }
            if (live == isLive)
            {
                return;
            }
            isLive = live;
            if (live)
            {
                OnBecameLive();
            }
            else
            {
                OnLeftLive();
            }
            foreach (UIElement child in new List<UIElement>(GetVisualChildren()))
            {
                child.UpdateLive();
            }
        }

        /// <summary>
        /// Liveness under a parent that is not an element (a text element hosting an InlineUIContainer child).
        /// </summary>
        internal static Func<DependencyObject, bool> IsLiveUnder = parent => false;

        internal virtual void OnBecameLive()
        {
        }

        internal virtual void OnLeftLive()
        {
        }

        internal void UpdateLiveChildren()
        {
            foreach (UIElement child in new List<UIElement>(GetVisualChildren()))
            {
                child.UpdateLive();
            }
        }

        // ---- focus ----

        internal bool FocusCore()
        {
            if (!isLive)
            {
                return false;
            }
            UIElement old = FocusManager.Focused;
            if (old == this)
            {
                return true;
            }
            FocusManager.Focused = this;
            if (old != null)
            {
                old.RaiseEvent(LostFocusEvent, new RoutedEventArgs { OriginalSource = old });
            }
            RaiseEvent(GotFocusEvent, new RoutedEventArgs { OriginalSource = this });
            return true;
        }
    }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(FrameworkElement), new PropertyMetadata(""));
        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), new PropertyMetadata(null) { Inherits = true });
        public static readonly DependencyProperty FlowDirectionProperty = DependencyProperty.Register("FlowDirection", typeof(FlowDirection), typeof(FrameworkElement), new PropertyMetadata(FlowDirection.LeftToRight) { Inherits = true });
        public static readonly DependencyProperty StyleProperty = DependencyProperty.Register("Style", typeof(Style), typeof(FrameworkElement), new PropertyMetadata(null, OnStyleChanged));
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MinWidthProperty = DependencyProperty.Register("MinWidth", typeof(double), typeof(FrameworkElement), null);
        public static readonly DependencyProperty MinHeightProperty = DependencyProperty.Register("MinHeight", typeof(double), typeof(FrameworkElement), null);
        public static readonly DependencyProperty MaxWidthProperty = DependencyProperty.Register("MaxWidth", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.PositiveInfinity));
        public static readonly DependencyProperty MaxHeightProperty = DependencyProperty.Register("MaxHeight", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.PositiveInfinity));
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement), null);
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(FrameworkElement), new PropertyMetadata(HorizontalAlignment.Stretch));
        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(FrameworkElement), new PropertyMetadata(VerticalAlignment.Stretch));
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement), null);

        ResourceDictionary resources;
        Style implicitStyle;
        Style appliedStyle;

        public FrameworkElement()
        {
        }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        public FlowDirection FlowDirection
        {
            get { return (FlowDirection)GetValue(FlowDirectionProperty); }
            set { SetValue(FlowDirectionProperty, value); }
        }

        public Style Style
        {
            get { return (Style)GetValue(StyleProperty); }
            set { SetValue(StyleProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public double MinWidth
        {
            get { return (double)GetValue(MinWidthProperty); }
            set { SetValue(MinWidthProperty, value); }
        }

        public double MinHeight
        {
            get { return (double)GetValue(MinHeightProperty); }
            set { SetValue(MinHeightProperty, value); }
        }

        public double MaxWidth
        {
            get { return (double)GetValue(MaxWidthProperty); }
            set { SetValue(MaxWidthProperty, value); }
        }

        public double MaxHeight
        {
            get { return (double)GetValue(MaxHeightProperty); }
            set { SetValue(MaxHeightProperty, value); }
        }

        public Thickness Margin
        {
            get { return (Thickness)GetValue(MarginProperty); }
            set { SetValue(MarginProperty, value); }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); }
            set { SetValue(HorizontalAlignmentProperty, value); }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(VerticalAlignmentProperty); }
            set { SetValue(VerticalAlignmentProperty, value); }
        }

        public object Tag
        {
            get { return GetValue(TagProperty); }
            set { SetValue(TagProperty, value); }
        }

        /// <summary>
        /// Without a layout engine the size is the set Width/Height, else 0 (the plug-in's size at the root).
        /// </summary>
        public double ActualWidth
        {
            get { return ActualSize(Width, PluginServices.ContentWidth); }
        }

        public double ActualHeight
        {
            get { return ActualSize(Height, PluginServices.ContentHeight); }
        }

        /// <summary>
        /// In Silverlight, ActualWidth and ActualHeight are the sizes the layout pass arranged.
        /// Here a set Width or Height comes back as is, without being limited by MinWidth or
        /// MaxWidth. An unset one gives 0 anywhere but at the root.
        /// </summary>
        double ActualSize(double set, double rootSize)
        {
            if (!double.IsNaN(set))
            {
                return set;
            }
            return IsRootVisual ? rootSize : 0;
        }

        bool IsRootVisual
        {
            get { return Application.Current != null && Application.Current.RootVisual == this; }
        }

        internal override Size RenderSizeCore
        {
            get { return new Size(ActualWidth, ActualHeight); }
        }

        public DependencyObject Parent
        {
            get { return VisualParent; }
        }

        internal FrameworkElement TemplatedParent { get; set; }

        public ResourceDictionary Resources
        {
            get
            {
                if (resources == null)
                {
                    resources = new ResourceDictionary();
                    resources.Owner = this;
                }
                return resources;
            }
            set
            {
                resources = value;
                if (value != null)
                {
                    value.Owner = this;
                }
                RefreshImplicitStyles();
            }
        }

        internal bool HasResources
        {
            get { return resources != null && resources.Count > 0; }
        }

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler Unloaded;

        public event EventHandler LayoutUpdated
        {
            add { PluginServices.LayoutUpdatedHandlers.Add(new KeyValuePair<FrameworkElement, EventHandler>(this, value)); }
            remove
            {
                int index = PluginServices.LayoutUpdatedHandlers.FindLastIndex(p => p.Key == this && Equals(p.Value, value));
                if (index >= 0)
                {
                    PluginServices.LayoutUpdatedHandlers.RemoveAt(index);
                }
            }
        }

        public BindingExpressionBase SetBinding(DependencyProperty dp, Binding binding)
        {
            return SetBindingCore(dp, binding);
        }

        public BindingExpression GetBindingExpression(DependencyProperty dp)
        {
            return GetBindingCore(dp);
        }

        /// <summary>
        /// Searches the namescope this element belongs to, then the elements named in code under that scope's root.
        /// </summary>
        public object FindName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            DependencyObject scopeOwner = this;
            for (DependencyObject node = this; node != null; node = (node as UIElement) != null ? ((UIElement)node).VisualParent : null)
            {
                scopeOwner = node;
                if (NameScope.GetNameScope(node) != null)
                {
                    break;
                }
            }
            NameScope scope = NameScope.GetNameScope(scopeOwner);
            if (scope != null)
            {
                object found = scope.Find(name);
                if (found != null)
                {
                    return found;
                }
            }
            return SearchByName(scopeOwner as UIElement, name, true);
        }

        static object SearchByName(UIElement element, string name, bool isScopeRoot)
        {
            if (element == null)
            {
                return null;
            }
            if (!isScopeRoot && NameScope.GetNameScope(element) != null)
            {
                return null;
            }
            FrameworkElement fe = element as FrameworkElement;
            if (fe != null && fe.Name == name)
            {
                return fe;
            }
            foreach (UIElement child in element.GetVisualChildren())
            {
                object found = SearchByName(child, name, false);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // ---- styles ----

        static void OnStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FrameworkElement)d).UpdateStyle();
        }

        void UpdateStyle()
        {
            Style style = Style ?? implicitStyle;
            if (style == appliedStyle)
            {
                return;
            }
            Style old = appliedStyle;
            appliedStyle = style;
            Dictionary<DependencyProperty, object> values = style != null ? style.CollectValues() : new Dictionary<DependencyProperty, object>();
            if (old != null)
            {
                foreach (DependencyProperty dp in old.CollectValues().Keys)
                {
                    if (!values.ContainsKey(dp))
                    {
                        ClearStyleValue(dp);
                    }
                }
            }
            foreach (KeyValuePair<DependencyProperty, object> pair in values)
            {
                SetStyleValue(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Looks up the implicit style keyed by this element's exact type in the resources above it, then the application's.
        /// Elements inside a template other than controls do not see styles from outside the template.
        /// </summary>
        internal Style FindImplicitStyle()
        {
            Type key = GetType();
            bool control = this is Control;
            for (DependencyObject node = this; node != null; )
            {
                FrameworkElement fe = node as FrameworkElement;
                if (fe != null && fe.HasResources && fe.Resources.Contains(key))
                {
                    return fe.Resources[key] as Style;
                }
                UIElement element = node as UIElement;
                if (element == null || (element.IsTemplateRoot && !control))
                {
                    break;
                }
                node = element.VisualParent;
            }
            Application app = Application.Current;
            if (app != null && app.Resources.Contains(key))
            {
                return app.Resources[key] as Style;
            }
            return null;
        }

        internal void RefreshImplicitStyles()
        {
            if (!IsLive)
            {
                return;
            }
            RefreshImplicitStyleTree(this);
        }

        internal static void RefreshImplicitStyleTree(UIElement element)
        {
            FrameworkElement fe = element as FrameworkElement;
            if (fe != null)
            {
                fe.implicitStyle = fe.FindImplicitStyle();
                fe.UpdateStyle();
            }
            foreach (UIElement child in element.GetVisualChildren())
            {
                RefreshImplicitStyleTree(child);
            }
        }

        // ---- liveness ----

        internal override void OnBecameLive()
        {
            implicitStyle = FindImplicitStyle();
            UpdateStyle();
            foreach (BindingExpression binding in Bindings)
            {
                binding.Refresh();
            }
            OnBecameLiveCore();
            PluginServices.QueueLoaded(this);
        }

        /// <summary>
        /// Runs when the element joins the shown screen, before its children do (Control applies its template here).
        /// </summary>
        internal virtual void OnBecameLiveCore()
        {
        }

        /// <summary>
        /// Raises Unloaded at once when the element leaves the shown screen.
        /// </summary>
        internal override void OnLeftLive()
        {
            RoutedEventHandler handler = Unloaded;
            if (handler != null)
            {
                handler(this, new RoutedEventArgs { OriginalSource = this });
            }
        }

        internal void RaiseLoaded()
        {
            RoutedEventHandler handler = Loaded;
            if (handler != null && IsLive)
            {
                handler(this, new RoutedEventArgs { OriginalSource = this });
            }
        }
    }

}
