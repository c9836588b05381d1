/*
 * Drives two command demos. For btnTest1, check boxes attach or remove a MyCustomCommand and a
 * CommandParameter, either through bindings or by direct assignment depending on _isUseBind1, and
 * two combo boxes set the command's AllowExecution, only the second also raising
 * CanExecuteChanged. For btnTest2, one combo box picks no command, an executable one or a blocked
 * one, bound or assigned per _isUseBind2, and another sets IsEnabled directly. The radio buttons
 * flip each mode flag before calling SetDefaultValue1 or SetDefaultValue2. Each command runs an
 * action built in the constructor that appends to its scenario's display text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace SilverlightControlDemoPage 
{
	public partial class ButtonSample : UserControl, ISampleContent
	{
		public ButtonSample()
		{
			InitializeComponent();
			
			// The actions append rather than assign, so earlier text in the block stays; a null
			// parameter is written as "(null)" instead of throwing on ToString.
			_command1 = delegate(object param) { tbDisplay1.Text += "Executing Command and CommandParameter is " + (param == null ? "(null)" : param.ToString()); };
			_command2 = delegate(object param) { tbDisplay2.Text += "Executing Command and CommandParameter is " + (param == null ? "(null)" : param.ToString()); };
		}

		public string GetXamlCode()
		{
			string xamlCode = "";
			xamlCode += "<Button Content=\"Default\" /> \n\n";
			xamlCode += "<Button Content=\"Red\" Background=\"Red\" /> \n\n";
			xamlCode += "<Button Content=\"Disabled\" IsEnabled=\"False\" /> \n\n";
			xamlCode += "<Button>\n";
			xamlCode += "   <Image Source=\"Resources/mixlogo.jpg\" />\n";
			xamlCode += "</Button>\n\n";
			xamlCode += "<Button>\n";
			xamlCode += "   <StackPanel>\n";
			xamlCode += "      <TextBlock Text=\"Text\" />\n";
			xamlCode += "      <Image Source=\"Resources/mixlogo.jpg\" />\n";
			xamlCode += "   </StackPanel>\n";
			xamlCode += "</Button>";

			return xamlCode;
		}

        //Property for Binding Scenario1
        public MyCustomCommand TestCommand1 { get; set; }
        /// <summary>
        /// TestCommand2 is the source for the "TestCommand2" binding path in binding mode, while
        /// TestCommand1 is assigned straight to btnTest1.Command in direct mode.
        /// </summary>
        public MyCustomCommand TestCommand2 { get; set; }

        //Property for Binding Scenario2
        public MyCustomCommand TestCommand3 { get; set; }
        /// <summary>
        /// TestCommand3 and TestCommand4 serve direct mode for btnTest2, and TestCommand5 and
        /// TestCommand6 are the binding sources in binding mode.
        /// </summary>
        public MyCustomCommand TestCommand4 { get; set; }
        public MyCustomCommand TestCommand5 { get; set; }
        public MyCustomCommand TestCommand6 { get; set; }
        
        /// <summary>
        /// True means btnTest1 gets its command and parameter through bindings; only the rdoBind1
        /// handlers change it.
        /// </summary>
        bool _isUseBind1 = true;
        /// <summary>
        /// Shared by every command created for btnTest1; assigned in the constructor, so it is set
        /// before any check box handler can wrap it.
        /// </summary>
        Action<object> _command1;
        
        private void btnTest1_Click(object sender, RoutedEventArgs e)
        {
            // Assigns rather than appends, so each click starts the display over.
            tbDisplay1.Text = "In btnTest1_Click method.\r\n";
        }

        private void ckbSetCommand_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUseBind1)
            {
                // A new command is created on every check, so AllowExecution starts back at true
                // regardless of the combo box selections.
                TestCommand2 = new MyCustomCommand(_command1);

                Binding binding = new Binding("TestCommand2");
                // Making this control the data context lets the path "TestCommand2" resolve to the
                // property above; the property is assigned first, so the binding picks up the new
                // instance when it is applied.
                this.panel1.DataContext = this;
                this.btnTest1.SetBinding(Button.CommandProperty, binding);
            }
            else
            {
                TestCommand1 = new MyCustomCommand(_command1);
                // Direct mode sets a local value, which the Unchecked handler removes by assigning
                // null.
                this.btnTest1.Command = TestCommand1;
            }
        }

        private void ckbSetCommand_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_isUseBind1)
            {
                // ClearValue drops the binding, so Command falls back to its default of null.
                this.btnTest1.ClearValue(Button.CommandProperty);
            }
            else
            {
                this.btnTest1.Command = null;
            }
        }

        private void ckbSetCommandParameter_Checked(object sender, RoutedEventArgs e)
        {
            if (_isUseBind1)
            {
                // The ElementName binding makes the parameter follow the text box as it is edited;
                // direct mode has to copy the text here and again in
                // txtCommandParameter_TextChanged.
                Binding binding = new Binding("Text");
                binding.ElementName = "txtCommandParameter";
                this.btnTest1.SetBinding(Button.CommandParameterProperty, binding);
            }
            else
            {
                // Null or empty text is stored as string.Empty.
                btnTest1.CommandParameter = string.IsNullOrEmpty(txtCommandParameter.Text) ? string.Empty : txtCommandParameter.Text;
            }
        }

        private void ckbSetCommandParameter_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_isUseBind1)
            {
                this.btnTest1.ClearValue(Button.CommandParameterProperty);
            }
            else
            {
                btnTest1.CommandParameter = null;
            }
        }

        private void cbCanExcute1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns while the combo box field is still null, which happens if the event fires
            // before InitializeComponent has set the named fields.
            if (cbCanExcute1 == null)
            {
                return;
            }

            if (_isUseBind1)
            {       
                // GetValue returns the effective value, so it finds the command whether it came
                // from the binding or a local value.
                MyCustomCommand cmd = (MyCustomCommand)btnTest1.GetValue(Button.CommandProperty);

                if (cmd != null)
                {
                    // The item is a "True" or "False" string. Setting AllowExecution here raises
                    // no CanExecuteChanged, so the button keeps its current enabled state until
                    // the command raises that event, which cbCanExcute2 does.
                    cmd.AllowExecution = Boolean.Parse(e.AddedItems[0] as string);
                }
            }
            else
            {
                if (this.btnTest1.Command != null)
                {
                    // Every command this file gives btnTest1 is a MyCustomCommand, so the as-cast
                    // yields the same object.
                    MyCustomCommand command = this.btnTest1.Command as MyCustomCommand;

                    command.AllowExecution = Boolean.Parse(e.AddedItems[0] as string);
                }
            }
        }

        private void cbCanExcute2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbCanExcute2 == null)
            {
                return;
            }

            if (_isUseBind1)
            {
                MyCustomCommand cmd = (MyCustomCommand)btnTest1.GetValue(Button.CommandProperty);

                if (cmd != null)
                {
                    cmd.AllowExecution = Boolean.Parse(e.AddedItems[0] as string);
                    // Raising the event makes the button call CanExecute again and enable or
                    // disable itself at once.
                    cmd.RaiseCanExecuteChanged();
                }
            }
            else
            {
                if (this.btnTest1.Command != null)
                {
                    MyCustomCommand command = this.btnTest1.Command as MyCustomCommand;

                    command.AllowExecution = Boolean.Parse(e.AddedItems[0] as string);
                    command.RaiseCanExecuteChanged();
                }
            }

        }

        private void txtCommandParameter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only direct mode needs this copy; in binding mode the ElementName binding already
            // carries the text.
            if (!_isUseBind1)
            {
                // The parameter is copied only while the parameter check box is checked, so
                // unchecking it keeps the parameter null.
                if (ckbSetCommandParameter.IsChecked.Value)
                {
                    btnTest1.CommandParameter = string.IsNullOrEmpty(txtCommandParameter.Text) ? string.Empty : txtCommandParameter.Text;
                }
            }
        }
		
		private void rdoBind1_Checked(object sender, RoutedEventArgs e)
		{
            // The flag changes before the reset, so Unchecked handlers fired during
            // SetDefaultValue1 clear the command the way the new mode does.
            _isUseBind1 = true;

            this.SetDefaultValue1();
		}

		private void rdoBind1_Unchecked(object sender, RoutedEventArgs e)
		{
            _isUseBind1 = false;

            this.SetDefaultValue1();
		}

        //To avoid null reference exception
        private void SetDefaultValue1()
        {
            // SetDefaultValue1 can run while the controls are still being created, for example
            // when a radio button's initial state fires its handler; it skips the reset until all
            // four fields exist.
            if (this.ckbSetCommand == null || this.ckbSetCommandParameter == null || this.cbCanExcute1 == null || this.cbCanExcute2 == null)
            {
                return;
            }

            // Unchecking fires the check boxes' Unchecked handlers under the new mode, which clear
            // only that mode's kind of value; the clears at the end of this method remove the
            // other kind.
            this.ckbSetCommand.IsChecked = false;
            this.ckbSetCommandParameter.IsChecked = false;
            // Setting the text fires TextChanged, which copies nothing because the parameter check
            // box was unchecked just above.
            txtCommandParameter.Text = "Runger";
            cbCanExcute1.SelectedIndex = 0;
            cbCanExcute2.SelectedIndex = 0;
            tbDisplay1.Text = string.Empty;

            // With no data context, any binding left on btnTest1 has no source to read.
            this.panel1.DataContext = null;

            // Both the local values and the bindings are removed, since the previous mode may have
            // used either.
            this.btnTest1.Command = null;
            btnTest1.CommandParameter = null;

            this.btnTest1.ClearValue(Button.CommandProperty);
            this.btnTest1.ClearValue(Button.CommandParameterProperty);
        }

        private void btnTest2_Click(object sender, RoutedEventArgs e)
        {
            // Assigns rather than appends, so each click starts the display over.
            tbDisplay2.Text = "In btnTest2_Click method.\r\n";
        }

        private void cbButton2IsEnabled_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbButton2IsEnabled == null)
            {
                return;
            }

            // IsEnabled is set directly on the button, apart from any command's CanExecute result.
            this.btnTest2.IsEnabled = Boolean.Parse(e.AddedItems[0] as string);
        }

        /// <summary>
        /// Same role as _isUseBind1, but for btnTest2; only the rdoBind2 handlers change it.
        /// </summary>
        bool _isUseBind2 = true;
        Action<object> _command2;

		private void rdoBind2_Checked(object sender, RoutedEventArgs e)
		{
            _isUseBind2 = true;

            this.SetDefaultValue2();
		}

		private void rdoBind2_Unchecked(object sender, RoutedEventArgs e)
		{
            _isUseBind2 = false;

            this.SetDefaultValue2();	
		}

        //To avoid null reference exception
        private void SetDefaultValue2()
        {
            // Returns while the controls are still being created; only cbButton2IsEnabled is
            // checked, although cbSetCommand is used next.
            if (cbButton2IsEnabled == null)
            {
                return;
            }

            // If the index actually changes, cbSetCommand_SelectionChanged clears the command
            // under the new mode; the clears below cover the old mode either way.
            cbSetCommand.SelectedIndex = 0;
            cbButton2IsEnabled.SelectedIndex = 0;
            tbDisplay2.Text = string.Empty;

            this.panel2.DataContext = null;

            this.btnTest2.Command = null;
            this.btnTest2.ClearValue(Button.CommandProperty);
        }

        private void cbSetCommand_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns if the event fires before the combo box field is set.
            if (cbSetCommand == null)
            {
                return;
            }

            if (_isUseBind2)
            {
                // Index 0 means no command, 1 a command whose CanExecute is true, and 2 one whose
                // CanExecute is false, which leaves the button disabled; any other index clears
                // the command.
                switch (cbSetCommand.SelectedIndex)
                {
                    case 0:
                        this.btnTest2.ClearValue(Button.CommandProperty);
                        break;
                    case 1:
                        // Each selection builds a new command with AllowExecution fixed in the
                        // initializer, so nothing needs to raise CanExecuteChanged later.
                        TestCommand5 = new MyCustomCommand(_command2) { AllowExecution = true };

                        Binding binding5 = new Binding("TestCommand5");
                        // The control becomes panel2's data context so the path names a property
                        // of this control.
                        this.panel2.DataContext = this;
                        this.btnTest2.SetBinding(Button.CommandProperty, binding5);
                        break;
                    case 2:
                        TestCommand6 = new MyCustomCommand(_command2) { AllowExecution = false };

                        Binding binding6 = new Binding("TestCommand6");
                        this.panel2.DataContext = this;
                        this.btnTest2.SetBinding(Button.CommandProperty, binding6);
                        break;
                    default:
                        this.btnTest2.ClearValue(Button.CommandProperty);
                        break;
                }
            }
            else
            {
                switch (cbSetCommand.SelectedIndex)
                {
                    case 0:
                        this.btnTest2.Command = null;
                        break;
                    case 1:
                        // Direct mode stores the command in TestCommand3 only as a holder; the
                        // button gets the instance by assignment.
                        TestCommand3 = new MyCustomCommand(_command2) { AllowExecution = true };
                        this.btnTest2.Command = TestCommand3;
                        break;
                    case 2:
                        TestCommand4 = new MyCustomCommand(_command2) { AllowExecution = false };
                        this.btnTest2.Command = TestCommand4;
                        break;
                    default:
                        this.btnTest2.Command = null;
                        break;
                }
            }
        }    

        /// <summary>
        /// CanExecute reports AllowExecution whatever the parameter, and Execute passes the
        /// parameter to the stored action. The parameterless constructor leaves the action null, so
        /// one must be given through the other constructor or SetExecuteCommand before Execute
        /// runs. Changing AllowExecution notifies nothing until RaiseCanExecuteChanged is called.
        /// </summary>
        public class MyCustomCommand : ICommand
        {
            public bool AllowExecution { get; set; }

            Action<object> _executeCommand;

            public MyCustomCommand()
            {
                AllowExecution = true;
            }

            public MyCustomCommand(Action<object> ExecuteCommand)
                : this()
            {
                this._executeCommand = ExecuteCommand;
            }

            public void SetExecuteCommand(Action<object> ExecuteCommand)
            {
                this._executeCommand = ExecuteCommand;
            }

            public void RaiseCanExecuteChanged()
            {
                // The event is raised only when handlers are attached, with this command as
                // sender.
                if (CanExecuteChanged != null)
                {
                    CanExecuteChanged(this, new EventArgs());
                }
            }

            public bool CanExecute(object parameter)
            {
                return AllowExecution;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                // Runs the action with whatever parameter the button passes, including null.
                _executeCommand(parameter);
            }
        }
	}
}
