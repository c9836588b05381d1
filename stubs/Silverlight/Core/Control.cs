// Stand-in for Silverlight's Control, ContentControl, ContentPresenter and UserControl (System.Windows.Controls): templates, content and keyboard virtuals; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty TemplateProperty = DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control), new PropertyMetadata(null, OnTemplateChanged));
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true));
        public static readonly DependencyProperty IsTabStopProperty = DependencyProperty.Register("IsTabStop", typeof(bool), typeof(Control), new PropertyMetadata(true));
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Control), null);
        public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(Control), null);
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(Control), new PropertyMetadata(new FontFamily("Portable User Interface")));
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(Control), new PropertyMetadata(11.0));
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(Control), new PropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty FontStyleProperty = DependencyProperty.Register("FontStyle", typeof(FontStyle), typeof(Control), new PropertyMetadata(FontStyles.Normal));
        public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register("HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(Control), new PropertyMetadata(HorizontalAlignment.Center));

        UIElement templateRoot;
        ControlTemplate appliedTemplate;

        public ControlTemplate Template
        {
            get { return (ControlTemplate)GetValue(TemplateProperty); }
            set { SetValue(TemplateProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public bool IsTabStop
        {
            get { return (bool)GetValue(IsTabStopProperty); }
            set { SetValue(IsTabStopProperty, value); }
        }

        public Brush Background
        {
            get { return (Brush)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        public Brush Foreground
        {
            get { return (Brush)GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        public Brush BorderBrush
        {
            get { return (Brush)GetValue(BorderBrushProperty); }
            set { SetValue(BorderBrushProperty, value); }
        }

        public Thickness BorderThickness
        {
            get { return (Thickness)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        public FontFamily FontFamily
        {
            get { return (FontFamily)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public FontWeight FontWeight
        {
            get { return (FontWeight)GetValue(FontWeightProperty); }
            set { SetValue(FontWeightProperty, value); }
        }

        public FontStyle FontStyle
        {
            get { return (FontStyle)GetValue(FontStyleProperty); }
            set { SetValue(FontStyleProperty, value); }
        }

        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        /// <summary>
        /// A control is enabled only while its nearest control ancestor is; a popup's child follows the popup's parent.
        /// </summary>
        internal override object EffectiveValue(DependencyProperty dp, object value)
        {
            if (dp != IsEnabledProperty || !(bool)value)
            {
                return value;
            }
            for (DependencyObject node = InheritanceParent; node != null; node = node.InheritanceParent)
            {
                if (node is Control)
                {
                    return ((Control)node).IsEnabled;
                }
            }
            return value;
        }

        static void OnTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Control control = (Control)d;
            if (control.IsLive)
            {
                control.ApplyTemplate();
            }
        }

        /// <summary>
        /// The root of the applied template, a child of this control.
        /// </summary>
        internal UIElement TemplateRoot
        {
            get { return templateRoot; }
        }

        public bool ApplyTemplate()
        {
            ControlTemplate template = Template;
            if (template == appliedTemplate)
            {
                return false;
            }
            if (templateRoot != null)
            {
                UIElement old = templateRoot;
                templateRoot = null;
                RemoveVisualChild(old);
            }
            appliedTemplate = template;
            if (template != null)
            {
                templateRoot = template.LoadContent(this) as UIElement;
                if (templateRoot != null)
                {
                    templateRoot.IsTemplateRoot = true;
                    AddVisualChild(templateRoot);
                }
            }
            OnTemplateApplied();
            OnApplyTemplate();
            return true;
        }

        /// <summary>
        /// Runs after a new template root is in place and before OnApplyTemplate.
        /// </summary>
        internal virtual void OnTemplateApplied()
        {
        }

        public virtual void OnApplyTemplate()
        {
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            if (templateRoot == null)
            {
                return null;
            }
            NameScope scope = NameScope.GetNameScope(templateRoot);
            return scope == null ? null : scope.Find(childName) as DependencyObject;
        }

        internal override void OnBecameLiveCore()
        {
            ApplyTemplate();
        }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            if (templateRoot != null)
            {
                yield return templateRoot;
            }
        }

        public bool Focus()
        {
            if (!IsEnabled || !IsTabStop || Visibility != Visibility.Visible)
            {
                return false;
            }
            return FocusCore();
        }

        internal override void OnRoutedEvent(RoutedEvent routedEvent, RoutedEventArgs args)
        {
            if (routedEvent == KeyDownEvent)
            {
                OnKeyDown((KeyEventArgs)args);
            }
            else if (routedEvent == KeyUpEvent)
            {
                OnKeyUp((KeyEventArgs)args);
            }
            else if (routedEvent == TextInputEvent)
            {
                OnTextInput((TextCompositionEventArgs)args);
            }
            else if (routedEvent == GotFocusEvent)
            {
                OnGotFocus(args);
            }
            else if (routedEvent == LostFocusEvent)
            {
                OnLostFocus(args);
            }
        }

        protected virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        protected virtual void OnKeyUp(KeyEventArgs e)
        {
        }

        protected virtual void OnTextInput(TextCompositionEventArgs e)
        {
        }

        protected virtual void OnGotFocus(RoutedEventArgs e)
        {
        }

        protected virtual void OnLostFocus(RoutedEventArgs e)
        {
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(null, OnContentChanged));
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentControl), new PropertyMetadata(null, OnContentTemplateChanged));

        UIElement contentTemplateRoot;

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ContentControl control = (ContentControl)d;
            OnChildPropertyChanged(d, e);
            control.UpdateContentTemplateRoot();
            control.OnContentChanged(e.OldValue, e.NewValue);
        }

        static void OnContentTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ContentControl)d).UpdateContentTemplateRoot();
        }

        internal override void OnTemplateApplied()
        {
            UpdateContentTemplateRoot();
        }

        /// <summary>
        /// Without a control template the ContentTemplate shows non-element content directly, with the content as its DataContext.
        /// </summary>
        void UpdateContentTemplateRoot()
        {
            contentTemplateRoot = ShowThroughTemplate(this, contentTemplateRoot, Template == null ? ContentTemplate : null, Content);
        }

        /// <summary>
        /// Replaces old, the element that shows non-element content through a DataTemplate with the content as its
        /// DataContext; null when there is nothing to show that way.
        /// </summary>
        internal static UIElement ShowThroughTemplate(UIElement owner, UIElement old, DataTemplate template, object content)
        {
            owner.RemoveVisualChild(old);
            if (template == null || content == null || content is UIElement)
            {
                return null;
            }
            FrameworkElement root = template.LoadContent() as FrameworkElement;
            if (root != null)
            {
                root.DataContext = content;
                owner.AddVisualChild(root);
            }
            return root;
        }

        protected virtual void OnContentChanged(object oldContent, object newContent)
        {
        }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            foreach (UIElement child in base.GetVisualChildren())
            {
                yield return child;
            }
            if (contentTemplateRoot != null)
            {
                yield return contentTemplateRoot;
            }
            UIElement content = Content as UIElement;
            if (content != null)
            {
                yield return content;
            }
        }
    }

    /// <summary>
    /// Shows its templated parent's content: element content stays the child of the content control; other content gets the ContentTemplate.
    /// </summary>
    [ContentProperty("Content")]
    public class ContentPresenter : FrameworkElement
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentPresenter), new PropertyMetadata(null, OnChanged));
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentPresenter), new PropertyMetadata(null, OnChanged));

        UIElement shown;

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ContentPresenter)d).Update();
        }

        object EffectiveContent
        {
            get
            {
                if (ReadLocalValue(ContentProperty) == DependencyProperty.UnsetValue && TemplatedParent is ContentControl)
                {
                    return ((ContentControl)TemplatedParent).Content;
                }
                return Content;
            }
        }

        DataTemplate EffectiveTemplate
        {
            get
            {
                if (ReadLocalValue(ContentTemplateProperty) == DependencyProperty.UnsetValue && TemplatedParent is ContentControl)
                {
                    return ((ContentControl)TemplatedParent).ContentTemplate;
                }
                return ContentTemplate;
            }
        }

        void Update()
        {
            object content = EffectiveContent;
            DataTemplate template = EffectiveTemplate;
            shown = ContentControl.ShowThroughTemplate(this, shown, template, content);
            // Only a local Content becomes text in a TextBlock here. Content taken from the
            // templated ContentControl with no ContentTemplate shows nothing in this stub, whereas
            // Silverlight's ContentPresenter shows such content as text.
            if (template == null && content != null && !(content is UIElement) && ReadLocalValue(ContentProperty) != DependencyProperty.UnsetValue)
            {
                shown = new TextBlock { Text = content.ToString() };
                AddVisualChild(shown);
            }
        }

        internal override void OnBecameLiveCore()
        {
            Update();
        }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            if (shown != null)
            {
                yield return shown;
            }
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), new PropertyMetadata(null, OnChildPropertyChanged));

        public UserControl()
        {
            IsTabStop = false;
        }

        /// <summary>
        /// This stub makes Content public, whereas Silverlight's UserControl.Content is protected.
        /// </summary>
        public UIElement Content
        {
            get { return (UIElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        internal override IEnumerable<UIElement> GetVisualChildren()
        {
            foreach (UIElement child in base.GetVisualChildren())
            {
                yield return child;
            }
            if (Content != null)
            {
                yield return Content;
            }
        }
    }
}
