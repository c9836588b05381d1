// Stand-in for Silverlight's System.Windows.VisualStateManager, VisualStateGroup and VisualState: GoToState begins the state's storyboard at once (no transitions).
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Controls;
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

        /// <summary>
        /// Finds the state by name in the groups of the control's template root, stops the group's
        /// current state's storyboard and begins the new one (names resolved in the template).
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            FrameworkElement root = null;
            foreach (UIElement child in control.GetVisualChildren())
            {
                root = child as FrameworkElement;
                break;
            }
            IList groups = root == null ? null : root.GetValue(VisualStateGroupsProperty) as IList;
            if (groups == null)
            {
                return false;
            }
            foreach (object item in groups)
            {
                VisualStateGroup group = item as VisualStateGroup;
                VisualState state = group == null ? null : group.Find(stateName);
                if (state != null)
                {
                    group.GoTo(state, root);
                    return true;
                }
            }
            return false;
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

        public VisualState CurrentState { get; private set; }

        internal VisualState Find(string name)
        {
            foreach (VisualState state in states)
            {
                if (state.Name == name)
                {
                    return state;
                }
            }
            return null;
        }

        internal void GoTo(VisualState state, FrameworkElement root)
        {
            if (state == CurrentState)
            {
                return;
            }
            if (CurrentState != null && CurrentState.Storyboard != null)
            {
                CurrentState.Storyboard.Stop();
            }
            CurrentState = state;
            if (state.Storyboard != null)
            {
                state.Storyboard.Begin(root);
            }
        }
    }

    [ContentProperty("Storyboard")]
    public sealed class VisualState : DependencyObject
    {
        public string Name { get; set; }

        public Storyboard Storyboard { get; set; }
    }
}
