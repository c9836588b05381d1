/*
 * Runs a two-page demo in which the layout parts declared in markup are moved out of two
 * LayoutManager controls into static lists and then put back by timers, so pages appear and vanish
 * in steps. Hyperlink buttons call ToPage, which empties the current page and fills the target
 * page after a delay; Navigation parts do the same for the portfolio page through their command.
 * Every timer callback marshals to the UI thread through the Dispatcher and disposes its own timer
 * when it is done. Contact commands route to PerformAction, which edits the shared contact
 * collection according to the Choices flags.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace SilverlightControlDemoPage
{
    //ListBox Sample 4 - fluid layout
    public partial class ListBox___FluidSample : UserControl, ISampleContent
    {
        /// <summary>
        /// Moves every declared part out of both controls into the static lists. The contact page
        /// starts empty, and the portfolio is refilled by timers with no delay: the parts on the
        /// first tick, then the four work samples 30 ms apart.
        /// </summary>
        public ListBox___FluidSample()
        {
            InitializeComponent();
            // Each Navigation's command is given the portfolio control here, before the parts
            // leave it, because its Execute needs that control.
            foreach (var nav in lm.Items.Where(vp => vp is Navigation))
                ((Navigation)nav).NavigatedItemsControl = lm;
            // The lists are static and shared, so clearing them first stops a second instance from
            // appending its parts after those of the first.
            ContactElements.Clear();
            PortfolioElements.Clear();
            ContactElements.AddRange(contactLayout.Items.ToList());
            contactLayout.Items.Clear();
            PortfolioElements.AddRange(lm.Items.ToList());
            lm.Items.Clear();
            AddPortfolioItems(lm, 0);
        }

        /// <summary>
        /// These hold each page's parts while they are out of their control; the timers and
        /// PerformAction both read them.
        /// </summary>
        static List<object> PortfolioElements = new List<object>();
        static List<object> ContactElements = new List<object>();

        /// <summary>
        /// Returns the page markup as text for ISampleContent; nothing in this class parses or
        /// loads it.
        /// </summary>
        public string GetXamlCode()
        {
            return @"
<Grid x:Name='LayoutRoot' Background='#FF222222'>

    <local:LayoutManager x:Name='lm' Height='400' HorizontalAlignment='Center' VerticalAlignment='Center' Width='600' >
        <local:LayoutManager.Resources>
            <ItemsPanelTemplate x:Key='ItemsPanelTemplate1'>
                <Grid Margin='0,0,-4,-32'>
                    <Grid.ColumnDefinitions>

                        <ColumnDefinition Width='0.351*'/>
                        <ColumnDefinition Width='0.334*'/>
                        <ColumnDefinition Width='0.162*'/>
                        <ColumnDefinition Width='0.152*'/>

                    </Grid.ColumnDefinitions>
                    <Grid.RowDefinitions>
                        <RowDefinition Height='0.093*'/>
                        <RowDefinition Height='0.25*'/>
                        <RowDefinition Height='0.278*'/>
                        <RowDefinition Height='0.262*'/>
                        <RowDefinition Height='0.062*'/>
                        <RowDefinition Height='0.056*'/>
                    </Grid.RowDefinitions>
                </Grid>
            </ItemsPanelTemplate>
        </local:LayoutManager.Resources>
        <local:LayoutManager.ItemsPanel>
            <StaticResource ResourceKey='ItemsPanelTemplate1'/>
        </local:LayoutManager.ItemsPanel>
        <local:Title TemplateName='TitleView' TitleValue='Portfolio.' GridColumn='0' />
        <local:WorkSample GridColumn='0' GridRow='1' TemplateName='PortfolioWork' Title='Silverlight' ImageName='Resources/a.png'/>
        <local:WorkSample GridColumn='1' GridRow='1' TemplateName='PortfolioWork' Title='Microsoft' ImageName='Resources/b.png'/>

        <local:WorkSample GridColumn='0' GridRow='2' TemplateName='PortfolioWork' Title='Zune HD' ImageName='Resources/d.png'/>
        <local:WorkSample GridColumn='1' GridRow='2' TemplateName='PortfolioWork' Title='Pink' ImageName='Resources/e.png'/>

        <local:Navigation GridColumn='3' GridRow='5' TemplateName='Navigation' Direction='Next' Label='Next Page' />
        <local:Navigation GridColumn='0' GridRow='5' TemplateName='Navigation' Direction='Previous' Label='Previous Page' />
        <local:VanityLine TemplateName='LowerVanityLine' GridRow='4' GridColumn='0' ColumnSpan='4'/>

    </local:LayoutManager>
    <local:LayoutManager x:Name='contactLayout' HorizontalAlignment='Center' Width='400' Margin='0' Height='400' VerticalAlignment='Center'>
        <local:Title TemplateName='TitleView' TitleValue='Contacts.'/>
        <local:Choices TemplateName='ContactOptions'/>
        <local:Contacts TemplateName='ContactsList'/>
    </local:LayoutManager>
    <StackPanel x:Name='MainChoices' Orientation='Horizontal' HorizontalAlignment='Left' VerticalAlignment='Top' Margin='15,0,0,0'>
        <HyperlinkButton x:Name='portfolioButton' Style='{StaticResource HyperlinkButtonStyle1}' Click='ToPage' Content='Portfolio' Margin='5'/>
        <HyperlinkButton x:Name='contactlistButton' Style='{StaticResource HyperlinkButtonStyle1}' Click='ToPage' Content='ContactList' Margin='5'/>
    </StackPanel>


</Grid>'";
        }

        /// <summary>
        /// Holds the name of the page on screen, which matches the Content of one of the buttons.
        /// </summary>
        string currentPage = "Portfolio";
        void ToPage(object sender, RoutedEventArgs e)
        {
            // The button text serves as the page name, so changing a button's Content in markup
            // changes which branches run.
            string toPage = ((HyperlinkButton)sender).Content.ToString();

            int time = 0;
            if (toPage == "Company")
                return;

            // Leaving the portfolio gives a 600 ms delay before the next page fills, and leaving
            // the contacts gives 300 ms. For example, going from Portfolio to ContactList removes
            // the non-sample parts at once, removes the samples at 0, 30, 60 and 90 ms, and adds
            // the contacts at 600 ms.
            if (currentPage == "Portfolio")
            {
                RemovePortfolioItems(lm);
                time = 600;
            }

            if (currentPage == "ContactList")
            {
                RemoveContactList(contactLayout);
                time = 300;
            }

            // Clicking the page already shown runs both halves: Portfolio to Portfolio removes and
            // re-adds with a 600 ms delay, and ContactList to ContactList does the same with 300
            // ms.
            if (toPage == "ContactList")
            {
                AddContactItems(contactLayout, time);
            }

            if (toPage == "Portfolio")
            {
                AddPortfolioItems(lm, time);
            }

            currentPage = toPage;

        }

        /// <summary>
        /// Non-sample parts go at once, then work samples leave one per 30 ms tick. Timer callbacks
        /// run on a pool thread, so each removal is marshalled to the UI thread through the
        /// Dispatcher. Four samples take four ticks; the fifth tick finds none and disposes the
        /// timer. Adds still pending from the last AddPortfolioItems are stopped first, so they
        /// neither refill the page nor add its parts twice.
        /// </summary>
        public static void RemovePortfolioItems(ItemsControl lm)
        {
            var elements = PortfolioElements.Where(o => !(o is WorkSample)).ToList();
            foreach (var toRemove in elements)
                lm.Items.Remove(toRemove);
            partsTimer.Dispose();
            samplesAddTimer.Dispose();

            samplesRemoveTimer = new Timer(delegate(object o)
            {
                lm.Dispatcher.BeginInvoke(delegate
                {
                    // Takes the first WorkSample still in the control, so removal follows the
                    // control's current order.
                    var item = lm.Items.FirstOrDefault(i => i is WorkSample);
                    if (item != null)
                    {
                        lm.Items.Remove(item);
                        return;
                    }
                    StopTimer(o);
                });
            });
            // Starts immediately and repeats every 30 ms until StopTimer.
            samplesRemoveTimer.Change(0, 30);
        }

        /// <summary>
        /// partsTimer fires once after the delay and adds all non-sample parts together.
        /// samplesAddTimer starts at the same moment and adds one missing sample per 30 ms tick.
        /// With a delay of 600, the samples land at 600, 630, 660 and 690 ms, and the tick at 720
        /// ms disposes the timer.
        /// </summary>
        public static void AddPortfolioItems(ItemsControl lm, int delay)
        {
            // Both lists are split from the static list once per call, so they keep the declared
            // order; the callbacks use these copies.
            var worksamples = PortfolioElements.Where(o => o is WorkSample).ToList();
            var elements = PortfolioElements.Where(o => !(o is WorkSample)).ToList();
            partsTimer = new Timer(delegate(object o)
            {
                lm.Dispatcher.BeginInvoke(delegate
                {
                    foreach (var toAdd in elements)
                        lm.Items.Add(toAdd);
                    StopTimer(o);
                });
            });
            // Passing Timeout.Infinite as the period makes this a one-shot timer.
            partsTimer.Change(delay, Timeout.Infinite);

            samplesAddTimer = new Timer(delegate(object o)
            {
                lm.Dispatcher.BeginInvoke(delegate
                {
                    // Takes the first sample not yet in the control, so no sample is added twice
                    // and they appear in declared order.
                    var item = worksamples.FirstOrDefault(i => !lm.Items.Contains(i));
                    if (item != null)
                    {
                        lm.Items.Add(item);
                        return;
                    }
                    StopTimer(o);
                });
            });
            samplesAddTimer.Change(delay, 30);
        }

        public static void RemoveContactList(ItemsControl lm)
        {
            // Contacts still pending from the last AddContactItems would appear on the next page.
            contactTimer.Dispose();
            // ToList copies the items first, so removing from lm.Items never changes the sequence
            // being walked; the items go from last to first.
            lm.Items.Reverse().ToList().ForEach(item => lm.Items.Remove(item));
        }

        /// <summary>
        /// This is one-shot after the delay: all the contact parts are added in a single dispatched
        /// call.
        /// </summary>
        public static void AddContactItems(ItemsControl lm, int delay)
        {
            contactTimer = new Timer(delegate(object o)
            {
                lm.Dispatcher.BeginInvoke(delegate
                {
                    foreach (var toAdd in ContactElements)
                        lm.Items.Add(toAdd);
                    StopTimer(o);
                });
            });
            contactTimer.Change(delay, Timeout.Infinite);
        }

        /// <summary>
        /// Disposes the timer that ticked: a timer made with a callback alone passes itself as the
        /// state. A later visit replaces samplesAddTimer and samplesRemoveTimer while an earlier
        /// timer may still tick, so neither field is used.
        /// </summary>
        static void StopTimer(object timer)
        {
            ((Timer)timer).Dispose();
        }

        /// <summary>
        /// These are static like the element lists, so ToPage and a NavigationCommand act on the
        /// same timers.
        /// </summary>
        static Timer samplesRemoveTimer;
        static Timer samplesAddTimer;
        // The one-shot timers are held here too, else they may be collected before they fire.
        static Timer partsTimer;
        static Timer contactTimer;

        /// <summary>
        /// parameter must be a Contact; one no longer in the list is ignored. The options apply in
        /// order to the same index. With Add and Remove on Blake at index 1, "added" is inserted at
        /// 1 and then removed, leaving the list unchanged. With Remove and Replace, the replacement
        /// lands on the contact that moved up into that index; after the last contact none moves
        /// up, so nothing is replaced.
        /// </summary>
        internal static void PerformAction(object parameter)
        {
            // Reads the parts from ContactElements rather than from the control, so edits reach
            // the same Contacts object whether or not the contact page is shown.
            var actionCommandOptions = (Choices)ContactElements.First(item => item is Choices);
            var contacts = (Contacts)ContactElements.First(item => item is Contacts);

            if (actionCommandOptions == null || contacts == null)
                return;
            // IndexOf matches by reference, because Contact does not override Equals.
            int index = contacts.ContactsList.IndexOf((Contact)parameter);
            if (index == -1)
                return;
            if (actionCommandOptions.Add)
                contacts.ContactsList.Insert(index, new Contact { Name = "added", City = "Redmond", Phone = "555-0100", ImageName = "Resources/a.png" });
            if (actionCommandOptions.Remove)
                contacts.ContactsList.RemoveAt(index);
            if (actionCommandOptions.Replace && index < contacts.ContactsList.Count)
                contacts.ContactsList[index] = new Contact { Name = "replaced", City = "Redmond", Phone = "555-0100", ImageName = "Resources/h.png" };
        }

    }

    /// <summary>
    /// Describes one piece of a page: the application resource key of the template that draws it,
    /// and the grid cell it fills. LayoutManager reads these when it builds each container.
    /// </summary>
    public class VisualizingPart
    {
        public string TemplateName { get; set; }
        public int GridColumn { get; set; }
        public int GridRow { get; set; }
        public int ColumnSpan { get; set; }
        public VisualizingPart()
        {
            // The span defaults to one column; the VanityLine in the portfolio markup sets 4 to
            // span the whole grid.
            ColumnSpan = 1;
        }
    }

    /// <summary>
    /// Holds three independent flags. PerformAction applies each flag that is set, in the order
    /// Add, Remove, Replace, to the clicked contact's index.
    /// </summary>
    public class Choices : VisualizingPart
    {
        public bool Add { get; set; }
        public bool Remove { get; set; }
        public bool Replace { get; set; }
        public Choices()
        {
        }
    }

    public class Contacts : VisualizingPart
    {
        public ObservableCollection<Contact> ContactsList { get; set; }
        /// <summary>
        /// Each instance starts with the same nine contacts. ObservableCollection raises change
        /// notifications, so bound views follow the Insert, RemoveAt and index set done by
        /// PerformAction.
        /// </summary>
        public Contacts()
        {
            ContactsList = new ObservableCollection<Contact>();
            ContactsList.Add(new Contact { Name = "Avery", City = "Vancouver", Phone = "555-0101", ImageName = "Resources/a.png" });
            ContactsList.Add(new Contact { Name = "Blake", City = "Vancouver", Phone = "555-0102", ImageName = "Resources/b.png" });
            ContactsList.Add(new Contact { Name = "Casey", City = "Vancouver", Phone = "555-0103", ImageName = "Resources/c.png" });
            ContactsList.Add(new Contact { Name = "Drew", City = "Vancouver", Phone = "555-0104", ImageName = "Resources/d.png" });
            ContactsList.Add(new Contact { Name = "Emery", City = "Vancouver", Phone = "555-0105", ImageName = "Resources/e.png" });
            ContactsList.Add(new Contact { Name = "Finley", City = "Vancouver", Phone = "555-0106", ImageName = "Resources/f.png" });
            ContactsList.Add(new Contact { Name = "Gray", City = "Vancouver", Phone = "555-0107", ImageName = "Resources/g.png" });
            ContactsList.Add(new Contact { Name = "Harper", City = "Vancouver", Phone = "555-0108", ImageName = "Resources/h.png" });
            ContactsList.Add(new Contact { Name = "Jordan", City = "Vancouver", Phone = "555-0109", ImageName = "Resources/i.png" });
        }
    }

    /// <summary>
    /// A contact shown in the list. Each contact carries its own command, whose Execute passes its
    /// parameter on to PerformAction.
    /// </summary>
    public class Contact
    {
        public System.Windows.Input.ICommand CommandAction { get; set; }
        class ActionCommand : System.Windows.Input.ICommand
        {
            public bool CanExecute(object parameter)
            {
                // Returns true for any parameter, so the Choices flags alone decide what a click
                // does.
                return true;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                ListBox___FluidSample.PerformAction(parameter);
            }
        }
        public Contact()
        {
            CommandAction = new Contact.ActionCommand();
        }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string City { get; set; }
        public string ImageName { get; set; }
    }

    /// <summary>
    /// An ItemsControl that wraps every item, even a UIElement, in a new ContentControl, then takes
    /// the template and grid placement from the item. The grid cell only matters when the
    /// ItemsPanel is a Grid, as it is in the portfolio markup.
    /// </summary>
    public class LayoutManager : ItemsControl
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ContentControl();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return false;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ContentControl contentControl = (ContentControl)element;
            // Every item must be a VisualizingPart, or this cast throws.
            VisualizingPart visualizingPart = (VisualizingPart)item;
            // Templates are looked up in the application resources by TemplateName, not in this
            // control's own Resources.
            contentControl.Template = (ControlTemplate)Application.Current.Resources[visualizingPart.TemplateName];

            Grid.SetColumn(contentControl, visualizingPart.GridColumn);
            Grid.SetRow(contentControl, visualizingPart.GridRow);
            Grid.SetColumnSpan(contentControl, visualizingPart.ColumnSpan);
        }
    }

    public class Navigation : VisualizingPart
    {
        public string Label { get; set; }

        public NavigationCommand NavigationCommand { get; set; }

        public string Direction { get; set; }

        /// <summary>
        /// Reads and writes through NavigationCommand, so the command created in the constructor
        /// must exist before this is set.
        /// </summary>
        public ItemsControl NavigatedItemsControl { get { return NavigationCommand.IC; } set { NavigationCommand.IC = value; } }

        public Navigation()
        {
            NavigationCommand = new NavigationCommand();
        }
    }

    public class NavigationCommand : System.Windows.Input.ICommand
    {
        public ItemsControl IC { get; set; }
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Direction and Label are not read here: Next and Previous both remove the portfolio and
        /// refill it after 600 ms, replaying the same items.
        /// </summary>
        public void Execute(object parameter)
        {
            ListBox___FluidSample.RemovePortfolioItems(IC);
            ListBox___FluidSample.AddPortfolioItems(IC, 600);
        }
    }

    public class Title : VisualizingPart
    {
        public string TitleValue { get; set; }
        public Title()
        {
        }
    }

    public class VanityLine : VisualizingPart
    {
        public VanityLine()
        {
        }
    }

    /// <summary>
    /// Work samples are the parts the portfolio timers move one per 30 ms tick; every other part
    /// moves in a single step.
    /// </summary>
    public class WorkSample : VisualizingPart
    {
        public string Title { get; set; }
        public string ImageName { get; set; }
        public WorkSample()
        {
        }
    }
}
