// Stand-in for Silverlight's System.Windows.VisualStateManager, VisualStateGroup and VisualState: the groups and states a template declares; no state is ever entered.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace System.Windows
{
    public class VisualStateManager : DependencyObject
    {
        public static readonly DependencyProperty VisualStateGroupsProperty =
            DependencyProperty.RegisterAttached("VisualStateGroups", typeof(IList), typeof(VisualStateManager), new PropertyMetadata(null));

        /// <summary>The groups of an element (a template root); the collection is made on first use.</summary>
        public static IList GetVisualStateGroups(FrameworkElement obj)
        {
            IList groups = obj.GetValue(VisualStateGroupsProperty) as IList;
            if (groups == null)
            {
                groups = new Collection<VisualStateGroup>();
                obj.SetValue(VisualStateGroupsProperty, groups);
            }
            return groups;
        }
    }

    [ContentProperty("States")]
    public sealed class VisualStateGroup : DependencyObject
    {
        private readonly Collection<VisualState> states = new Collection<VisualState>();

        public string Name { get; set; }

        public IList States
        {
            get { return states; }
        }
    }

    [ContentProperty("Storyboard")]
    public sealed class VisualState : DependencyObject
    {
        public string Name { get; set; }

        public Storyboard Storyboard { get; set; }
    }
}
