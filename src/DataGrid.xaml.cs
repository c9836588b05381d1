/*
 * Code-behind for a tabbed demo page that drives several DataGrid scenarios from buttons, check
 * boxes and combo boxes, plus GetXamlCode, which returns a fixed XAML text for the sample
 * framework. On the star-column tab, lbColumns holds a null entry followed by the grid's columns;
 * its selection decides whether each edit changes one column or the grid-wide defaults, and the
 * grid's current cell moves that selection. The row-copy tab cycles ClipboardCopyMode and times
 * copy key presses by passing startTicks from a handler on the focused row to a handler on the
 * grid. The mouse-wheel and row-copy tabs can move their grid into and out of a new ScrollViewer.
 * The add-new-row tab wraps generated items in a NewItemListCollectionView kept in
 * _collectionView, and tracks the placeholder row through LoadingRow and UnloadingRow so its style
 * can follow a check box.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Browser;


namespace SilverlightControlDemoPage
{
    /// <summary>
    /// A simple sample illustrating the most basic use of the DataGrid
    /// </summary>
    public partial class DataGridSample : UserControl, ISampleContent
    {
        /// <summary>
        /// Counter for columns created by btnAddColumn_Click. It is incremented before use, so the
        /// first added column is headed "column1", the second "column2", and so on. It is never
        /// reset or lowered when columns are removed, so headers stay unique for the page's
        /// lifetime.
        /// </summary>
        private int columnsAdded = 0;
        /// <summary>
        /// Index into the three-step ClipboardCopyMode cycle run by toggleButton_Click: 0 is
        /// ExcludeHeader, 1 is IncludeHeader, 2 is None. It starts at 0, so the first click lands
        /// on 1 (IncludeHeader).
        /// </summary>
        private int position = 0;
        /// <summary>
        /// Row of dataGridForRowCopy that last received focus and a KeyDown handler in
        /// dataGridForRowCopy_CurrentCellChanged. Keeping it lets that method detach the handler
        /// from the old row before it attaches one to the new row, so no row holds more than one of
        /// these handlers.
        /// </summary>
        private DataGridRow currentRow;
        /// <summary>
        /// Tick count written by currentRow_KeyDown and read by dataGridForRowCopy_KeyDown; the
        /// difference, in 100-nanosecond ticks, is the time shown in timeText. It is zero until the
        /// row handler first runs.
        /// </summary>
        private long startTicks;
        /// <summary>
        /// Collection view bound to dataGridForAddNewRow. It stays null until
        /// btnGetItemsForAddNewRow_Click runs, which is why every grouping, sorting and
        /// placeholder-position handler tests it for null before use.
        /// </summary>
        private NewItemListCollectionView _collectionView;
        /// <summary>
        /// Realized row of dataGridForAddNewRow whose DataContext is exactly of type object, set by
        /// the LoadingRow handler and cleared by the UnloadingRow handler. Null means no such row
        /// is currently realized, so the placeholder style check box only records its choice in
        /// _useStyles.
        /// </summary>
        private DataGridRow _placeholderRow;
        /// <summary>
        /// Mirrors the placeholderStyleBox check box, so a placeholder row realized later by
        /// LoadingRow gets the same style the check box asks for, not only the row present when the
        /// box was clicked.
        /// </summary>
        private bool _useStyles;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataGridSample"/> class.
        /// </summary>
        public DataGridSample()
        {
            // Required to initialize variables
            InitializeComponent();

            // we also receive KeyDown events that were already marked as handled
            dataGridForRowCopy.AddHandler(DataGrid.KeyDownEvent, new KeyEventHandler(dataGridForRowCopy_KeyDown), true);

            // Every add or remove on the star-column grid's Columns rebuilds the lbColumns list,
            // so columns created or dropped by the add and remove buttons appear in or leave the
            // list box at once.
            dataGridForStartColumns.Columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(dataGridForStartColumns_ColumnsChanged);

        }


        /// <summary>
        /// This is a convenience method for the sample framework.
        /// </summary>
        /// <returns>String representation of the XAML.</returns>
        public string GetXamlCode()
        {
            // A verbatim string literal; XAML attributes in it use single quotes, which XAML
            // accepts, so the text needs no doubled double quotes. Nothing in this class parses or
            // checks the text; it is only returned.
            return
@"<UserControl
    x:Class='SilverlightControlDemoPage.DataGridSample'
    xmlns='http://schemas.microsoft.com/client/2007' 
    xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'
    xmlns:local='clr-namespace:SilverlightControlDemoPage'
    xmlns:Data='clr-namespace:System.Windows.Controls;assembly=System.Windows.Controls.Data'
    xmlns:controls='clr-namespace:System.Windows.Controls;assembly=System.Windows.Controls'
    xmlns:vsm='clr-namespace:System.Windows;assembly=System.Windows'
    xmlns:DataPrimitives='clr-namespace:System.Windows.Controls.Primitives;assembly=System.Windows.Controls.Data'
    >
    <Grid>
        <Grid.Resources>
            <local:DictionaryToStyleConverter x:Name='dictionaryToStyleConverter'/>
            <local:DataGridLengthUnitTypes x:Key='unitTypes'/>
            <local:FlowDirections x:Key='flowDirections'/>
            <local:ScrollBarVisibilities x:Key='scrollBarVisibilities'/>
            <local:DataGridHeadersVisibilities x:Key='dataGridHeadersVisibilities'/>
            <local:NewItemPlaceholderPositions x:Key='newItemPlaceholderPositions'/>
        </Grid.Resources>

        <controls:TabControl x:Name='tabControl' Margin='5' Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='tabControlStyle'}'>
            <!--Basic DataGrid Scenario -->
            <controls:TabItem Header='Basic DataGrid'>
                <Data:DataGrid Margin='5' 
                       RowDetailsVisibilityMode='VisibleWhenSelected' 
                       Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='dataGridStyle'}'>
                    <Data:DataGrid.ItemsSource>
                        <local:CustomerList/>
                    </Data:DataGrid.ItemsSource>
                    <Data:DataGrid.RowDetailsTemplate>
                        <DataTemplate>
                            <StackPanel Background='LightBlue'>
                                <StackPanel Orientation='Horizontal'>
                                    <TextBlock Text='I am a row detail!' Style='{StaticResource TextBlockMarginFiveBase}' FontSize='12'  />
                                    <Image Source='Resources/mixLogo.jpg' />
                                </StackPanel>
                                <StackPanel Orientation='Horizontal'>
                                    <TextBlock Text='Here is some data: ' Style='{StaticResource TextBlockMarginFiveBase}' FontSize='12' />
                                    <TextBlock Text='{Binding FirstName}' Style='{StaticResource TextBlockMarginFiveBase}' FontSize='12' />
                                    <TextBlock Text='{Binding LastName}'  Style='{StaticResource TextBlockMarginFiveBase}' FontSize='12'/>
                                </StackPanel>
                            </StackPanel>
                        </DataTemplate>
                    </Data:DataGrid.RowDetailsTemplate>
                </Data:DataGrid>
            </controls:TabItem>

            <!--Star Columns Scenario-->
            <controls:TabItem Header='Star Columns'>
                <Grid>
                    <Grid.RowDefinitions>
                        <RowDefinition Height='Auto'/>
                        <RowDefinition Height='Auto'/>
                        <RowDefinition/>
                    </Grid.RowDefinitions>
                    <Grid Grid.Row='0'>
                        <Grid>
                            <Grid.ColumnDefinitions>
                                <ColumnDefinition Width='Auto'/>
                                <ColumnDefinition/>
                            </Grid.ColumnDefinitions>

                            <StackPanel Width='300' Grid.Column='0'>
                                <StackPanel Orientation='Horizontal'>
                                    <TextBlock Text='Sample data count: ' TextAlignment='Right'
                                               Height='23' Margin='5'
                                               Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockStyle'}'/>
                                    <TextBox x:Name='txtItemsCountForStarColumns' Text='100' Height='23' Width='50' Margin='5'
                                             Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                                    <Button x:Name='btnGetItemsForStarColumns' Content='Get sample items' Click='btnGetItemsForStarColumns_Click'
                                            Height='23' Width='100' Margin='5'
                                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                                </StackPanel>
                                <StackPanel Orientation='Horizontal' HorizontalAlignment='Stretch'>
                                    <TextBlock Text='Column:' Width='90' TextAlignment='Right'
                                               Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockStyle'}'/>
                                    <ListBox x:Name='lbColumns' SelectionChanged='lbColumns_SelectionChanged' DisplayMemberPath='Header'
                                             Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='listBoxPageStyle'}'>
                                        <ListBox.ItemContainerStyle>
                                            <Style TargetType='ListBoxItem'>
                                                <Setter Property='Height' Value='20'/>
                                            </Style>
                                        </ListBox.ItemContainerStyle>
                                    </ListBox>
                                </StackPanel>
                            </StackPanel>

                            <StackPanel Grid.Column='1'>
                                <StackPanel Orientation='Horizontal' HorizontalAlignment='Right'>
                                    <Button x:Name='btnDGHeadersVisibility' HorizontalAlignment='Right' Content='Set DataGrid.HeadersVisibility = ' Click='btnDGHeadersVisibility_Click'
                                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                                    <ComboBox x:Name='cboDGHeadersVisibility'  Width='110' ItemsSource='{StaticResource dataGridHeadersVisibilities}' SelectedIndex='2'
                                              Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='comboBoxStyle'}'/>
                                </StackPanel>
                                <StackPanel Orientation='Horizontal' HorizontalAlignment='Right'>
                                    <Button x:Name='btnSetColumnWidth' HorizontalAlignment='Right' Content='Set Column.Width = ' Click='btnSetColumnWidth_Click'
                                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                                    <ComboBox x:Name='cboUnitType'  Width='110' ItemsSource='{StaticResource unitTypes}' SelectedIndex='0'
                                              Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='comboBoxStyle'}'/>
                                    <TextBox x:Name='txtValue' Width='100' Text='1'
                                             Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                                </StackPanel>
                                <StackPanel Orientation='Horizontal' HorizontalAlignment='Right'>
                                    <Button x:Name='btnMaxWidth' Content='Set Column.MaxWidth =' HorizontalContentAlignment='Right' Click='btnMaxWidth_Click'
                                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                                    <TextBox x:Name='txtMaxWidth' Width='100'
                                             Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                                </StackPanel>
                                <StackPanel Orientation='Horizontal' HorizontalAlignment='Right'>
                                    <Button x:Name='btnMinWidth' Content='Set Column.MinWidth = ' HorizontalContentAlignment='Right' Click='btnMinWidth_Click'
                                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                                    <TextBox x:Name='txtMinWidth' Width='100' 
                                             Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                                </StackPanel>
                                <StackPanel Orientation='Horizontal' HorizontalAlignment='Right'>
                                    <Button x:Name='btnAddColumn' Click='btnAddColumn_Click' Content='Add new column with DisplayIndex = '
                                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                                    <TextBox x:Name='txtAddColumn' Text='0' Width='100' HorizontalContentAlignment='Right'
                                             Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                                </StackPanel>
                                <StackPanel Orientation='Horizontal' HorizontalAlignment='Right'>
                                    <Button x:Name='btnRemoveColumn' Click='btnRemoveColumn_Click' Content='Remove column with DisplayIndex = '
                                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                                    <TextBox x:Name='txtRemoveColumn' Text='0' Width='100' HorizontalContentAlignment='Right'
                                             Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                                </StackPanel>
                                <StackPanel Orientation='Horizontal' HorizontalAlignment='Right'>
                                    <Button x:Name='btnFrozen' Click='btnFrozen_Click' Content='Set FrozenColumnCount = '
                                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                                    <TextBox x:Name='txtFrozenColumn' Width='100' Text='0' HorizontalContentAlignment='Right'
                                             Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                                </StackPanel>
                                <StackPanel Visibility='Visible' Orientation='Horizontal' HorizontalAlignment='Right'>
                                    <Button x:Name='btnFlowDirection' Click='btnFlowDirection_Click' Content='Toggle FlowDirection = '
                                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                                    <TextBox x:Name='txtFlowDirection' Width='100' Text='LeftToRight' HorizontalContentAlignment='Right'
                                             Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                                </StackPanel>
                                <CheckBox x:Name='cbCanUserResize' FlowDirection='RightToLeft' HorizontalAlignment='Right' Width='110' Content='CanUserResize' Click='cbCanUserResize_Click'
                                          Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='toggleButtonStyle'}'/>
                                <CheckBox x:Name='cbVisibility' FlowDirection='RightToLeft' HorizontalAlignment='Right' Width='110' Content='Visible' Click='cbVisibility_Click'
                                          Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='toggleButtonStyle'}'/>
                            </StackPanel>
                        </Grid>
                    </Grid>
                    <Grid Grid.Row='1' Margin='25,0,0,0'>
                        <Grid.RowDefinitions>
                            <RowDefinition Height='Auto'/>
                            <RowDefinition Height='100'/>
                        </Grid.RowDefinitions>
                        <Button Content='Print column summary' Click='Print_Button_Click'  Visibility='Visible'/>
                        <TextBox x:Name='printTextBox' Visibility='Visible' Grid.Row='1'/>
                    </Grid>
                    <Grid Grid.Row='2' Margin='0,25,0,0' x:Name='grid'>
                        <Grid.ColumnDefinitions>
                            <ColumnDefinition />
                            <ColumnDefinition Width='Auto'/>
                        </Grid.ColumnDefinitions>
                        <Data:DataGrid Grid.Column='0' AutoGenerateColumns='False' x:Name='dataGridForStartColumns' FlowDirection='LeftToRight'
                                       Height='500' MaxHeight='500'
                                       Loaded='dataGridForStartColumns_Loaded'
                                       CurrentCellChanged='dataGridForStartColumns_CurrentCellChanged'
                                       Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='dataGridStyle'}'>
                            <Data:DataGrid.Columns>
                                <Data:DataGridTextColumn Header='FirstName' Binding='{Binding FirstName}' Width='200'/>
                                <Data:DataGridTextColumn Header='LastName' Binding='{Binding LastName}' Width='2*'/>
                                <Data:DataGridTextColumn Header='FullAddress' Binding='{Binding FullAddress}' Width='2*'/>
                                <Data:DataGridTextColumn Header='RenewalDate' Binding='{Binding RenewalDate}' Width='Auto'/>
                                <Data:DataGridCheckBoxColumn Header='IsRegistered' Binding='{Binding IsRegistered}' Width='*'/>
                                <Data:DataGridTextColumn Header='Rating' Binding='{Binding Rating}' Width='100'/>
                            </Data:DataGrid.Columns>
                        </Data:DataGrid>
                        <controls:GridSplitter Grid.Column='1' HorizontalAlignment='Left' VerticalAlignment='Stretch' Width='2' Background='LightGray'/>
                    </Grid>
                </Grid>
            </controls:TabItem>

            <!--Star Columns - Infinite Scenario-->
            <controls:TabItem Header='Star Columns - Infinite'>
                <Grid Height='300'>
                    <Canvas>
                        <TextBlock Canvas.Left='10' Canvas.Top='10'
                               Text='Test Column's Width is: ' Width='120' Height='23' Margin='5' TextAlignment='Right'
                               Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockStyle'}'/>
                        <TextBlock x:Name='tbDisplayWidthOfDG' Canvas.Left='140' Canvas.Top='10'
                               Width='100' Height='23' Margin='5'
                               Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockStyle'}'/>
                        <Data:DataGrid x:Name='dataGridForAnyStarColumnsShouldBe10000PixelsWide' Canvas.Left='10' Canvas.Top='45' Height='100'
                                   AutoGenerateColumns='False' Loaded='dataGridForAnyStarColumnsShouldBe10000PixelsWide_Loaded'
                                   Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='dataGridStyle'}'>
                            <Data:DataGrid.Columns>
                                <Data:DataGridTextColumn x:Name='dataGridTextColumn' Header='Test Column' Width='*'/>
                            </Data:DataGrid.Columns>
                        </Data:DataGrid>
                    </Canvas>
                </Grid>
            </controls:TabItem>

            <!--Row Copy Scenario -->
            <controls:TabItem Header='Row Copy'>
                <Grid x:Name='panelRowCopy'>
                    <Grid.RowDefinitions>
                        <RowDefinition Height='Auto'/>
                        <RowDefinition Height='Auto'/>
                        <RowDefinition/>
                    </Grid.RowDefinitions>
                    <Grid.ColumnDefinitions>
                        <ColumnDefinition Width='2*'/>
                        <ColumnDefinition/>
                        <ColumnDefinition/>
                    </Grid.ColumnDefinitions>
                    <StackPanel Grid.Row='0' Grid.Column='0'>
                        <StackPanel Orientation='Horizontal'>
                            <TextBlock Text='Sample data count: ' TextAlignment='Right'
                                   Height='23' Margin='5'
                                   Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockStyle'}'/>
                            <TextBox x:Name='txtItemsCountForRowCopy' Text='100' Height='23' Width='50' Margin='5'
                                 Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                            <Button x:Name='btnGetItemsForRowCopy' Content='Get sample items' Click='btnGetItemsForRowCopy_Click'
                                Height='23' Width='100' Margin='5'
                                Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                        </StackPanel>
                        <Button x:Name='btnPutDataGridIntoScrollViewerForRowCopy' Content='Put DataGrid Into ScrollViewer' Click='btnPutDataGridIntoScrollViewerForRowCopy_Click'
                                        Height='23' Margin='5'
                                        Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    </StackPanel>
                    <StackPanel Grid.Row='0' Grid.Column='1' Grid.ColumnSpan='2'>
                        <CheckBox x:Name='cbIsHandledSetToTrue' IsThreeState='False' Margin='5' Height='23'
                              Content='Is Handled Set To True While Handling KeyEvent'
                              Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='toggleButtonStyle'}'/>
                        <Button x:Name='btnSetSelectedColumnAsLastNameClipboardContentBinding' Height='23' Margin='5'
                                Content='Set ClipboardContentBinding For LastName (Selected Column)' Click='btnSetSelectedColumnAsLastNameClipboardContentBinding_Click'
                                Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    </StackPanel>
                    <Data:DataGrid x:Name='dataGridForRowCopy' Grid.Row='1' Grid.RowSpan='2' Grid.Column='0'
                                   AutoGenerateColumns='False' CurrentCellChanged='dataGridForRowCopy_CurrentCellChanged'
                                   Height='500' MaxHeight='500'
                                   ScrollViewer.HorizontalScrollBarVisibility='Auto' ScrollViewer.VerticalScrollBarVisibility='Auto'
                                   Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='dataGridStyle'}'>
                        <Data:DataGrid.Columns>
                            <Data:DataGridTextColumn Header='FirstName' Binding='{Binding FirstName}' Width='Auto'/>
                            <Data:DataGridTextColumn Header='LastName' Binding='{Binding LastName}' ClipboardContentBinding='{Binding FullAddress}' Width='Auto'/>
                            <Data:DataGridTextColumn Header='FullAddress' Binding='{Binding FullAddress}' Width='Auto'/>
                            <Data:DataGridTextColumn Header='RenewalDate' Binding='{Binding RenewalDate}' Width='Auto'/>
                            <Data:DataGridCheckBoxColumn Header='IsRegistered' Binding='{Binding IsRegistered}' Width='Auto'/>
                            <Data:DataGridTextColumn Header='Rating' Binding='{Binding Rating}' Width='Auto'/>
                        </Data:DataGrid.Columns>
                    </Data:DataGrid>
                    <Button x:Name='toggleButton' Grid.Row='1' Grid.Column='1' Content='ClipboardCopyMode = ExcludeHeader' Click='toggleButton_Click'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    <TextBox x:Name='timeText' Grid.Row='1' Grid.Column='2'
                             Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                    <TextBox x:Name='txtOutput' Grid.Row='2' Grid.Column='1' Grid.ColumnSpan='2'
                             VerticalScrollBarVisibility='Visible' HorizontalScrollBarVisibility='Visible' 
                             AcceptsReturn='True' Height='480'
                             Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                </Grid>
            </controls:TabItem>

            <!--MouseWheel Senario-->
            <controls:TabItem Header='MouseWheel'>
                <Grid x:Name='panelMouseWheel'>
                    <Grid.RowDefinitions>
                        <RowDefinition Height='Auto'/>
                        <RowDefinition/>
                    </Grid.RowDefinitions>

                    <Grid Grid.Row='0'>
                        <Grid.ColumnDefinitions>
                            <ColumnDefinition Width='Auto'/>
                            <ColumnDefinition Width='Auto'/>
                        </Grid.ColumnDefinitions>
                        <Grid Grid.Column='0'>
                            <Grid.RowDefinitions>
                                <RowDefinition Height='Auto'/>
                                <RowDefinition Height='Auto'/>
                            </Grid.RowDefinitions>
                            <StackPanel Orientation='Horizontal' Grid.Row='0'>
                                <TextBlock Text='Sample data count: ' TextAlignment='Right'
                                           Height='23' Margin='5'
                                           Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockStyle'}'/>
                                <TextBox x:Name='txtItemsCountForMouseWheel' Text='100' Height='23' Width='50' Margin='5'
                                         Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                                <Button x:Name='btnGetItemsForMouseWheel' Content='Get sample items' Click='btnGetItemsForMouseWheel_Click'
                                        Height='23' Width='100' Margin='5'
                                        Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                            </StackPanel>
                            <Button x:Name='btnPutDataGridIntoScrollViewer' Content='Put DataGrid Into ScrollViewer' Click='btnPutDataGridIntoScrollViewer_Click'
                                    Height='23' Margin='5' Grid.Row='1'
                                    Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                        </Grid>


                        <StackPanel Grid.Column='1'>
                            <StackPanel Orientation='Horizontal'>
                                <Button x:Name='btnSetFlowDirection' Content='Set FlowDirection' Click='btnSetFlowDirection_Click'
                                        Height='23' Width='200' Margin='5'
                                        Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                                <ComboBox x:Name='cboFlowDirection' Height='23'  Width='110' ItemsSource='{StaticResource flowDirections}' SelectedIndex='0'
                                          Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='comboBoxStyle'}'/>
                            </StackPanel>
                            <StackPanel Orientation='Horizontal'>
                                <Button x:Name='btnSetVerticalScrollbar' Content='Set Vertical Scrollbar' Click='btnSetVerticalScrollbar_Click'
                                        Height='23' Width='200' Margin='5'
                                        Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                                <ComboBox x:Name='cboScrollBarVisibilities' Height='23'  Width='110' ItemsSource='{StaticResource scrollBarVisibilities}' SelectedIndex='0'
                                          Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='comboBoxStyle'}'/>
                            </StackPanel>
                        </StackPanel>
                    </Grid>

                    <Data:DataGrid x:Name='dataGridForMouseWheel' Grid.Row='1'
                                   Height='500' MaxHeight='500'
                                   Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='dataGridStyle'}'
                                   LoadingRowDetails='dataGridForMouseWheel_LoadingRowDetails'>
                        <Data:DataGrid.RowDetailsTemplate>
                            <DataTemplate>
                                <Data:DataGrid Width='200' Height='200'/>
                            </DataTemplate>
                        </Data:DataGrid.RowDetailsTemplate>
                    </Data:DataGrid>
                </Grid>
            </controls:TabItem>

            <!--Add New Row Senario-->
            <controls:TabItem Header='Add New Row'>
                <Grid x:Name='panelAddNewRow'>
                    <Grid.Resources>
                        <Style TargetType='Data:DataGridRow' x:Key='placeholderRowStyle'>
                            <Setter Property='IsTabStop' Value='False' />
                            <Setter Property='Template'>
                                <Setter.Value>
                                    <ControlTemplate TargetType='Data:DataGridRow'>
                                        <DataPrimitives:DataGridFrozenGrid Name='Root'>
                                            <vsm:VisualStateManager.VisualStateGroups>
                                                <vsm:VisualStateGroup x:Name='CommonStates'>
                                                    <vsm:VisualState x:Name='Normal'/>
                                                    <vsm:VisualState x:Name='NormalAlternatingRow'>
                                                        <Storyboard>
                                                            <DoubleAnimation Storyboard.TargetName='BackgroundRectangle' Storyboard.TargetProperty='Opacity' Duration='0' To='0'/>
                                                        </Storyboard>
                                                    </vsm:VisualState>
                                                    <vsm:VisualState x:Name='MouseOver'>
                                                        <Storyboard>
                                                            <DoubleAnimation Storyboard.TargetName='BackgroundRectangle' Storyboard.TargetProperty='Opacity' Duration='0' To='.5'/>
                                                        </Storyboard>
                                                    </vsm:VisualState>
                                                    <vsm:VisualState x:Name='NormalSelected'>
                                                        <Storyboard>
                                                            <DoubleAnimation Storyboard.TargetName='BackgroundRectangle' Storyboard.TargetProperty='Opacity' Duration='0' To='1'/>
                                                        </Storyboard>
                                                    </vsm:VisualState>
                                                    <vsm:VisualState x:Name='MouseOverSelected'>
                                                        <Storyboard>
                                                            <DoubleAnimation Storyboard.TargetName='BackgroundRectangle' Storyboard.TargetProperty='Opacity' Duration='0' To='1'/>
                                                        </Storyboard>
                                                    </vsm:VisualState>
                                                    <vsm:VisualState x:Name='UnfocusedSelected'>
                                                        <Storyboard>
                                                            <DoubleAnimation Storyboard.TargetName='BackgroundRectangle' Storyboard.TargetProperty='Opacity' Duration='0' To='1'/>
                                                            <ColorAnimation Duration='0' Storyboard.TargetName='BackgroundRectangle' Storyboard.TargetProperty='(Fill).Color' To='#FFE1E7EC'/>
                                                        </Storyboard>
                                                    </vsm:VisualState>
                                                </vsm:VisualStateGroup>
                                                <vsm:VisualStateGroup x:Name='ValidationStates'>
                                                    <vsm:VisualState x:Name='Valid'/>
                                                    <vsm:VisualState x:Name='Invalid'>
                                                        <Storyboard>
                                                            <ObjectAnimationUsingKeyFrames Duration='0' Storyboard.TargetName='BackgroundRectangle' Storyboard.TargetProperty='Visibility'>
                                                                <DiscreteObjectKeyFrame KeyTime='0' Value='Collapsed'/>
                                                            </ObjectAnimationUsingKeyFrames>
                                                            <DoubleAnimation Storyboard.TargetName='InvalidVisualElement' Storyboard.TargetProperty='Opacity' Duration='0' To='1'/>
                                                        </Storyboard>
                                                    </vsm:VisualState>
                                                </vsm:VisualStateGroup>
                                            </vsm:VisualStateManager.VisualStateGroups>
                                            <Grid.RowDefinitions>
                                                <RowDefinition/>
                                                <RowDefinition Height='Auto'/>
                                                <RowDefinition Height='Auto'/>
                                            </Grid.RowDefinitions>
                                            <Grid.ColumnDefinitions>
                                                <ColumnDefinition Width='Auto' />
                                                <ColumnDefinition/>
                                            </Grid.ColumnDefinitions>

                                            <Grid.Resources>
                                                <Storyboard x:Key='DetailsVisibleTransition'>
                                                    <DoubleAnimation Storyboard.TargetName='DetailsPresenter' Storyboard.TargetProperty='ContentHeight' Duration='00:00:0.1' />
                                                </Storyboard>
                                            </Grid.Resources>

                                            <Rectangle x:Name='BackgroundRectangle' Grid.RowSpan='2' Grid.ColumnSpan='2' Opacity='0' Fill='#FFBADDE9'/>
                                            <Rectangle x:Name='InvalidVisualElement' Grid.RowSpan='2' Grid.ColumnSpan='2' Opacity='0' Fill='#FFF7D8DB'/>

                                            <DataPrimitives:DataGridRowHeader Grid.RowSpan='3' Name='RowHeader' DataPrimitives:DataGridFrozenGrid.IsFrozen='True' />
                                            <DataPrimitives:DataGridCellsPresenter Grid.Column='1' Name='CellsPresenter' DataPrimitives:DataGridFrozenGrid.IsFrozen='True' />
                                            <Grid DataPrimitives:DataGridFrozenGrid.IsFrozen='True' Margin='1' Grid.Column='1' IsHitTestVisible='False'>
                                                <Grid.Background>
                                                    <LinearGradientBrush>
                                                        <GradientStop Color='White' Offset='0'/>
                                                        <GradientStop Color='Transparent' Offset='.5'/>
                                                    </LinearGradientBrush>
                                                </Grid.Background>
                                                <TextBlock Text='add new item...' Foreground='Gray' IsHitTestVisible='False' VerticalAlignment='Center' HorizontalAlignment='Left' Margin='3' />
                                            </Grid>
                                            <DataPrimitives:DataGridDetailsPresenter Grid.Row='1' Grid.Column='1' Name='DetailsPresenter' />
                                            <Rectangle Grid.Row='2' Grid.Column='1' Name='BottomGridLine' HorizontalAlignment='Stretch' Height='1' />
                                        </DataPrimitives:DataGridFrozenGrid>
                                    </ControlTemplate>
                                </Setter.Value>
                            </Setter>
                        </Style>
                    </Grid.Resources>
                    <Grid.RowDefinitions>
                        <RowDefinition Height='Auto'/>
                        <RowDefinition/>
                    </Grid.RowDefinitions>
                    <StackPanel x:Name='panelForCheckBoxes' Margin='10,10,10,0'>
                        <StackPanel Orientation='Horizontal'>
                            <TextBlock Text='Sample data count: ' TextAlignment='Right'
                                   Height='23' Margin='5'
                                   Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockStyle'}'/>
                            <TextBox x:Name='txtItemsCountForAddNewRow' Text='20' Height='23' Width='50' Margin='5'
                                 Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                            <Button x:Name='btnGetItemsForAddNewRow' Content='Get sample items' Click='btnGetItemsForAddNewRow_Click'
                                Height='23' Width='100' Margin='5'
                                Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                        </StackPanel>
                        <StackPanel Orientation='Horizontal'>
                            <Button x:Name='btnSetNewItemPlaceholderPosition' Content='Set NewItemPlaceholderPosition = ' Click='btnSetNewItemPlaceholderPosition_Click'
                                        Height='23' Width='200' Margin='5' IsEnabled='False'
                                        Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                            <ComboBox x:Name='cboNewItemPlaceholderPositions' Height='23' Width='110' IsEnabled='False' ItemsSource='{StaticResource newItemPlaceholderPositions}' SelectedIndex='0'
                                          Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='comboBoxStyle'}'/>
                        </StackPanel>
                        <CheckBox x:Name='groupingBox' IsEnabled='False' Content='Grouping (PositiveInt) (NOTE: DON'T check this if there are valication errors.)' Checked='groupingBox_Checked' Unchecked='groupingBox_Unchecked'
                                  Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='toggleButtonStyle'}'/>
                        <CheckBox x:Name='sortingBox' IsEnabled='False' Content='Sorting (LowercaseString Descending) (NOTE: DON'T check this if there are valication errors.)' Checked='sortingBox_Checked' Unchecked='sortingBox_Unchecked'
                                  Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='toggleButtonStyle'}'/>
                        <CheckBox x:Name='isReadOnlyBox' IsEnabled='False' Content='IsReadOnly' IsChecked='{Binding IsReadOnly, Mode=TwoWay, ElementName=dataGridForAddNewRow}'
                                  Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='toggleButtonStyle'}'/>
                        <CheckBox x:Name='placeholderStyleBox' IsEnabled='False' Content='PlaceholderStyle' Checked='placeholderStyleBox_Checked' Unchecked='placeholderStyleBox_Unchecked'
                                  Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='toggleButtonStyle'}'/>
                        <CheckBox x:Name='detailsBox' IsEnabled='False' Content='RowDetailsVisibility' Checked='detailsBox_Checked' Unchecked='detailsBox_Unchecked'/>
                    </StackPanel>
                    <Data:DataGrid x:Name='dataGridForAddNewRow' Grid.Row='1' AutoGenerateColumns='False' RowDetailsVisibilityMode='Collapsed' Margin='10'
                                   Height='500' MaxHeight='500' LoadingRow='dataGridForAddNewRow_LoadingRow' UnloadingRow='dataGridForAddNewRow_UnloadingRow'
                                   Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='dataGridStyle'}'>
                        <Data:DataGrid.RowDetailsTemplate>
                            <DataTemplate>
                                <StackPanel Orientation='Horizontal' Background='LightSeaGreen'>
                                    <TextBlock Text='Item: LowercaseString = ' Style='{StaticResource TextBlockMarginFiveBase}'/>
                                    <TextBlock Text='{Binding LowercaseString}' Style='{StaticResource TextBlockMarginFiveBase}'/>
                                    <TextBlock Text=', UppercaseString = ' Style='{StaticResource TextBlockMarginFiveBase}'/>
                                    <TextBlock Text='{Binding UppercaseString}' Style='{StaticResource TextBlockMarginFiveBase}'/>
                                    <TextBlock Text=', PositiveInt = ' Style='{StaticResource TextBlockMarginFiveBase}'/>
                                    <TextBlock Text='{Binding PositiveInt}' Style='{StaticResource TextBlockMarginFiveBase}'/>
                                    <TextBlock Text=', NegativeInt = ' Style='{StaticResource TextBlockMarginFiveBase}'/>
                                    <TextBlock Text='{Binding NegativeInt}' Style='{StaticResource TextBlockMarginFiveBase}'/>
                                </StackPanel>
                            </DataTemplate>
                        </Data:DataGrid.RowDetailsTemplate>
                        <Data:DataGrid.Columns>
                            <Data:DataGridTextColumn Header='Lowercase' Binding='{Binding LowercaseString}' Width='2*'/>
                            <Data:DataGridTextColumn Header='Uppercase' Binding='{Binding UppercaseString}' Width='2*'/>
                            <Data:DataGridTextColumn Header='Positive' Binding='{Binding PositiveInt}' Width='*'/>
                            <Data:DataGridTextColumn Header='Negative' Binding='{Binding NegativeInt}' Width='*'/>
                        </Data:DataGrid.Columns>
                    </Data:DataGrid>
                </Grid>
            </controls:TabItem>
        </controls:TabControl>
    </Grid>
</UserControl>";
        }

        /// <summary>
        /// The list box is first filled here, once the grid is loaded, rather than in the
        /// constructor; the constructor only subscribes to later column changes.
        /// </summary>
        private void dataGridForStartColumns_Loaded(object sender, RoutedEventArgs e)
        {
            // Rebuilds lbColumns from the current Columns collection, including the leading null
            // entry that stands for the whole grid.
            RefreshDataGridColumnsToListBox();
        }

        /// <summary>
        /// Subscribed in the constructor, it fires on every change to the Columns collection,
        /// including those made by btnAddColumn_Click and btnRemoveColumn_Click.
        /// </summary>
        private void dataGridForStartColumns_ColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The list is rebuilt from scratch as a new List instance each time rather than
            // patched, so its order always matches the Columns collection order.
            RefreshDataGridColumnsToListBox();
        }

        /// <summary>
        /// Keeps the list box in step with the grid: clicking a cell selects that cell's column in
        /// lbColumns, which in turn refreshes the editor controls through
        /// lbColumns_SelectionChanged.
        /// </summary>
        private void dataGridForStartColumns_CurrentCellChanged(object sender, EventArgs e)
        {
            // When no cell is current, CurrentColumn is null; the list box selection is then left
            // as it is rather than being moved to the null "whole grid" entry.
            if (dataGridForStartColumns.CurrentColumn != null)
            {
                // Works because lbColumns holds the very DataGridColumn objects from the grid's
                // Columns collection, so the same reference is found among its items.
                lbColumns.SelectedItem = dataGridForStartColumns.CurrentColumn;
            }
        }

        /// <summary>
        /// Copies the settings of the chosen target into the editor controls so the edit buttons
        /// start from current values: a real column shows its own width, limits, resize flag and
        /// visibility, while the leading null entry shows the grid-wide defaults.
        /// </summary>
        private void lbColumns_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The as cast yields null both for the leading null entry and for no selection at all;
            // both cases take the grid-wide branch below.
            DataGridColumn col = lbColumns.SelectedItem as DataGridColumn;
            if (col != null)
            {
                // Width is split into unit type and numeric value; for example a column declared
                // with Width 2* shows Star in the combo box and 2 in txtValue, the same pair
                // btnSetColumnWidth_Click turns back into a DataGridLength.
                cboUnitType.SelectedItem = col.Width.UnitType;
                // For Auto width the unit type alone defines the width; Value is still shown and
                // will be passed back unchanged if the set button is clicked.
                txtValue.Text = col.Width.Value.ToString();
                txtMinWidth.Text = col.MinWidth.ToString();
                txtMaxWidth.Text = col.MaxWidth.ToString();
                // CanUserResize is a plain bool, so the check box ends in either checked or
                // unchecked, never indeterminate.
                cbCanUserResize.IsChecked = col.CanUserResize;
                // Any Visibility other than Visible, i.e. Collapsed, leaves the box unchecked.
                cbVisibility.IsChecked = col.Visibility == System.Windows.Visibility.Visible;

            }
            else
            {
                //no column selected: show the DataGrid's settings
                cboUnitType.SelectedItem = dataGridForStartColumns.ColumnWidth.UnitType;
                // Same split as for a single column, applied to the grid's default ColumnWidth.
                txtValue.Text = dataGridForStartColumns.ColumnWidth.Value.ToString();
                // Grid-wide counterparts of the column limits, edited by the MinWidth and MaxWidth
                // buttons when the null entry is selected.
                txtMinWidth.Text = dataGridForStartColumns.MinColumnWidth.ToString();
                // Shown as text via ToString, so whatever the grid default is, it appears in its
                // plain numeric or symbolic string form.
                txtMaxWidth.Text = dataGridForStartColumns.MaxColumnWidth.ToString();
                // Grid-wide resize switch, the value cbCanUserResize_Click writes when no column
                // is selected.
                cbCanUserResize.IsChecked = dataGridForStartColumns.CanUserResizeColumns;
                // Shows the visibility of the whole grid, which cbVisibility_Click never changes;
                // that handler acts only on a selected column.
                cbVisibility.IsChecked = dataGridForStartColumns.Visibility == System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Applies the width typed in txtValue with the unit chosen in cboUnitType, and the resize
        /// check box, to the selected column or to the grid defaults. Example: value "2" with unit
        /// Star gives a 2* width; an empty value leaves the width alone and only the resize setting
        /// is applied.
        /// </summary>
        private void btnSetColumnWidth_Click(object sender, RoutedEventArgs e)
        {
            // Trim lets "  2 " count as "2" and lets a field of spaces count as empty.
            string txt = txtValue.Text.Trim();
            // IsChecked is a nullable bool; the resize setting is applied only when it holds a
            // value, so an indeterminate box leaves CanUserResize untouched.
            bool settingCanUserResize = cbCanUserResize.IsChecked != null;
            // NaN marks "no width entered"; text that is not a number makes double.Parse throw a
            // FormatException instead of reaching the NaN path.
            double dbl = string.IsNullOrEmpty(txt) ? double.NaN : double.Parse(txt);
            // The combo box items are unboxed straight to DataGridLengthUnitType, so this relies
            // on it listing values of that enum.
            DataGridLengthUnitType unitType = (DataGridLengthUnitType)cboUnitType.SelectedItem;
            // Null here means the leading null entry (or no selection) is chosen, which sends
            // every change to the grid-wide properties.
            DataGridColumn col = lbColumns.SelectedItem as DataGridColumn;
            if (col != null)
            {
                // Width and resize are applied independently, so one click can change either or
                // both.
                if (!double.IsNaN(dbl))
                {
                    // The DataGridLength is built from the number and unit together; for example
                    // 200 with Pixel gives a fixed 200-pixel width.
                    col.Width = new DataGridLength(dbl, unitType);
                }
                if (settingCanUserResize)
                {
                    // Value is read only after settingCanUserResize confirmed that IsChecked is
                    // not null.
                    col.CanUserResize = cbCanUserResize.IsChecked.Value;
                }
            }
            else
            {
                // Grid-wide branch: the same rules apply, but to ColumnWidth and
                // CanUserResizeColumns.
                if (!double.IsNaN(dbl))
                {
                    // Becomes the default width for the grid's columns.
                    dataGridForStartColumns.ColumnWidth = new DataGridLength(dbl, unitType);
                }
                if (settingCanUserResize)
                {
                    // Grid-wide resize switch; the per-column setting is not touched here.
                    dataGridForStartColumns.CanUserResizeColumns = cbCanUserResize.IsChecked.Value;
                }
            }
        }

        /// <summary>
        /// Sets MaxWidth on the selected column, or MaxColumnWidth on the grid when the null entry
        /// is selected. Example: "300" caps the target at 300 pixels.
        /// </summary>
        private void btnMaxWidth_Click(object sender, RoutedEventArgs e)
        {
            string txt = txtMaxWidth.Text.Trim();
            // Only plain digit strings get through, so "300" is accepted while "300.5", "-1" or
            // any text with spaces inside makes the click do nothing.
            if (string.IsNullOrEmpty(txt) || !CheckAllCharsDigit(txt))
            {
                return;
            }
            // The target is chosen only after the text passes, so an invalid entry changes nothing
            // at all.
            DataGridColumn col = lbColumns.SelectedItem as DataGridColumn;
            if (col != null)
            {
                // double.Parse on a digit-only string yields a whole, non-negative number.
                col.MaxWidth = double.Parse(txt);
            }
            else
            {
                // Grid-wide maximum, applied when no single column is chosen.
                dataGridForStartColumns.MaxColumnWidth = double.Parse(txt);
            }
        }

        /// <summary>
        /// Same pattern as btnMaxWidth_Click, for the lower width limit: selected column's
        /// MinWidth, otherwise the grid's MinColumnWidth.
        /// </summary>
        private void btnMinWidth_Click(object sender, RoutedEventArgs e)
        {
            string txt = txtMinWidth.Text.Trim();
            // Empty or non-digit text (decimal point, sign, letters) makes the click do nothing.
            if (string.IsNullOrEmpty(txt) || !CheckAllCharsDigit(txt))
            {
                return;
            }
            // Null selection selects the grid-wide branch.
            DataGridColumn col = lbColumns.SelectedItem as DataGridColumn;
            if (col != null)
            {
                // Digit-only text parses to a whole, non-negative width.
                col.MinWidth = double.Parse(txt);
            }
            else
            {
                // Grid-wide minimum.
                dataGridForStartColumns.MinColumnWidth = double.Parse(txt);
            }
        }

        /// <summary>
        /// Creates a text column bound to FirstName at the display position typed in txtAddColumn,
        /// with an optional width from txtValue in the unit from cboUnitType. Example: position
        /// "0", value "1", unit Star gives a header "column1" shown leftmost with width 1*.
        /// </summary>
        private void btnAddColumn_Click(object sender, RoutedEventArgs e)
        {
            string txt = txtAddColumn.Text.Trim();
            // Position must be digits only; a digit string too large for an int still passes here
            // and int.Parse then throws an OverflowException.
            if (string.IsNullOrEmpty(txt) || !CheckAllCharsDigit(txt))
            {
                return;
            }
            // DisplayIndex is the on-screen position, counted from zero.
            int displayIndex = int.Parse(txt);
            // The width field is shared with the Set Column.Width editor, so whatever it shows for
            // the selected column becomes the new column's width.
            string widthText=txtValue.Text.Trim();
            
            // Every added column binds FirstName, so new columns repeat the first-name data under
            // their own header.
            DataGridTextColumn textColumn =new DataGridTextColumn()
                {
                    Header="column" + (++columnsAdded).ToString(),
                    Binding = new Binding("FirstName"),
                    DisplayIndex = displayIndex
                };
            // A width is applied only when txtValue holds digits only, so "1.5" or an empty field
            // leaves the column at the grid's default width.
            if(!string.IsNullOrEmpty(widthText)&&CheckAllCharsDigit(widthText))
            {
                // Example: "150" with unit Pixel gives a fixed 150-pixel column; with unit Star it
                // gives 150*.
                textColumn.Width = new DataGridLength(double.Parse(widthText),(DataGridLengthUnitType)cboUnitType.SelectedItem);
            }
            // Adding fires the Columns change handler from the constructor, which rebuilds
            // lbColumns so the new column can be selected.
            dataGridForStartColumns.Columns.Add(textColumn);
        }

        /// <summary>
        /// Removes the column currently shown at the typed display position. Example: after a user
        /// drags columns around, "0" removes whichever column is leftmost, not the first one in the
        /// collection.
        /// </summary>
        private void btnRemoveColumn_Click(object sender, RoutedEventArgs e)
        {
            string txt = txtRemoveColumn.Text.Trim();
            // Only digit strings are accepted; anything else makes the click do nothing.
            if (string.IsNullOrEmpty(txt) || !CheckAllCharsDigit(txt))
            {
                return;
            }
            // Display position to match, counted from zero.
            int displayIndex = int.Parse(txt);
            DataGridColumn column = null;
            // The search goes by DisplayIndex rather than collection index because the two differ
            // once columns are reordered or added with an explicit DisplayIndex.
            foreach (DataGridColumn col in dataGridForStartColumns.Columns)
            {
                // Stops at the first match; display indices are distinct, so at most one column
                // matches.
                if (col.DisplayIndex == displayIndex)
                {
                    column = col;
                    break;
                }
            }
            // A position with no column, such as 99 on a six-column grid, leaves the grid
            // unchanged.
            if (column != null)
            {
                // Removing fires the Columns change handler, which rebuilds lbColumns without the
                // removed column.
                dataGridForStartColumns.Columns.Remove(column);
            }
        }

        /// <summary>
        /// Empty text sets FrozenColumnCount to 0. There is no digit check here: int.Parse accepts
        /// surrounding spaces and a sign, so " 2 " freezes two columns, "-1" is passed to the grid
        /// as is, and letters throw a FormatException.
        /// </summary>
        private void btnFrozen_Click(object sender, RoutedEventArgs e)
        {
            // The emptiness test uses the trimmed text while int.Parse gets the raw text, which it
            // tolerates because leading and trailing white space is allowed by default.
            dataGridForStartColumns.FrozenColumnCount = string.IsNullOrEmpty(txtFrozenColumn.Text.Trim()) ? 0 : int.Parse(txtFrozenColumn.Text);
        }

        /// <summary>
        /// Flips the star-column grid between left-to-right and right-to-left and shows the new
        /// value.
        /// </summary>
        private void btnFlowDirection_Click(object sender, RoutedEventArgs e)
        {
            // Any value other than LeftToRight, i.e. RightToLeft, becomes LeftToRight, so repeated
            // clicks alternate.
            dataGridForStartColumns.FlowDirection = dataGridForStartColumns.FlowDirection == FlowDirection.LeftToRight ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            // Requests a new measure pass so the grid lays itself out again in the new direction.
            dataGridForStartColumns.InvalidateMeasure();
            // The text box is written from the property read back, so it shows what the grid now
            // holds.
            txtFlowDirection.Text = dataGridForStartColumns.FlowDirection.ToString();
        }

        /// <summary>
        /// Applies the check box state at once, to the selected column's CanUserResize or, with the
        /// null entry selected, to the grid's CanUserResizeColumns.
        /// </summary>
        private void cbCanUserResize_Click(object sender, RoutedEventArgs e)
        {
            // Reads the sender's state as a non-null bool, which holds for a two-state check box.
            bool isChecked = ((CheckBox)sender).IsChecked.Value;
            // Null means the whole-grid entry or no selection.
            DataGridColumn col = lbColumns.SelectedItem as DataGridColumn;
            if (col != null)
            {
                // Per-column switch.
                col.CanUserResize = isChecked;
            }
            else
            {
                // Grid-wide switch.
                dataGridForStartColumns.CanUserResizeColumns = isChecked;
            }
        }

        /// <summary>
        /// Shows or collapses the selected column; with the null entry selected the click does
        /// nothing, though lbColumns_SelectionChanged still shows the grid's own visibility in this
        /// box.
        /// </summary>
        private void cbVisibility_Click(object sender, RoutedEventArgs e)
        {
            // Only a real column can be hidden here.
            DataGridColumn col = lbColumns.SelectedItem as DataGridColumn;
            if (col != null)
            {
                // Checked means Visible and unchecked means Collapsed, the same mapping
                // lbColumns_SelectionChanged uses when it fills the box.
                col.Visibility = ((CheckBox)sender).IsChecked.Value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Applies the header visibility chosen in cboDGHeadersVisibility to the star-column grid;
        /// with nothing chosen the click does nothing.
        /// </summary>
        private void btnDGHeadersVisibility_Click(object sender, RoutedEventArgs e)
        {
            // Guard against an empty combo box selection, which would otherwise fail to unbox.
            if (cboDGHeadersVisibility.SelectedItem != null)
            {
                // The combo items are unboxed straight to DataGridHeadersVisibility, so it must
                // list values of that enum.
                dataGridForStartColumns.HeadersVisibility = (DataGridHeadersVisibility)cboDGHeadersVisibility.SelectedItem;
            }
        }

        /// <summary>
        /// Loads a CustomerList of the typed size into the star-column grid, first reordering it
        /// and giving the first item a very large rating. Non-digit or empty text makes the click
        /// do nothing.
        /// </summary>
        private void btnGetItemsForStarColumns_Click(object sender, RoutedEventArgs e)
        {
            string txt = txtItemsCountForStarColumns.Text.Trim();
            // A digit string too large for an int passes this check and then makes int.Parse throw
            // an OverflowException.
            if (!string.IsNullOrEmpty(txt) && CheckAllCharsDigit(txt))
            {
                // Number of items requested from CustomerList.
                int displayCount = int.Parse(txt);
                CustomerList people = new CustomerList(displayCount);
                // The rotation runs only for lists of more than five items, so people[0] is read
                // only while the list is non-empty.
                if (displayCount > 5)
                {
                    // Moves the first item to the end five times. Example with eight items A to H:
                    // the order becomes F, G, H, A, B, C, D, E.
                    for (int i = 0; i < 5; i++)
                    {
                        // The item is read before RemoveAt so it can be appended again; the count
                        // stays the same throughout.
                        Customer obj = people[0];
                        people.RemoveAt(0);
                        people.Add(obj);
                    }
                }
                // The oversized rating on the first item, if there is one, gives the Auto-width and
                // star columns a wide value to size against.
                if (people.Count > 0)
                {
                    people[0].Rating = 1234123;
                }
                // Assigning a new source replaces any earlier list in the grid.
                dataGridForStartColumns.ItemsSource = people;
            }
        }

        /// <summary>
        /// Handles the Button.Click event of the Print_Button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void Print_Button_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first so repeated clicks show only the current summary instead of appending
            // to the last one.
            printTextBox.Text = "";
            // Columns are listed in collection order, which can differ from the order on screen;
            // the display index printed for each line shows where it actually sits.
            foreach (DataGridColumn column in dataGridForStartColumns.Columns)
            {
                // The placeholders are out of order on purpose: {3} is DisplayIndex and {4} the
                // unit type, then {0} Value, {1} DesiredValue and {2} DisplayValue. Example for a
                // fixed 200-pixel column at position 0: "column 0: Pixel, value 200, desired ...,
                // display ...".
                printTextBox.Text += String.Format("column {3}: {4}, value {0}, desired {1}, display {2}\n", column.Width.Value, column.Width.DesiredValue, column.Width.DisplayValue, column.DisplayIndex, column.Width.UnitType);
            }
        }

        /// <summary>
        /// Rebuilds lbColumns from the star-column grid so its items are the live column objects,
        /// which lets the edit handlers change them directly through SelectedItem.
        /// </summary>
        private void RefreshDataGridColumnsToListBox()
        {
            // A fresh list each time, so the list box always sees a new source.
            List<DataGridColumn> columns = new List<DataGridColumn>();
            // Leading null entry: selecting it makes every editor act on the grid-wide settings
            // instead of one column.
            columns.Add(null);
            // Collection order is used, not display order.
            foreach (DataGridColumn col in dataGridForStartColumns.Columns)
            {
                columns.Add(col);
            }
            // Replacing ItemsSource swaps the whole list in one step.
            lbColumns.ItemsSource = columns;
        }

        /// <summary>
        /// Shows the display width the single star column had when this grid finished loading;
        /// later changes to that width are not reflected in the text until the grid loads again.
        /// </summary>
        private void dataGridForAnyStarColumnsShouldBe10000PixelsWide_Loaded(object sender, RoutedEventArgs e)
        {
            // Columns[0] is the only column declared for this grid in the markup returned by
            // GetXamlCode; DisplayValue is the width the grid actually gave it, in pixels.
            tbDisplayWidthOfDG.Text = dataGridForAnyStarColumnsShouldBe10000PixelsWide.Columns[0].Width.DisplayValue.ToString() + " pixels";
        }

        /// <summary>
        /// Advances the three-step cycle held in position and applies the matching copy mode to the
        /// row-copy grid. Example: from 0, clicks give IncludeHeader, then None, then ExcludeHeader
        /// again.
        /// </summary>
        private void toggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Modulo keeps position in 0..2, so after 2 the next click wraps to 0.
            position = (position + 1) % 3;
            switch (position)
            {
                // Copy without the header line.
                case 0:
                    {
                        // Copied rows have no header text.
                        dataGridForRowCopy.ClipboardCopyMode = DataGridClipboardCopyMode.ExcludeHeader;
                        break;
                    }
                // Copy with the header line.
                case 1:
                    {
                        // Copied text starts with the column headers.
                        dataGridForRowCopy.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
                        break;
                    }
                // Copying disabled.
                case 2:
                    {
                        // The grid copies nothing in this mode.
                        dataGridForRowCopy.ClipboardCopyMode = DataGridClipboardCopyMode.None;
                        break;
                    }
            }
            // The label is rebuilt from the property read back, so it always names the mode the
            // grid actually holds.
            toggleButton.Content = "ClipboardCopyMode = " + dataGridForRowCopy.ClipboardCopyMode.ToString();
        }

        /// <summary>
        /// Moves focus and a timing KeyDown handler to the row of the current cell each time the
        /// current cell changes, so the row handler starts the clock before a key press bubbles up
        /// to the grid.
        /// </summary>
        private void dataGridForRowCopy_CurrentCellChanged(object sender, System.EventArgs e)
        {
            // Detaches the handler from the previous row first; a new delegate for the same method
            // on the same instance compares equal, so RemoveHandler finds and removes the earlier
            // one.
            if (currentRow != null)
            {
                // Without this, a row that became current again would get a second handler and run
                // the timing code twice per key.
                currentRow.RemoveHandler(UIElement.KeyDownEvent, new KeyEventHandler(currentRow_KeyDown));
            }

            // Both are needed: the column picks the cell and the selected item picks the row; with
            // either missing the current row is left as it was.
            if (dataGridForRowCopy.CurrentColumn != null && dataGridForRowCopy.SelectedItem != null)
            {
                // GetCellContent returns the element shown in that cell for the selected item, and
                // GetRowContainingElement walks up from it to the enclosing row.
                currentRow = DataGridRow.GetRowContainingElement(dataGridForRowCopy.CurrentColumn.GetCellContent(dataGridForRowCopy.SelectedItem));

                // Control.Focus does nothing unless IsTabStop is true, so the row is made a tab
                // stop before focusing it.
                currentRow.IsTabStop = true;
                // With the row focused, key presses start at the row and bubble up to the grid,
                // reaching currentRow_KeyDown before dataGridForRowCopy_KeyDown.
                currentRow.Focus();
                // The true argument makes the handler run even for events already marked handled
                // by elements below the row.
                currentRow.AddHandler(DataGridRow.KeyDownEvent, new KeyEventHandler(currentRow_KeyDown), true);
            }
        }

        /// <summary>
        /// Start of the timing pair: records the time as a key press passes the focused row. When
        /// the "Is Handled" box is checked it only marks the event handled and leaves startTicks
        /// unchanged.
        /// </summary>
        private void currentRow_KeyDown(object sender, KeyEventArgs e)
        {
            // Unwraps the check box state as a non-null bool, which holds for a two-state check
            // box.
            if (cbIsHandledSetToTrue.IsChecked.Value)
            {
                // Marks the event handled so ordinary handlers above the row do not see it; the
                // grid's own handler was added with handledEventsToo and still runs.
                e.Handled = true;
                return;
            }
            // Ticks are 100-nanosecond units, the same unit TimeSpan uses below.
            startTicks = DateTime.Now.Ticks;
        }

        /// <summary>
        /// End of the timing pair, added in the constructor with handledEventsToo so it runs even
        /// after the row or the grid has handled the key. Example: a difference of 20000 ticks is
        /// shown as "2 milliseconds".
        /// </summary>
        private void dataGridForRowCopy_KeyDown(object sender, KeyEventArgs e)
        {
            // When the box is checked, the key is marked handled and no time is shown.
            if (cbIsHandledSetToTrue.IsChecked.Value)
            {
                e.Handled = true;
                return;
            }

            // If the row handler did not run for this key, startTicks still holds an earlier value
            // (zero at first), so the span measured reaches back to that point.
            long endTicks = DateTime.Now.Ticks;
            // Elapsed time between the row handler and this grid handler for the same key press.
            TimeSpan timeSpan = new TimeSpan(endTicks - startTicks);
            // Only C and Insert, the keys used with Ctrl for copy, update the display; modifiers
            // are not checked, so a plain C press is timed as well.
            if (e.Key == Key.C || e.Key == Key.Insert)
            {
                // TotalMilliseconds keeps fractions, so short spans show as decimals.
                timeText.Text = timeSpan.TotalMilliseconds.ToString() + " milliseconds";
            }
        }

        /// <summary>
        /// Loads a CustomerList of the typed size into the row-copy grid; empty or non-digit text
        /// makes the click do nothing.
        /// </summary>
        private void btnGetItemsForRowCopy_Click(object sender, RoutedEventArgs e)
        {
            // Trim lets surrounding spaces through; inner spaces still fail the digit check.
            string txt = txtItemsCountForRowCopy.Text.Trim();
            if (!string.IsNullOrEmpty(txt) && CheckAllCharsDigit(txt))
            {
                // A digit string too large for an int passes the check and then makes int.Parse
                // throw an OverflowException.
                dataGridForRowCopy.ItemsSource = new CustomerList(int.Parse(txt));
            }
        }

        /// <summary>
        /// Makes the second column copy a property named by the current column's header. Example:
        /// with a RenewalDate cell current, copying the LastName column then puts the RenewalDate
        /// value on the clipboard.
        /// </summary>
        private void btnSetSelectedColumnAsLastNameClipboardContentBinding_Click(object sender, RoutedEventArgs e)
        {
            // With no current cell there is no header to use, so the click does nothing.
            if (dataGridForRowCopy.CurrentColumn != null)
            {
                // Columns[1] is fixed by position; in the markup returned by GetXamlCode it is the
                // LastName column.
                DataGridColumn col = dataGridForRowCopy.Columns[1];
                // The header text is used as a binding path, which works here because this grid's
                // headers in that markup equal the property names they bind.
                string propertyName = dataGridForRowCopy.CurrentColumn.Header.ToString();
                // A new Binding replaces whatever ClipboardContentBinding the column had,
                // including the FullAddress binding declared in the markup.
                col.ClipboardContentBinding = new Binding(propertyName);
            }
        }

        /// <summary>
        /// Toggles the row-copy grid between sitting directly in panelRowCopy and sitting inside a
        /// new ScrollViewer placed in the same grid cell and child position. The button's own text
        /// tells which way to go and is switched after each move.
        /// </summary>
        private void btnPutDataGridIntoScrollViewerForRowCopy_Click(object sender, RoutedEventArgs e)
        {
            int index;
            ScrollViewer scrollViewer;
            // The text compared here must match the literal set at the end of the other branch
            // exactly; changing one without the other stops the toggle from working.
            if (((Button)sender).Content.ToString() == "Put DataGrid Into ScrollViewer")
            {
                // Child index kept so the wrapper takes the grid's place in the Children order and
                // the visual stacking stays the same.
                index = panelRowCopy.Children.IndexOf(dataGridForRowCopy);
                // An element can have only one parent, so the grid must leave the panel before it
                // can become the ScrollViewer's content.
                panelRowCopy.Children.Remove(dataGridForRowCopy);
                // Named so the other branch can find it again with FindName; Height 400 limits the
                // viewer below the grid's own height of 500, so the viewer has something to
                // scroll.
                scrollViewer = new ScrollViewer()
                {
                    Name = "scrollViewForRowCopy",
                    Height = 400
                };
                // The style comes through DictionaryToStyleConverter with parameter
                // "scrollViewerStyle", the same route the XAML uses for its styled elements.
                Binding binding = new Binding()
                {
                    Converter = new DictionaryToStyleConverter(),
                    ConverterParameter = "scrollViewerStyle"
                };
                // The wrapper copies the grid's cell placement (row 1, two rows tall, column 0) so
                // it fills the same area.
                scrollViewer.SetValue(Grid.RowProperty, 1);
                scrollViewer.SetValue(Grid.RowSpanProperty, 2);
                scrollViewer.SetValue(Grid.ColumnProperty, 0);
                // No source is set on the binding, so it draws on the inherited DataContext, and
                // the converter produces the style.
                scrollViewer.SetBinding(ScrollViewer.StyleProperty, binding);
                // The grid keeps its own Grid.Row and related values while inside the viewer,
                // which is why it returns to the same cell when moved back.
                scrollViewer.Content = dataGridForRowCopy;
                // Inserting at the saved index restores the original child order.
                panelRowCopy.Children.Insert(index, scrollViewer);
                ((Button)sender).Content = "Put DataGrid Out Of ScrollViewer";
            }
            else
            {
                // Looks the wrapper up by the name given in the first branch.
                scrollViewer = (ScrollViewer)panelMouseWheel.FindName("scrollViewForRowCopy");
                // Clearing Content detaches the grid from the viewer first; without it, inserting
                // the grid into the panel would give it a second parent.
                scrollViewer.Content = null;
                // Index saved before removal so the grid returns to the wrapper's position.
                index = panelRowCopy.Children.IndexOf(scrollViewer);
                // Removes the now empty wrapper from the panel.
                panelRowCopy.Children.Remove(scrollViewer);
                // The grid goes back in at the same child index and, through its own attached
                // values, the same cell.
                panelRowCopy.Children.Insert(index, dataGridForRowCopy);
                ((Button)sender).Content = "Put DataGrid Into ScrollViewer";
            }
        }

        /// <summary>
        /// Each row of the mouse-wheel grid shows a nested DataGrid as its details; this fills that
        /// nested grid with 20 customers whenever a row's details are loaded.
        /// </summary>
        private void dataGridForMouseWheel_LoadingRowDetails(object sender, DataGridRowDetailsEventArgs e)
        {
            // DetailsElement is the root of the row details template, which for this grid is a
            // DataGrid; any other element is left alone.
            DataGrid dataGrid = e.DetailsElement as DataGrid;
            if (dataGrid != null)
            {
                // A new list is made each time details load, so a reused details element gets
                // fresh items.
                dataGrid.ItemsSource = new CustomerList(20);
            }
        }

        /// <summary>
        /// Fills the mouse-wheel grid with the typed number of random numeric strings, giving
        /// enough rows to scroll with the wheel. Example: "3" might yield three strings such as
        /// "1804289383".
        /// </summary>
        private void btnGetItemsForMouseWheel_Click(object sender, RoutedEventArgs e)
        {
            string txt = txtItemsCountForMouseWheel.Text.Trim();
            // Empty or non-digit text makes the click do nothing; "0" gives an empty array and so
            // an empty grid.
            if (!string.IsNullOrEmpty(txt) && CheckAllCharsDigit(txt))
            {
                // The array length comes straight from the text.
                string[] strs = new string[int.Parse(txt)];
                // One Random instance serves the whole loop, so the values come from a single
                // time-based seed rather than from repeated reseeding.
                Random random = new Random();
                for (int i = 0; i < strs.Length; i++)
                {
                    // Next(int.MaxValue) returns 0 up to int.MaxValue - 1, so each string is a
                    // non-negative whole number.
                    strs[i] = random.Next(int.MaxValue).ToString();
                }
                // An array of strings is bound directly; the grid builds its columns from the item
                // type.
                dataGridForMouseWheel.ItemsSource = strs;
            }
        }

        /// <summary>
        /// Applies the direction chosen in cboFlowDirection to the mouse-wheel grid; with nothing
        /// chosen the click does nothing.
        /// </summary>
        private void btnSetFlowDirection_Click(object sender, RoutedEventArgs e)
        {
            // Guard against an empty selection, which could not be unboxed to FlowDirection.
            if (cboFlowDirection.SelectedItem != null)
            {
                // The combo items are unboxed to FlowDirection, so it must list values of that
                // enum.
                dataGridForMouseWheel.FlowDirection = (FlowDirection)cboFlowDirection.SelectedItem;
            }
        }

        /// <summary>
        /// Applies the chosen vertical scroll bar visibility to the mouse-wheel grid; with nothing
        /// chosen the click does nothing.
        /// </summary>
        private void btnSetVerticalScrollbar_Click(object sender, RoutedEventArgs e)
        {
            // Guard against an empty selection before the unboxing cast.
            if (cboScrollBarVisibilities.SelectedItem != null)
            {
                // Setting the dependency property through SetValue has the same effect as the CLR
                // property on the grid.
                dataGridForMouseWheel.SetValue(DataGrid.VerticalScrollBarVisibilityProperty, (ScrollBarVisibility)cboScrollBarVisibilities.SelectedItem);
            }
        }

        /// <summary>
        /// Same wrapper toggle as the row-copy version, for the mouse-wheel grid in
        /// panelMouseWheel; the wrapper copies only Grid.Row, since this grid sits in the panel's
        /// single column without a row span.
        /// </summary>
        private void btnPutDataGridIntoScrollViewer_Click(object sender, RoutedEventArgs e)
        {
            int index;
            ScrollViewer scrollViewer;
            // The text compared here must match the literal set in the other branch exactly for
            // the toggle to keep working.
            if (((Button)sender).Content.ToString() == "Put DataGrid Into ScrollViewer")
            {
                // Child index kept so the wrapper takes the grid's place in the panel's Children
                // order.
                index = panelMouseWheel.Children.IndexOf(dataGridForMouseWheel);
                // The grid must leave the panel before it can be the ScrollViewer's content,
                // because an element can have only one parent.
                panelMouseWheel.Children.Remove(dataGridForMouseWheel);
                // Named so the other branch can find it with FindName; the 400 height is lower
                // than the grid's 500, so the viewer can scroll.
                scrollViewer = new ScrollViewer()
                {
                    Name = "scrollViewForMouseWheel",
                    Height = 400
                };
                // Style is supplied through DictionaryToStyleConverter with parameter
                // "scrollViewerStyle".
                Binding binding = new Binding()
                {
                    Converter = new DictionaryToStyleConverter(),
                    ConverterParameter = "scrollViewerStyle"
                };
                // The wrapper goes into row 1, where the grid was.
                scrollViewer.SetValue(Grid.RowProperty, 1);
                // No binding source is set, so the inherited DataContext is used and the converter
                // returns the style.
                scrollViewer.SetBinding(ScrollViewer.StyleProperty, binding);
                // The grid keeps its own Grid.Row value inside the viewer, so it lands in row 1
                // again when moved back.
                scrollViewer.Content = dataGridForMouseWheel;
                // Inserting at the saved index keeps the original child order.
                panelMouseWheel.Children.Insert(index, scrollViewer);
                ((Button)sender).Content = "Put DataGrid Out Of ScrollViewer";
            }
            else
            {
                // Looks the wrapper up by the name assigned in the first branch.
                scrollViewer = (ScrollViewer)panelMouseWheel.FindName("scrollViewForMouseWheel");
                // Detaches the grid from the viewer before it is put back into the panel, so it
                // never has two parents.
                scrollViewer.Content = null;
                // Index taken before removal so the grid returns to the same position.
                index = panelMouseWheel.Children.IndexOf(scrollViewer);
                // Removes the empty wrapper.
                panelMouseWheel.Children.Remove(scrollViewer);
                // Puts the grid back at the wrapper's old index.
                panelMouseWheel.Children.Insert(index, dataGridForMouseWheel);
                ((Button)sender).Content = "Put DataGrid Into ScrollViewer";
            }
        }

        /// <summary>
        /// Clears the style on each unloaded row and forgets the placeholder row when that row goes
        /// away, so _placeholderRow never points at a row reused for another item. Every row is
        /// expected to have a non-null DataContext, since GetType is called on it.
        /// </summary>
        private void dataGridForAddNewRow_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            //The row is recycled for other items, so must set the style back to null
            e.Row.Style = null;
            // An exact type test: only a row whose data item is a plain object, not an instance of
            // any subclass, counts as the placeholder.
            if (e.Row.DataContext.GetType() == typeof(object))
            {
                // Cleared so the check box handlers do not restyle a row that may be reused for a
                // different item.
                _placeholderRow = null;
            }
        }

        /// <summary>
        /// Records the placeholder row as it is realized and applies the placeholder style when the
        /// check box asked for it, so the style survives rows being recycled by scrolling.
        /// </summary>
        private void dataGridForAddNewRow_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Same exact-type test as in UnloadingRow; ordinary data rows fall through and keep
            // the null style UnloadingRow gave them.
            if (e.Row.DataContext.GetType() == typeof(object))
            {
                // Remembered so the check box handlers can restyle this row later without waiting
                // for it to reload.
                _placeholderRow = e.Row;
                // _useStyles carries the check box state to rows realized after it changed.
                if (_useStyles)
                {
                    // The style is looked up by key in the panel's resources; the as cast yields
                    // null if the key holds no Style, which leaves the row with the default style.
                    _placeholderRow.Style = panelAddNewRow.Resources["placeholderRowStyle"] as Style;
                }
            }
        }

        /// <summary>
        /// Groups the add-new-row items by PositiveInt; before any items are loaded the view is
        /// null and checking does nothing.
        /// </summary>
        private void groupingBox_Checked(object sender, RoutedEventArgs e)
        {
            // Null until btnGetItemsForAddNewRow_Click creates the view.
            if (_collectionView != null)
            {
                // Checked fires only on a change of state, so each check adds one description;
                // unchecking removes it again.
                _collectionView.GroupDescriptions.Add(new PropertyGroupDescription("PositiveInt"));
            }
        }

        /// <summary>
        /// Removes grouping on uncheck.
        /// </summary>
        private void groupingBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same null guard as for checking.
            if (_collectionView != null)
            {
                // Clear drops every group description on the view, not only the one added by
                // groupingBox_Checked.
                _collectionView.GroupDescriptions.Clear();
            }
        }

        /// <summary>
        /// Sorts the add-new-row items by LowercaseString in descending order; does nothing before
        /// the view exists.
        /// </summary>
        private void sortingBox_Checked(object sender, RoutedEventArgs e)
        {
            // Null until items are loaded.
            if (_collectionView != null)
            {
                // Added to any existing sort descriptions; with only this handler adding them, the
                // list holds at most this one.
                _collectionView.SortDescriptions.Add(new SortDescription("LowercaseString", ListSortDirection.Descending));
            }
        }

        /// <summary>
        /// Removes the sort on uncheck.
        /// </summary>
        private void sortingBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same null guard as for checking.
            if (_collectionView != null)
            {
                // Clear drops every sort description on the view.
                _collectionView.SortDescriptions.Clear();
            }
        }

        /// <summary>
        /// Shows row details for every row of the add-new-row grid.
        /// </summary>
        private void detailsBox_Checked(object sender, RoutedEventArgs e)
        {
            // Visible shows details on all rows, not only the selected one.
            dataGridForAddNewRow.RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.Visible;
        }

        /// <summary>
        /// Hides all row details again.
        /// </summary>
        private void detailsBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Collapsed is also the mode declared for this grid in the markup, so unchecking
            // returns it to the starting state.
            dataGridForAddNewRow.RowDetailsVisibilityMode = DataGridRowDetailsVisibilityMode.Collapsed;
        }

        /// <summary>
        /// Turns the placeholder style on: the flag covers rows realized later, and the currently
        /// realized placeholder row, if any, is restyled at once.
        /// </summary>
        private void placeholderStyleBox_Checked(object sender, RoutedEventArgs e)
        {
            // Set before the row check so a placeholder loaded later still gets the style even
            // when none is realized now.
            _useStyles = true;
            // Null when no placeholder row is realized, for example before items are loaded or
            // when it has been scrolled out and unloaded.
            if (_placeholderRow != null)
            {
                // Same resource lookup as in the LoadingRow handler.
                _placeholderRow.Style = panelAddNewRow.Resources["placeholderRowStyle"] as Style;
            }
        }

        /// <summary>
        /// Turns the placeholder style off for later rows and resets the current placeholder row,
        /// if realized, to the default style.
        /// </summary>
        private void placeholderStyleBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Cleared first so rows realized later are not styled.
            _useStyles = false;
            // Null when no placeholder row is realized; then only the flag changes.
            if (_placeholderRow != null)
            {
                // A null style returns the row to the grid's default row look.
                _placeholderRow.Style = null;
            }
        }

        /// <summary>
        /// Loads a fresh set of items of the typed size into the add-new-row grid through a new
        /// collection view, enabling and resetting the option controls first. Empty or non-digit
        /// text makes the click do nothing.
        /// </summary>
        private void btnGetItemsForAddNewRow_Click(object sender, RoutedEventArgs e)
        {
            string txt = txtItemsCountForAddNewRow.Text.Trim();
            // A digit string too large for an int passes this test and then makes int.Parse throw
            // an OverflowException.
            if (!string.IsNullOrEmpty(txt) && CheckAllCharsDigit(txt))
            {
                //Reset checkbox's IsEnabled property and checkbox
                foreach (UIElement checkbox in panelForCheckBoxes.Children)
                {
                    // The panel also holds StackPanels of other controls; only direct CheckBox
                    // children are enabled here.
                    if (checkbox is CheckBox)
                    {
                        // Only disabled boxes are changed; boxes enabled by an earlier load stay
                        // as they are.
                        if (!((CheckBox)checkbox).IsEnabled)
                        {
                            ((CheckBox)checkbox).IsEnabled = true;
                        }
                    }
                }
                // Unchecking runs groupingBox_Unchecked against the old view, clearing its groups
                // before it is replaced; a box already unchecked raises no event.
                groupingBox.IsChecked = false;
                // Likewise clears sorting on the old view before it is replaced.
                sortingBox.IsChecked = false;
                // Runs placeholderStyleBox_Unchecked, which clears _useStyles so rows of the new
                // view start unstyled. isReadOnlyBox and detailsBox keep their state.
                placeholderStyleBox.IsChecked = false;
                // The placeholder position controls start disabled in the markup and are enabled
                // once a view exists.
                btnSetNewItemPlaceholderPosition.IsEnabled = true;
                // Enabled together with its button.
                cboNewItemPlaceholderPositions.IsEnabled = true;

                // A new list and view each time, so grouping, sorting and placeholder position
                // from an earlier load do not carry over.
                _collectionView = new NewItemListCollectionView(new IdeiIeoItemList(int.Parse(txt)));
                // The grid binds to the view rather than the list, so grouping, sorting and the
                // placeholder set on _collectionView show in the grid.
                dataGridForAddNewRow.ItemsSource = _collectionView;
            }
        }

        /// <summary>
        /// Moves the new-item placeholder to the position chosen in the combo box; does nothing
        /// before items are loaded.
        /// </summary>
        private void btnSetNewItemPlaceholderPosition_Click(object sender, RoutedEventArgs e)
        {
            // Null until the first load.
            if (_collectionView != null)
            {
                // The combo items are unboxed to NewItemPlaceholderPosition, so it must list
                // values of that enum.
                _collectionView.NewItemPlaceholderPosition = (NewItemPlaceholderPosition)cboNewItemPlaceholderPositions.SelectedItem;
            }
        }

        /// <summary>
        /// Returns true when every character of str is a digit. Example: "120" gives true, while
        /// "12a", "1.5", "-3" and "1 2" give false. An empty string gives true, which is why every
        /// caller tests IsNullOrEmpty first.
        /// </summary>
        private bool CheckAllCharsDigit(string str)
        {
            // Starts true so a string with no characters passes.
            bool res = true;
            // ToCharArray copies the characters; a null str would throw here, which the callers
            // rule out through their IsNullOrEmpty checks.
            foreach (char element in str.ToCharArray())
            {
                // Char.IsDigit is true for any Unicode decimal digit, not only 0 to 9.
                if (!Char.IsDigit(element))
                {
                    // The first non-digit decides the result, so the loop stops there.
                    res = false;
                    break;
                }
            }
            return res;
        }

    }

}
