/*
 * Demonstrates implicit styles, meaning Style objects stored in a ResourceDictionary under a Type
 * key, by letting button clicks change which of those styles are in effect for the page's
 * elements. Most handlers toggle by reading the clicked button's Content text and then writing the
 * opposite label, so the label is the state. Three actions follow from that: type-keyed styles are
 * added to or removed from a panel, the application or a templated control; elements are moved
 * between panels so that they come under different dictionaries; and control templates are
 * replaced with ones parsed from XAML strings. Two bool fields hold the state for the swap and
 * move actions, and AddOrRemoveStyle does the shared add, remove or replace work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Markup;

namespace SilverlightControlDemoPage
{
    public partial class ImplicitStylesSample : UserControl, ISampleContent
    {
        /// <summary>
        /// Default-namespace declaration spliced into every XAML string passed to XamlReader.Load,
        /// so that element names such as ControlTemplate, Grid and Border resolve. The leading and
        /// trailing spaces keep it apart from the element name or attribute before it and the
        /// closing bracket after it.
        /// </summary>
        private const string Xmlns =
        @" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" ";
        /// <summary>
        /// True while tbLeft and tbRight have traded panels. btnExchangeTextBlock_Click flips it,
        /// and btnAddOrRemoveATextBlock_Click reads it to find which of the two TextBlocks
        /// currently sits in panelLeftInside.
        /// </summary>
        private bool _isTextBlockExchanged = false;
        /// <summary>
        /// True while btnLeft is a child of panelRightInside rather than panelLeftInside. Only
        /// btnMoveLeftButtonToRight_Click reads or flips it.
        /// </summary>
        private bool _isButtonMoved = false;

        /// <summary>
        /// The named panels, TextBlocks, buttons, popup and templated controls used by every
        /// handler below are fields filled in by InitializeComponent, so they are null until it has
        /// run.
        /// </summary>
        public ImplicitStylesSample()
        {
            InitializeComponent();
        }

        #region ISampleContent Members

        /// <summary>
        /// Returns a fixed string literal of markup for the ISampleContent interface, and nothing
        /// in this class parses it. Attribute values use apostrophes because a double quote inside
        /// a verbatim string would have to be doubled.
        /// </summary>
        public string GetXamlCode()
        {
            return
@"<UserControl x:Class='SilverlightControlDemoPage.ImplicitStylesSample'
    xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' 
    xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' 
    xmlns:controls='clr-namespace:System.Windows.Controls;assembly=System.Windows.Controls'
    xmlns:local='clr-namespace:SilverlightControlDemoPage'>

    <UserControl.Resources>
        <local:DictionaryToStyleConverter x:Name='dictionaryToStyleConverter'/>
    </UserControl.Resources>

    <ScrollViewer VerticalScrollBarVisibility='Auto' HorizontalScrollBarVisibility='Auto'>
        <Grid x:Name='LayoutRoot' Background='White'>
            <Grid.RowDefinitions>
                <RowDefinition Height='Auto'/>
                <RowDefinition Height='3'/>
                <RowDefinition Height='Auto'/>
                <RowDefinition Height='3'/>
                <RowDefinition Height='Auto'/>
            </Grid.RowDefinitions>

            <Grid Grid.Row='0'>
                <Grid.RowDefinitions>
                    <RowDefinition Height='Auto'/>
                    <RowDefinition Height='Auto'/>
                    <RowDefinition Height='Auto'/>
                </Grid.RowDefinitions>
                <Grid.ColumnDefinitions>
                    <ColumnDefinition Width='Auto'/>
                    <ColumnDefinition Width='Auto'/>
                </Grid.ColumnDefinitions>

                <StackPanel Grid.Row='0' Grid.Column='0' x:Name='panelLeft' Margin='5'>
                    <StackPanel.Resources>
                        <Style TargetType='StackPanel'>
                            <Setter Property='Background' Value='Pink'/>
                        </Style>
                        <Style TargetType='TextBlock'>
                            <Setter Property='Foreground' Value='Blue'/>
                        </Style>
                        <Style TargetType='CheckBox'>
                            <Setter Property='Foreground' Value='Blue'/>
                        </Style>
                    </StackPanel.Resources>

                    <StackPanel x:Name='panelLeftInside'>
                        <TextBlock x:Name='tbLeft' Margin='5'  Width='150' Height='23' Text='TextBlock(Left)'/>
                        <CheckBox Margin='5' Width='150' Height='23' Content='CheckBox(Left)'/>
                        <TextBox Margin='5' Width='150' Height='23' Text='TextBox(Left)'/>
                        <Button x:Name='btnLeft' Margin='5' Width='150' Height='23' Content='Button(Left)'/>
                    </StackPanel>
                </StackPanel>

                <StackPanel Grid.Row='1' Grid.Column='0'>
                    <Button x:Name='btnAddOrRemoveATextBlock' Width='150' Content='Add A TextBlock' Click='btnAddOrRemoveATextBlock_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    <Button x:Name='btnAddOrRemoveTextBlockStyle' Width='150' Content='Remove TextBlock Style' Click='btnAddOrRemoveTextBlockStyle_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    <Button x:Name='btnAddOrRemoveButtonStyle' Width='150' Content='Add Button Style' Click='btnAddOrRemoveButtonStyle_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                </StackPanel>

                <StackPanel Grid.Row='0' Grid.Column='1' x:Name='panelRight' Margin='5' >
                    <StackPanel.Resources>
                        <Style TargetType='Grid'>
                            <Setter Property='Background' Value='Pink'/>
                        </Style>
                        <Style TargetType='Button'>
                            <Setter Property='Background' Value='Yellow'/>
                        </Style>
                        <Style TargetType='RadioButton'>
                            <Setter Property='Foreground' Value='Yellow'/>
                        </Style>
                    </StackPanel.Resources>
                    <Grid>
                        <StackPanel x:Name='panelRightInside'>
                            <TextBlock x:Name='tbRight' Margin='5' Width='150' Height='23' Text='TextBlock(Right)'/>
                            <TextBox Margin='5' Width='150' Height='23' Text='TextBox(Right)'/>
                            <HyperlinkButton Margin='5' Width='150' Height='23' Content='HyperlinkButton(Right)'/>
                        </StackPanel>
                    </Grid>
                </StackPanel>

                <StackPanel Grid.Row='1' Grid.Column='1'>
                    <Button x:Name='btnAddOrRemoveRadioButton' Width='150' Content='Add A RadioButton' Click='btnAddOrRemoveRadioButton_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    <Button x:Name='btnAddOrRemoveHyperlinkButtonStyle' Width='150' Content='Add HyperlinkButton Style' Click='btnAddOrRemoveHyperlinkButtonStyle_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                </StackPanel>

                <StackPanel Grid.Row='2' Grid.Column='0' Grid.ColumnSpan='2' Orientation='Horizontal'>
                    <Button x:Name='btnAddOrClearAppResources' Width='150' Content='Add default app resources' Click='btnAddOrClearAppResources_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    <Button x:Name='btnExchangeTextBlock' Width='150' Content='Exchange A TextBlock' Click='btnExchangeTextBlock_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    <Button x:Name='btnMoveLeftButtonToRight' Width='150' Content='Move L button to R' Click='btnMoveLeftButtonToRight_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                </StackPanel>
            </Grid>

            <controls:GridSplitter Grid.Row='1' HorizontalAlignment='Stretch' VerticalAlignment='Stretch' Background='SkyBlue'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='gridSplitterStyle'}'/>

            <Grid Grid.Row='2'>
                <Grid.ColumnDefinitions>
                    <ColumnDefinition Width='Auto'/>
                    <ColumnDefinition Width='3'/>
                    <ColumnDefinition Width='Auto'/>
                </Grid.ColumnDefinitions>

                <StackPanel Grid.Column='0' x:Name='panelComboBox'>
                    <ComboBox x:Name='comboBox' Width='100' Height='23' Margin='5'>
                        <ComboBoxItem Content='1'/>
                        <ComboBoxItem Content='2'/>
                        <ComboBoxItem Content='3'/>
                    </ComboBox>

                    <Button x:Name='btnAddOrRemoveComboBoxStyle' Width='150' Content='Add ComboBox Style' Click='btnAddOrRemoveComboBoxStyle_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    <Button x:Name='btnAddOrRemoveComboBoxItemStyle' Width='150' Content='Add ComboBoxItem Style' Click='btnAddOrRemoveComboBoxItemStyle_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    <Button x:Name='btnChangeComboBoxStyle' Width='150' Content='Change ComboBox Style(Gray)' Click='btnChangeComboBoxStyle_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                </StackPanel>

                <controls:GridSplitter Grid.Column='1' HorizontalAlignment='Stretch' VerticalAlignment='Stretch' Background='SkyBlue'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='gridSplitterStyle'}'/>

                <StackPanel Grid.Column='2' x:Name='panelListBox' Orientation='Horizontal'>
                    <ListBox x:Name='listBox' Width='100' Height='100' Margin='5'>
                        <ListBoxItem Content='1'/>
                        <ListBoxItem Content='2'/>
                        <ListBoxItem Content='3'/>
                    </ListBox>

                    <StackPanel>
                        <Button x:Name='btnAddOrRemoveListBoxStyle' Width='150' Content='Add ListBox Style' Click='btnAddOrRemoveListBoxStyle_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                        <Button x:Name='btnAddOrRemoveListBoxItemStyle' Width='150' Content='Add ListBoxItem Style' Click='btnAddOrRemoveListBoxItemStyle_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                        <Button x:Name='btnChangeListBoxStyle' Width='150' Content='Change ListBox Style(Gray)' Click='btnChangeListBoxStyle_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    </StackPanel>
                </StackPanel>
            </Grid>

            <controls:GridSplitter Grid.Row='3' HorizontalAlignment='Stretch'  VerticalAlignment='Stretch' Background='SkyBlue'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='gridSplitterStyle'}'/>

            <Grid Grid.Row='4'>
                <Grid.ColumnDefinitions>
                    <ColumnDefinition Width='Auto'/>
                    <ColumnDefinition Width='3'/>
                    <ColumnDefinition Width='Auto'/>
                    <ColumnDefinition Width='3'/>
                    <ColumnDefinition Width='Auto'/>
                </Grid.ColumnDefinitions>

                <Grid Grid.Column='0' Margin='5'>
                    <Grid.RowDefinitions>
                        <RowDefinition Height='Auto'/>
                        <RowDefinition Height='3'/>
                        <RowDefinition Height='Auto'/>
                    </Grid.RowDefinitions>
                    <StackPanel Grid.Row='0'>
                        <TextBlock Text='Below is a templated TextBox where&#13;a TextBlock and a Button are in.' Margin='5'
                               Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockStyle'}'/>
                        <Border BorderThickness='2' BorderBrush='Black'>
                            <TextBox Text='Templated TextBox' x:Name='txtTemplated' Width='200' Height='50'>
                                <TextBox.Resources>
                                    <Style TargetType='Button'>
                                        <Setter Property='Background' Value='Blue'/>
                                        <Setter Property='Template'>
                                            <Setter.Value>
                                                <ControlTemplate>
                                                    <Border Background='{TemplateBinding Background}'>
                                                        <ContentPresenter/>
                                                    </Border>
                                                </ControlTemplate>
                                            </Setter.Value>
                                        </Setter>
                                    </Style>
                                    <Style TargetType='TextBox'>
                                        <Setter Property='Template'>
                                            <Setter.Value>
                                                <ControlTemplate>
                                                    <Border BorderThickness='5'>
                                                        <Border.Resources>
                                                            <Style TargetType='TextBlock'>
                                                                <Setter Property='Foreground' Value='Blue'/>
                                                            </Style>
                                                        </Border.Resources>
                                                        <StackPanel>
                                                            <TextBlock Text='Non Control in ControlTemplate'/>
                                                            <Button Content='Control in ControlTemplate'/>
                                                        </StackPanel>
                                                    </Border>
                                                </ControlTemplate>
                                            </Setter.Value>
                                        </Setter>
                                    </Style>
                                </TextBox.Resources>
                            </TextBox>
                        </Border>

                        <Button x:Name='btnAddOrRemoveButtonStyleFromTextBoxResources' Width='150' Content='Remove TextBox Style' Click='btnAddOrRemoveButtonStyleFromTextBoxResources_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    </StackPanel>

                    <controls:GridSplitter Grid.Row='1' HorizontalAlignment='Stretch' VerticalAlignment='Stretch' Background='SkyBlue'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='gridSplitterStyle'}'/>

                    <StackPanel Grid.Row='2' x:Name='panelPopupParent'>
                        <Popup x:Name='popup'>
                            <Border x:Name='panelPopupChild' CornerRadius='15' BorderBrush='Black' BorderThickness='3' Padding='7' Background='Beige'>
                                <StackPanel>
                                    <Grid Background='DodgerBlue'>
                                        <Grid.ColumnDefinitions>
                                            <ColumnDefinition Width='*'/>
                                            <ColumnDefinition Width='Auto'/>
                                        </Grid.ColumnDefinitions>

                                        <Thumb Width='Auto' Height='25' Grid.Column='0' DragDelta='Thumb_DragDelta'>
                                            <Thumb.Template>
                                                <ControlTemplate>
                                                    <Rectangle Fill='DodgerBlue'/>
                                                </ControlTemplate>
                                            </Thumb.Template>
                                        </Thumb>
                                        <Button Margin='5' Grid.Column='1' Width='30' Height='15' Background='Red' Content='X' FontSize='8' Click='CloseDialog'/>
                                    </Grid>

                                    <TextBox Margin='5' Width='150' Height='23' Text='TextBox(In Popup)'/>
                                    <TextBlock Margin='5' Width='150' Height='23' Text='TextBlock(In Popup)'/>
                                    <Button Margin='5' Width='150' Height='23' Content='Button(In Popup)'/>
                                </StackPanel>
                            </Border>
                        </Popup>

                        <Button x:Name='btnShowPopup' Width='150' Content='Show Popup' Click='btnShowPopup_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>

                        <Button x:Name='btnAddOrRemoveTextBoxStyleToPopParentPanel' Width='150' Content='Add TextBox style to Parent' Click='btnAddOrRemoveTextBoxStyleToPopParent_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                        <Button x:Name='btnAddOrRemoveTextBlockStyleToPopChildPanel' Width='150' Content='Add TextBlock style to Child' Click='btnAddOrRemoveTextBlockStyleToPopChildPanel_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                    </StackPanel>
                </Grid>

                <controls:GridSplitter Grid.Column='1' HorizontalAlignment='Stretch' VerticalAlignment='Stretch' Background='SkyBlue'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='gridSplitterStyle'}'/>

                <StackPanel Grid.Column='2' x:Name='panelButtonControlTemplate' Width='200' Height='200' Background='Gray' Margin='5' >
                    <Button x:Name='btnControlTemplate' Content='I'm a test Button' Margin='5'>
                        <Button.Template>
                            <ControlTemplate>
                                <Grid>
                                    <StackPanel Width='100' Height='100'/>
                                </Grid>
                            </ControlTemplate>
                        </Button.Template>
                    </Button>

                    <Button x:Name='btnAddOrRemoveStackPanelStyleToPanel' Width='180' Content='Add StackPanel Style to Panel(Blue)' Click='btnAddOrRemoveStackPanelStyleToPanel_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>

                    <Button x:Name='btnAddOrRemoveStackPanelStyleToTemplate' Width='180' Content='Add StackPanel Style to Template(Yellow)' Click='btnAddOrRemoveStackPanelStyleToTemplate_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>

                    <Button x:Name='btnAddOrRemoveStackPanelStyleToButton' Width='180' Content='Add StackPanel Style to Button(Purple)' Click='btnAddOrRemoveStackPanelStyleToButton_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                </StackPanel>

                <controls:GridSplitter Grid.Column='3' HorizontalAlignment='Stretch' VerticalAlignment='Stretch' Background='SkyBlue'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='gridSplitterStyle'}'/>

                <StackPanel Grid.Column='4' x:Name='panelContentControlTemplate' Width='200' Height='200' Background='LightCyan' Margin='5'>
                    <ContentControl x:Name='contentControl' Margin='5'>
                        <ContentControl.Template>
                            <ControlTemplate TargetType='ContentControl'>
                                <ContentPresenter/>
                            </ControlTemplate>
                        </ContentControl.Template>
                        <StackPanel Width='100' Height='100'/>
                    </ContentControl>

                    <Button x:Name='btnAddOrRemoveSPStyleToPanel' Width='180' Content='Add StackPanel Style to Panel(Blue)' Click='btnAddOrRemoveSPStyleToPanel_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>

                    <Button x:Name='btnAddOrRemoveSPStyleToTemplate' Width='180' Content='Add StackPanel Style to Template(Yellow)' Click='btnAddOrRemoveSPStyleToTemplate_Click' Margin='5'
                            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                </StackPanel>
            </Grid>
        </Grid>
    </ScrollViewer>
</UserControl>";
        }

        #endregion

        #region Test_Pane_Events

        /// <summary>
        /// Toggles one extra TextBlock named tbAdded in panelLeftInside, choosing add or remove by
        /// the exact Content text of the clicked button.
        /// </summary>
        private void btnAddOrRemoveATextBlock_Click(object sender, RoutedEventArgs e)
        {
            TextBlock tb = null;
            // The direct cast to string assumes Content is a string; the label this handler writes
            // back always is.
            if ((string)((Button)sender).Content == "Add A TextBlock")
            {
                tb = new TextBlock { Name = "tbAdded", Margin = new Thickness(5), Width = 150, Height = 23, Text = "Another TextBlock" };
                // After an exchange, tbRight is the TextBlock sitting in panelLeftInside. Looking
                // up tbLeft there would return -1 from IndexOf, and the insert would land at index
                // 0 instead of just after the TextBlock.
                var left = _isTextBlockExchanged ? tbRight : tbLeft;
                // Index plus one places the new TextBlock directly below its neighbour; with
                // tbLeft at index 0 it goes in at 1, ahead of the CheckBox. Being inside
                // panelLeftInside, it takes whatever TextBlock style the enclosing dictionaries
                // hold at the time.
                panelLeftInside.Children.Insert(panelLeftInside.Children.IndexOf(left) + 1, tb);
                ((Button)sender).Content = "Remove A TextBlock";
            }
            else
            {
                // Looks the element up by the name given when it was created. If the lookup yields
                // null, nothing is removed and the label stays at "Remove A TextBlock".
                tb = panelLeftInside.FindName("tbAdded") as TextBlock;
                if (tb != null)
                {
                    panelLeftInside.Children.Remove(tb);
                    ((Button)sender).Content = "Add A TextBlock";
                }
            }
        }

        /// <summary>
        /// Swaps tbLeft and tbRight between panelLeftInside and panelRightInside, keeping each at
        /// the index its counterpart had, so each TextBlock picks up the TextBlock style of the
        /// other panel's ancestors.
        /// </summary>
        private void btnExchangeTextBlock_Click(object sender, RoutedEventArgs e)
        {
            // Each branch looks up the pair in the panels where they currently are. The first
            // click swaps them from their starting panels, and the second puts them back.
            if (!_isTextBlockExchanged)
            {
                // Both indices are read before any removal, because removing a child shifts the
                // indices of the children after it. For example, if tbLeft is at 0 and tbRight is
                // at 0, after the swap tbRight is at 0 on the left and tbLeft is at 0 on the
                // right.
                int iLeft = panelLeftInside.Children.IndexOf(tbLeft);
                int iRight = panelRightInside.Children.IndexOf(tbRight);
                // An element can have only one parent, so both TextBlocks must be detached before
                // either is inserted into the other panel.
                panelLeftInside.Children.Remove(tbLeft);
                panelRightInside.Children.Remove(tbRight);
                // Inserting at the saved index works because each panel has just lost exactly one
                // child at that index, so the index is still within range.
                panelLeftInside.Children.Insert(iLeft, tbRight);
                panelRightInside.Children.Insert(iRight, tbLeft);
            }
            else
            {
                // Mirror of the first branch: the TextBlocks are found in each other's panels and
                // put back at the same indices.
                int iLeft = panelLeftInside.Children.IndexOf(tbRight);
                int iRight = panelRightInside.Children.IndexOf(tbLeft);
                panelLeftInside.Children.Remove(tbRight);
                panelRightInside.Children.Remove(tbLeft);
                panelLeftInside.Children.Insert(iLeft, tbLeft);
                panelRightInside.Children.Insert(iRight, tbRight);
            }
            // Flipped after either branch, so the field always describes where the two TextBlocks
            // now are.
            _isTextBlockExchanged = !_isTextBlockExchanged;
        }

        /// <summary>
        /// Moves btnLeft between the two inner panels, relabelling the clicked button through its
        /// field rather than through sender.
        /// </summary>
        private void btnMoveLeftButtonToRight_Click(object sender, RoutedEventArgs e)
        {
            if (!_isButtonMoved)
            {
                // Detaching first is required because an element cannot be added to a second panel
                // while it still has a parent.
                panelLeftInside.Children.Remove(btnLeft);
                // Add appends, so the button ends up last in panelRightInside, below any
                // RadioButton added there. It now resolves implicit Button styles through
                // panelRight's ancestors instead of panelLeftInside's.
                panelRightInside.Children.Add(btnLeft);
                btnMoveLeftButtonToRight.Content = "Move R button to L";
            }
            else
            {
                // Moving back also appends, so btnLeft returns as the last child of
                // panelLeftInside rather than to a saved index.
                panelRightInside.Children.Remove(btnLeft);
                panelLeftInside.Children.Add(btnLeft);
                btnMoveLeftButtonToRight.Content = "Move L button to R";
            }
            // Flipped after either branch so that the next click takes the opposite path.
            _isButtonMoved = !_isButtonMoved;
        }

        /// <summary>
        /// Removes the application-level styles keyed by the eleven types that
        /// AppendDefaultAppResources uses, including any entry under those keys that came from
        /// elsewhere in the application.
        /// </summary>
        private void ClearDefaultAppResources()
        {
            // Each Contains check lets the method run when some or all of the keys are absent, for
            // example on the first click or after an earlier clear.
            if (Application.Current.Resources.Contains(typeof(TextBlock)))
            {
                Application.Current.Resources.Remove(typeof(TextBlock));
            }
            if (Application.Current.Resources.Contains(typeof(Button)))
            {
                Application.Current.Resources.Remove(typeof(Button));
            }
            if (Application.Current.Resources.Contains(typeof(TextBox)))
            {
                Application.Current.Resources.Remove(typeof(TextBox));
            }
            if (Application.Current.Resources.Contains(typeof(Rectangle)))
            {
                Application.Current.Resources.Remove(typeof(Rectangle));
            }
            if (Application.Current.Resources.Contains(typeof(RadioButton)))
            {
                Application.Current.Resources.Remove(typeof(RadioButton));
            }
            if (Application.Current.Resources.Contains(typeof(CheckBox)))
            {
                Application.Current.Resources.Remove(typeof(CheckBox));
            }
            if (Application.Current.Resources.Contains(typeof(HyperlinkButton)))
            {
                Application.Current.Resources.Remove(typeof(HyperlinkButton));
            }
            if (Application.Current.Resources.Contains(typeof(ListBox)))
            {
                Application.Current.Resources.Remove(typeof(ListBox));
            }
            if (Application.Current.Resources.Contains(typeof(ListBoxItem)))
            {
                Application.Current.Resources.Remove(typeof(ListBoxItem));
            }
            if (Application.Current.Resources.Contains(typeof(ComboBox)))
            {
                Application.Current.Resources.Remove(typeof(ComboBox));
            }
            if (Application.Current.Resources.Contains(typeof(ComboBoxItem)))
            {
                Application.Current.Resources.Remove(typeof(ComboBoxItem));
            }
        }

        /// <summary>
        /// Adds one red style for each of the same eleven types to Application.Current.Resources,
        /// where they act as the implicit style for any element of that type that finds no closer
        /// style on its way up. Adding a key that is already present is not guarded here, so the
        /// caller clears first.
        /// </summary>
        private void AppendDefaultAppResources()
        {
            // The local variable is reused for each new Style, and each style gets its own brush
            // instance.
            var style = new Style(typeof(TextBlock));
            style.Setters.Add(new Setter(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.Red)));
            Application.Current.Resources.Add(typeof(TextBlock), style);

            style = new Style(typeof(Button));
            style.Setters.Add(new Setter(Button.BackgroundProperty, new SolidColorBrush(Colors.Red)));
            Application.Current.Resources.Add(typeof(Button), style);

            style = new Style(typeof(TextBox));
            style.Setters.Add(new Setter(TextBox.BackgroundProperty, new SolidColorBrush(Colors.Red)));
            Application.Current.Resources.Add(typeof(TextBox), style);

            // Rectangle is a shape, not a control; its setter targets Fill, because shapes have no
            // Background.
            style = new Style(typeof(Rectangle));
            style.Setters.Add(new Setter(Rectangle.FillProperty, new SolidColorBrush(Colors.Red)));
            Application.Current.Resources.Add(typeof(Rectangle), style);

            style = new Style(typeof(RadioButton));
            style.Setters.Add(new Setter(RadioButton.ForegroundProperty, new SolidColorBrush(Colors.Red)));
            Application.Current.Resources.Add(typeof(RadioButton), style);

            style = new Style(typeof(CheckBox));
            style.Setters.Add(new Setter(CheckBox.ForegroundProperty, new SolidColorBrush(Colors.Red)));
            Application.Current.Resources.Add(typeof(CheckBox), style);

            style = new Style(typeof(HyperlinkButton));
            // Button.BackgroundProperty is the same property object as Control.BackgroundProperty
            // reached through a derived type, so the setter applies to a HyperlinkButton even
            // though it is not a Button.
            style.Setters.Add(new Setter(Button.BackgroundProperty, new SolidColorBrush(Colors.Red)));
            Application.Current.Resources.Add(typeof(HyperlinkButton), style);

            style = new Style(typeof(ListBox));
            style.Setters.Add(new Setter(ListBox.BackgroundProperty, new SolidColorBrush(Colors.Red)));
            Application.Current.Resources.Add(typeof(ListBox), style);

            style = new Style(typeof(ListBoxItem));
            style.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, new SolidColorBrush(Colors.Red)));
            Application.Current.Resources.Add(typeof(ListBoxItem), style);


            // ComboBox and ComboBoxItem get separate keys, so the box and its items are styled
            // independently. The same holds for ListBox and ListBoxItem above.
            style = new Style(typeof(ComboBox));
            style.Setters.Add(new Setter(ComboBox.BackgroundProperty, new SolidColorBrush(Colors.Red)));
            Application.Current.Resources.Add(typeof(ComboBox), style);

            style = new Style(typeof(ComboBoxItem));
            style.Setters.Add(new Setter(ComboBoxItem.BackgroundProperty, new SolidColorBrush(Colors.Red)));
            Application.Current.Resources.Add(typeof(ComboBoxItem), style);
        }

        /// <summary>
        /// Toggles the application-wide red styles by the exact text of the button's label.
        /// </summary>
        private void btnAddOrClearAppResources_Click(object sender, RoutedEventArgs e)
        {
            // Content.ToString() compares the label text, and any other label counts as the clear
            // branch.
            if (((Button)sender).Content.ToString() == "Add default app resources")
            {
                // Clearing before appending keeps Add from meeting a key that is already present,
                // such as one left by an earlier add.
                ClearDefaultAppResources();
                AppendDefaultAppResources();
                ((Button)sender).Content = "Clear default app resources";
            }
            else
            {
                // The clear branch only removes entries, so after it the elements fall back to
                // panel-level styles or to no implicit style.
                ClearDefaultAppResources();
                ((Button)sender).Content = "Add default app resources";
            }
        }

        /// <summary>
        /// Toggles a blue TextBlock style on panelLeft, the outer left panel, so it reaches every
        /// TextBlock inside panelLeftInside. For example, when the label reads "Remove TextBlock
        /// Style", one click removes the key and relabels the button to "Add", and the next click
        /// adds a fresh blue style and relabels it to "Remove".
        /// </summary>
        private void btnAddOrRemoveTextBlockStyle_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelLeft.Resources, typeof(TextBlock), sender, new SolidColorBrush(Colors.Blue), "Add TextBlock Style", "Remove TextBlock Style");
        }

        /// <summary>
        /// Puts the Button style on the inner panel, panelLeftInside, so it reaches btnLeft only
        /// while that button has not been moved to the right.
        /// </summary>
        private void btnAddOrRemoveButtonStyle_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelLeftInside.Resources, typeof(Button), sender, new SolidColorBrush(Colors.Blue), "Add Button Style", "Remove Button Style");
        }

        /// <summary>
        /// Toggles a RadioButton named rbAdded in panelRightInside, following the same
        /// add-by-label, remove-by-name pattern as the TextBlock handler.
        /// </summary>
        private void btnAddOrRemoveRadioButton_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rb = null;
            if (((Button)sender).Content.ToString() == "Add A RadioButton")
            {
                // The name is what the remove branch searches for.
                rb = new RadioButton { Name = "rbAdded", Margin = new Thickness(5), Width = 150, Height = 23, Content = "RadioButton(Right)" };

                // Appended at the end of the panel, so it comes under whatever RadioButton style
                // panelRightInside or its ancestors hold.
                panelRightInside.Children.Add(rb);
                ((Button)sender).Content = "Remove A RadioButton";
            }
            else
            {
                // A null result leaves both the panel and the label unchanged.
                rb = panelRightInside.FindName("rbAdded") as RadioButton;
                if (rb != null)
                {
                    panelRightInside.Children.Remove(rb);
                    ((Button)sender).Content = "Add A RadioButton";
                }
            }
        }

        /// <summary>
        /// The yellow HyperlinkButton style goes on panelRightInside itself, the closest dictionary
        /// for the HyperlinkButton in that panel.
        /// </summary>
        private void btnAddOrRemoveHyperlinkButtonStyle_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelRightInside.Resources, typeof(HyperlinkButton), sender, new SolidColorBrush(Colors.Yellow), "Add HyperlinkButton Style", "Remove HyperlinkButton Style");
        }

        /// <summary>
        /// The ComboBox style and the ComboBoxItem style share panelComboBox.Resources under
        /// different Type keys, so toggling one never removes the other.
        /// </summary>
        private void btnAddOrRemoveComboBoxStyle_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelComboBox.Resources, typeof(ComboBox), sender, new SolidColorBrush(Colors.Blue), "Add ComboBox Style", "Remove ComboBox Style");
        }

        /// <summary>
        /// This dictionary is on the panel that holds the ComboBox.
        /// </summary>
        private void btnAddOrRemoveComboBoxItemStyle_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelComboBox.Resources, typeof(ComboBoxItem), sender, new SolidColorBrush(Colors.Blue), "Add ComboBoxItem Style", "Remove ComboBoxItem Style");
        }

        /// <summary>
        /// Both label strings are the same, so every click takes the add path in AddOrRemoveStyle.
        /// It removes any ComboBox style, blue or gray, adds a gray one, and leaves the label
        /// unchanged. The blue toggle's label is not updated, so after this runs that label may
        /// still read "Remove ComboBox Style"; clicking it then removes the gray style.
        /// </summary>
        private void btnChangeComboBoxStyle_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelComboBox.Resources, typeof(ComboBox), sender, new SolidColorBrush(Colors.Gray), "Change ComboBox Style(Gray)", "Change ComboBox Style(Gray)");
        }

        /// <summary>
        /// Same blue-style toggle as the ComboBox case, on the ListBox panel.
        /// </summary>
        private void btnAddOrRemoveListBoxStyle_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelListBox.Resources, typeof(ListBox), sender, new SolidColorBrush(Colors.Blue), "Add ListBox Style", "Remove ListBox Style");
        }

        /// <summary>
        /// The ListBoxItem key sits beside the ListBox key in the same dictionary.
        /// </summary>
        private void btnAddOrRemoveListBoxItemStyle_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelListBox.Resources, typeof(ListBoxItem), sender, new SolidColorBrush(Colors.Blue), "Add ListBoxItem Style", "Remove ListBoxItem Style");
        }

        /// <summary>
        /// Always replaces the ListBox style with a gray one, with the same label interplay as the
        /// ComboBox gray button above.
        /// </summary>
        private void btnChangeListBoxStyle_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelListBox.Resources, typeof(ListBox), sender, new SolidColorBrush(Colors.Gray), "Change ListBox Style(Gray)", "Change ListBox Style(Gray)");
        }

        /// <summary>
        /// Toggles the implicit Button style stored in the templated TextBox's own Resources,
        /// building the style in code rather than through AddOrRemoveStyle, because this style also
        /// sets a Template.
        /// </summary>
        private void btnAddOrRemoveButtonStyleFromTextBoxResources_Click(object sender, RoutedEventArgs e)
        {
            // The remove branch runs only while the label says "Remove TextBox Style".
            if (((Button)sender).Content.ToString() == "Remove TextBox Style")
            {
                // If the key is already missing, the label is left as it is.
                if (txtTemplated.Resources.Contains(typeof(Button)))
                {
                    txtTemplated.Resources.Remove(typeof(Button));
                    ((Button)sender).Content = "Add TextBox Style";
                }
                // Returns in every case from the remove branch, so a failed remove never falls
                // through to the add code below.
                return;
            }

            // Button Style
            var style = new Style(typeof(Button));
            // The Border paints the Background value through TemplateBinding, so the blue
            // Background setter added below is what makes the button visible, and ContentPresenter
            // shows its content.
            string controlTemplateString = @"<ControlTemplate " + Xmlns + @"><Border Background='{TemplateBinding Background}'><ContentPresenter/></Border></ControlTemplate>";
            // The as cast yields null if the parsed root is not a ControlTemplate, and that null
            // would then become the setter's value.
            ControlTemplate controlTemplate = XamlReader.Load(controlTemplateString) as ControlTemplate;
            style.Setters.Add(new Setter(Button.TemplateProperty, controlTemplate));
            // Setter order does not matter here; the Template setter and the Background setter are
            // both applied to each Button that picks up this style.
            style.Setters.Add(new Setter(Button.BackgroundProperty, new SolidColorBrush(Colors.Blue)));
            // The add path does not check for an existing key. It is reached only when the label
            // reads otherwise, and this handler sets that label only after removing the key.
            txtTemplated.Resources.Add(typeof(Button), style);

            ((Button)sender).Content = "Remove TextBox Style";
        }

        /// <summary>
        /// Blue StackPanel style on the gray panel that holds btnControlTemplate, one level above
        /// the button whose template contains a StackPanel.
        /// </summary>
        private void btnAddOrRemoveStackPanelStyleToPanel_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelButtonControlTemplate.Resources, typeof(StackPanel), sender, new SolidColorBrush(Colors.Blue), "Add StackPanel Style to Panel(Blue)", "Remove StackPanel Style from Panel");
        }

        /// <summary>
        /// Switches btnControlTemplate between two parsed templates instead of editing a
        /// dictionary. Each template builds a Grid with a 100 by 100 StackPanel inside it.
        /// </summary>
        private void btnAddOrRemoveStackPanelStyleToTemplate_Click(object sender, RoutedEventArgs e)
        {
            string controlTemplateString;
            // The clicked button's label picks which template to load, as in the other toggles.
            if (((Button)sender).Content.ToString() == "Add StackPanel Style to Template(Yellow)")
            {
                // This version carries its own implicit StackPanel style in the Grid's Resources,
                // so the yellow style travels with the template and sits closer to the inner
                // StackPanel than any outer dictionary.
                controlTemplateString = @"<ControlTemplate " + Xmlns + @"><Grid><Grid.Resources><Style TargetType='StackPanel'><Setter Property='Background' Value='Yellow'/></Style></Grid.Resources><StackPanel Width='100' Height='100'/></Grid></ControlTemplate>";
                // Assigning a new Template replaces the button's whole template tree, so the
                // previous Grid and StackPanel are discarded, not edited in place.
                btnControlTemplate.Template = XamlReader.Load(controlTemplateString) as ControlTemplate;
                ((Button)sender).Content = "Remove StackPanel Style from Template";
            }
            else
            {
                // Same tree without the Grid-level style, so the inner StackPanel again depends
                // only on dictionaries outside the template.
                controlTemplateString = @"<ControlTemplate " + Xmlns + @"><Grid><StackPanel Width='100' Height='100'/></Grid></ControlTemplate>";
                btnControlTemplate.Template = XamlReader.Load(controlTemplateString) as ControlTemplate;
                ((Button)sender).Content = "Add StackPanel Style to Template(Yellow)";
            }
        }

        /// <summary>
        /// Purple StackPanel style in btnControlTemplate's own Resources, between the outer panel's
        /// dictionary and the template's Grid dictionary.
        /// </summary>
        private void btnAddOrRemoveStackPanelStyleToButton_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(btnControlTemplate.Resources, typeof(StackPanel), sender, new SolidColorBrush(Colors.Purple), "Add StackPanel Style to Button(Purple)", "Remove StackPanel Style from Button");
        }

        /// <summary>
        /// Blue StackPanel style on the panel holding contentControl, whose content is a 100 by 100
        /// StackPanel.
        /// </summary>
        private void btnAddOrRemoveSPStyleToPanel_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelContentControlTemplate.Resources, typeof(StackPanel), sender, new SolidColorBrush(Colors.Blue), "Add StackPanel Style to Panel(Blue)", "Remove StackPanel Style from Panel");
        }

        /// <summary>
        /// Counterpart to the Button template toggle, for a ContentControl whose StackPanel arrives
        /// as Content through a ContentPresenter rather than being written into the template.
        /// </summary>
        private void btnAddOrRemoveSPStyleToTemplate_Click(object sender, RoutedEventArgs e)
        {
            string controlTemplateString;
            if (((Button)sender).Content.ToString() == "Add StackPanel Style to Template(Yellow)")
            {
                // The leading space in Xmlns separates it from the closing apostrophe of the
                // TargetType attribute. The yellow style lives in a Grid that wraps the
                // ContentPresenter, so the StackPanel shown as content sits inside that Grid.
                controlTemplateString = @"<ControlTemplate TargetType='ContentControl'" + Xmlns + @"><Grid><Grid.Resources><Style TargetType='StackPanel'><Setter Property='Background' Value='Yellow'/></Style></Grid.Resources><ContentPresenter/></Grid></ControlTemplate>";
                contentControl.Template = XamlReader.Load(controlTemplateString) as ControlTemplate;
                ((Button)sender).Content = "Remove StackPanel Style from Template";
            }
            else
            {
                // The plain template is just a ContentPresenter, with no Grid and no style.
                controlTemplateString = @"<ControlTemplate TargetType='ContentControl'" + Xmlns + @"><ContentPresenter/></ControlTemplate>";
                contentControl.Template = XamlReader.Load(controlTemplateString) as ControlTemplate;
                ((Button)sender).Content = "Add StackPanel Style to Template(Yellow)";
            }
        }

        /// <summary>
        /// Opens or closes the popup based on its IsOpen state rather than on the label, then
        /// relabels the button to match.
        /// </summary>
        private void btnShowPopup_Click(object sender, RoutedEventArgs e)
        {
            if (!popup.IsOpen)
            {
                // The popup's Border, panelPopupChild, has its own Resources, used by the
                // TextBlock style handler below.
                popup.IsOpen = true;
                ((Button)sender).Content = "Close Popup";
                // Returning here keeps the close branch from running right after opening.
                return;
            }
            // If the popup was closed with its X button, the label still reads "Close Popup"; the
            // next click then finds IsOpen false, opens it and sets that same label again.
            popup.IsOpen = false;
            ((Button)sender).Content = "Show Popup";
        }

        /// <summary>
        /// Drag handler for the Thumb in the popup's title bar, which moves the popup by the
        /// distance dragged.
        /// </summary>
        private void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Each event adds the change since the previous DragDelta, so the offsets build up
            // over the drag. For example, two events of 5 and 3 pixels down move the popup 8
            // pixels in total.
            popup.VerticalOffset += e.VerticalChange;
            popup.HorizontalOffset += e.HorizontalChange;
            // Forces a layout pass right away so the popup follows the pointer during the drag.
            base.UpdateLayout();
        }

        /// <summary>
        /// Close handler for the red X button inside the popup. It does not touch btnShowPopup's
        /// label.
        /// </summary>
        private void CloseDialog(object sender, RoutedEventArgs e)
        {
            popup.IsOpen = false;
        }

        /// <summary>
        /// Blue TextBox style on panelPopupParent, the StackPanel that declares the Popup, so it
        /// shows whether the TextBox inside the popup finds styles through the popup's parent.
        /// </summary>
        private void btnAddOrRemoveTextBoxStyleToPopParent_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelPopupParent.Resources, typeof(TextBox), sender, new SolidColorBrush(Colors.Blue), "Add TextBox style to Parent", "Remove TextBox style from Parent");
        }

        /// <summary>
        /// Blue TextBlock style on the Border that is the popup's child, the closest dictionary to
        /// the popup's TextBlock.
        /// </summary>
        private void btnAddOrRemoveTextBlockStyleToPopChildPanel_Click(object sender, RoutedEventArgs e)
        {
            AddOrRemoveStyle(panelPopupChild.Resources, typeof(TextBlock), sender, new SolidColorBrush(Colors.Blue), "Add TextBlock style to Child", "Remove TextBlock style from Child");
        }

        #endregion

        #region Util

        /// <summary>
        /// Shared toggle that ensures the dictionary holds at most one style for the given type.
        /// buttonString1 is the add label and buttonString2 the remove label, and value is the
        /// brush the setter assigns.
        /// </summary>
        private void AddOrRemoveStyle(ResourceDictionary resourceDictionary, Type type, object buttonClicked, object value, string buttonString1, string buttonString2)
        {
            // Any existing entry is removed first, whichever path follows. This keeps Add below
            // from meeting a duplicate key and lets the add path replace a style that is already
            // there.
            if (resourceDictionary.Contains(type))
            {
                resourceDictionary.Remove(type);
            }

            // If the label equals the add text, a fresh style is built; otherwise the removal
            // above is the whole action and the label goes back to the add text.
            if (((Button)buttonClicked).Content.ToString() == buttonString1)
            {
                // Only one setter is added, and the property it sets depends on the type below.
                var style = new Style(type);
                // Supports nine target types. TextBlock gets Foreground, and every other type gets
                // Background.
                if (type == typeof(Button))
                {
                    style.Setters.Add(new Setter(Button.BackgroundProperty, value));
                }
                else if (type == typeof(TextBlock))
                {
                    style.Setters.Add(new Setter(TextBlock.ForegroundProperty, value));
                }
                else if (type == typeof(HyperlinkButton))
                {
                    // HyperlinkButton uses Button.BackgroundProperty, which is the Control-level
                    // Background property and so applies to it.
                    style.Setters.Add(new Setter(Button.BackgroundProperty, value));
                }
                else if (type == typeof(TextBox))
                {
                    style.Setters.Add(new Setter(TextBox.BackgroundProperty, value));
                }
                else if (type == typeof(ComboBox))
                {
                    style.Setters.Add(new Setter(ComboBox.BackgroundProperty, value));
                }
                else if (type == typeof(ComboBoxItem))
                {
                    style.Setters.Add(new Setter(ComboBoxItem.BackgroundProperty, value));
                }
                else if (type == typeof(ListBox))
                {
                    style.Setters.Add(new Setter(ListBox.BackgroundProperty, value));
                }
                else if (type == typeof(ListBoxItem))
                {
                    style.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, value));
                }
                else if (type == typeof(StackPanel))
                {
                    style.Setters.Add(new Setter(StackPanel.BackgroundProperty, value));
                }
                else
                {
                    // Any other type throws, and by this point any earlier entry for that type has
                    // already been removed from the dictionary.
                    throw new Exception("Unknown Type!");
                }

                // Stored under the Type itself, which is what makes the style implicit for
                // elements of that type below this dictionary.
                resourceDictionary.Add(type, style);

                // When both labels are the same, as with the gray "Change" buttons, the label
                // stays fixed and every click replaces the style.
                if (buttonString1 != buttonString2)
                {
                    ((Button)buttonClicked).Content = buttonString2;
                }
            }
            else
            {
                ((Button)buttonClicked).Content = buttonString1;
            }
        }

        #endregion
    }
}
