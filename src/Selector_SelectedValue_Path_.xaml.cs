/*
 * Hosts a demo of a selector's SelectedValue and SelectedValuePath. The live layout is loaded by
 * InitializeComponent, and GetXamlCode returns matching markup as text for display. In that
 * markup, the second combo box follows the first through a one-way binding on SelectedValue. The
 * list box's selection is driven by three click handlers that read text boxes. The handlers keep
 * no state of their own and work only through the named elements lbox, lBoxSV, lBoxSVP and
 * lBoxSVSVP, so those names must stay in step with the XAML.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Data;


namespace SilverlightControlDemoPage
{
   public partial class Selector_SelectedValue_Path_Sample : UserControl, ISampleContent
   {
      public Selector_SelectedValue_Path_Sample()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Returns the sample's markup as one verbatim string; it is display text and is not parsed
      /// here.
      /// </summary>
      public string GetXamlCode()
      {
         // Attributes use single quotes so the verbatim string needs no escaping. The ServiceRepId
         // values in combobox1 equal the RepresentativeId values in comboBox2. Picking Bruno gives
         // SelectedValue 102, the binding copies 102 to comboBox2, and comboBox2 selects the item
         // whose RepresentativeId is 102, which is Bruno's rep.
         return
 @"
<Grid x:Name='LayoutRoot' Background='Orange'>
    <Grid.Resources>
        <local:DictionaryToStyleConverter x:Name='dictionaryToStyleConverter'/>
        <local:CustomerList x:Name='customers'/>
    </Grid.Resources>

    <StackPanel>
        <TextBlock Text='Select a customer to view the representative below:' Margin='10'
            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockStyle'}'/>
        
        <ComboBox Width='200' Height='30' x:Name='combobox1' DisplayMemberPath='FirstName' SelectedValuePath='ServiceRepId'
                  Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='comboBoxStyle'}'
                  ItemContainerStyle='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='comboBoxItemStyle'}' SelectionChanged='combobox1_SelectionChanged'>
            <local:Customer ServiceRepId='101' FirstName='Alba'/>
            <local:Customer ServiceRepId='102' FirstName='Bruno'/>
            <local:Customer ServiceRepId='103' FirstName='Cyril'/>
            <local:Customer ServiceRepId='104' FirstName='Dana'/>
        </ComboBox>

        <TextBlock Text='Representative:' Margin='10'
            Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockStyle'}'/>

        <ComboBox Width='200' Height='30' x:Name='comboBox2' DisplayMemberPath='FirstName' SelectedValuePath='RepresentativeId'
                  SelectedValue='{Binding ElementName=combobox1, Path=SelectedValue, Mode=OneWay}'
                  Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='comboBoxStyle'}'
                  ItemContainerStyle='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='comboBoxItemStyle'}'>

            <local:Customer RepresentativeId='101' FirstName='Alba's rep'/>
            <local:Customer RepresentativeId='102' FirstName='Bruno's rep'/>
            <local:Customer RepresentativeId='103' FirstName='Cyril's rep'/>
            <local:Customer RepresentativeId='104' FirstName='Dana's rep'/>

        </ComboBox>

        <TextBlock Text='use the fields below to drive selection in the listbox' Margin='10,35,10,10'
                   Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockStyle'}'/>

        <StackPanel Orientation='Horizontal' Margin='10,25,10,10'>
            <ListBox x:Name='lbox' ItemsSource='{StaticResource customers}' Width='150' Height='150' Margin='0,5,0,10' HorizontalAlignment='Left'
                     Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='listBoxStyle'}'
                     ItemContainerStyle='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='listBoxItemStyle'}'>
                <ListBox.ItemTemplate>
                    <DataTemplate>
                        <StackPanel Orientation='Horizontal'>
                            <TextBlock Padding='5,0,5,0' Text='{Binding FirstName}' />
                            <TextBlock Text='{Binding LastName}' />
                            <TextBlock Text=', ' />
                            <TextBlock Text='{Binding Address}' />
                        </StackPanel>
                    </DataTemplate>
                </ListBox.ItemTemplate>
            </ListBox>
            <StackPanel>
                <TextBox Width='100' x:Name='lBoxSV'
                         Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                <Button Width='100' Height='25' Content='Set SV' Click='Button_Click'
                        Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                <TextBox Width='100' x:Name='lBoxSVP'
                         Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBoxStyle'}'/>
                <Button Width='100' Height='25' Content='Set SVP' Click='Button_Click_1'
                        Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                <Button Width='120' Height='25' Content='Show SV and SVP' Click='Button_Click_2'
                        Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='buttonStyle'}'/>
                <TextBlock Width='300' x:Name='lBoxSVSVP'
                           Style='{Binding Converter={StaticResource dictionaryToStyleConverter}, ConverterParameter='textBlockStyle'}'/>
            </StackPanel>
        </StackPanel>


    </StackPanel>
</Grid>";
      }

      private void Button_Click(object sender, RoutedEventArgs e)
      {
         // Assigns the typed string as SelectedValue, and the list box looks for an item whose
         // value at SelectedValuePath equals it. A match needs a path naming a property whose
         // value compares equal to that string, for example FirstName with Alba.
         lbox.SelectedValue = lBoxSV.Text;
      }

      private void Button_Click_1(object sender, RoutedEventArgs e)
      {
         // An empty box becomes null rather than an empty path, so clearing the text resets
         // SelectedValuePath to unset, where the item itself serves as the selected value.
         lbox.SelectedValuePath = lBoxSVP.Text == string.Empty ? null : lBoxSVP.Text;
      }

      private void Button_Click_2(object sender, RoutedEventArgs e)
      {
         // A null SelectedValue or SelectedValuePath is shown as the word null, because calling
         // ToString on null would throw. For example, path FirstName with Bruno selected yields
         // "SV: Bruno   SVP: FirstName".
         var txt = string.Format("SV: {0}   SVP: {1}", lbox.SelectedValue == null ? "null" : lbox.SelectedValue.ToString(),
            lbox.SelectedValuePath == null ? "null" : lbox.SelectedValuePath);

         lBoxSVSVP.Text = txt;
         // The same text goes into a tooltip, so the full string stays readable when it is wider
         // than the text block.
         ToolTipService.SetToolTip(lBoxSVSVP, txt);
      }
   }
}
