/*
 * Demonstrates clipboard access from a text box whose cut, copy and paste run through code instead
 * of its built-in key handling. The custom box withholds Control (Apple on Mac OS X) with X, C or
 * V from its base class. The page's key handler and buttons route those actions to DoCut, DoCopy
 * and DoPaste, which call the box's methods and log the outcome. The delay buttons queue the same
 * calls on the Dispatcher, and a timer polls the clipboard for a status line.
 */
namespace SilverlightControlDemoPage
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Security;
    using System.Windows.Threading;
    public partial class TextBox___ClipboardSample : UserControl, ISampleContent
    {
        public TextBox___ClipboardSample()
        {
            InitializeComponent();

            Log("Log:");
        }

        /// <summary>
        /// Returns markup for display only. Single quotes keep the verbatim string free of doubled
        /// quotes.
        /// </summary>
        public string GetXamlCode()
        {
            return @"
<Grid x:Name='LayoutRoot' Background='Beige'>
    <Grid.RowDefinitions>
        <RowDefinition Height='Auto' />
        <RowDefinition Height='*' />
    </Grid.RowDefinitions>
    <StackPanel Grid.Row='0'>
        <TextBlock x:Name='status' Loaded='status_Loaded' />
        <Button Content='Toggle fullscreen mode' Click='Button_Click' />
        <local:CustomClipboardOpsTextBox x:Name='myCustomTextBox' KeyDown='textBox_KeyDown' />
        <Grid>
            <Grid.RowDefinitions>
                <RowDefinition Height='Auto' />
                <RowDefinition Height='Auto' />
                <RowDefinition Height='Auto' />
            </Grid.RowDefinitions>
            <Grid.ColumnDefinitions>
                <ColumnDefinition Width='Auto' />
                <ColumnDefinition Width='Auto' />
                <ColumnDefinition Width='Auto' />
                <ColumnDefinition Width='Auto' />
            </Grid.ColumnDefinitions>

            <TextBlock Text='Regular buttons: '             Grid.Row='0' Grid.Column='0' VerticalAlignment='Center' />
            <Button Content='CutButton' Click='DoCut'       Grid.Row='0' Grid.Column='1' />
            <Button Content='CopyButton' Click='DoCopy'     Grid.Row='0' Grid.Column='2' />
            <Button Content='PasteButton' Click='DoPaste'   Grid.Row='0' Grid.Column='3' />

            <TextBlock Text='Non-user-initiated buttons: '          Grid.Row='2' Grid.Column='0' VerticalAlignment='Center' />
            <Button Content='DelayCutButton' Click='DelayCut'       Grid.Row='2' Grid.Column='1' />
            <Button Content='DelayCopyButton' Click='DelayCopy'     Grid.Row='2' Grid.Column='2' />
            <Button Content='DelayPasteButton' Click='DelayPaste'   Grid.Row='2' Grid.Column='3' />
        </Grid>
    </StackPanel>
    <ScrollViewer Margin='15' Grid.Row='1'>
        <TextBlock x:Name='log' />
    </ScrollViewer>
</Grid>";
        }

        private void Log(string msg)
        {
            log.Text += msg + "\n";
        }

        /// <summary>
        /// Logs the removed text, or a notice when Cut returns an empty string because nothing was
        /// selected. A SecurityException, raised when clipboard access is refused, is shown in a
        /// message box and logged instead of propagating.
        /// </summary>
        private void DoCut(object sender, EventArgs e)
        {
            try
            {
                string data = myCustomTextBox.Cut();
                if (String.IsNullOrEmpty(data))
                {
                    Log("Cut operation resulted in empty string");
                }
                else
                {
                    Log("Cut operation completed succesfully: " + data);
                }
            }
            catch (SecurityException ex)
            {
                MessageBox.Show("Clipboard access denied: " + ex);
                Log("Cut operation failed: " + ex.Message);
            }
        }

        private void DoCopy(object sender, EventArgs e)
        {
            try
            {
                string data = myCustomTextBox.Copy();
                if (String.IsNullOrEmpty(data))
                {
                    Log("Copy operation resulted in empty string");
                }
                else
                {
                    Log("Copy operation completed succesfully: " + data);
                }
            }
            catch (SecurityException ex)
            {
                MessageBox.Show("Clipboard access denied: " + ex);
                Log("Copy operation failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Logs the inserted text, following the same logging and exception pattern as DoCut.
        /// </summary>
        private void DoPaste(object sender, EventArgs e)
        {
            try
            {
                string data = myCustomTextBox.Paste();
                if (String.IsNullOrEmpty(data))
                {
                    Log("Paste operation resulted in empty string");
                }
                else
                {
                    Log("Paste operation completed succesfully: " + data);
                }
            }
            catch (SecurityException ex)
            {
                MessageBox.Show("Clipboard access denied: " + ex);
                Log("Paste operation failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Handles the same modifier and key combinations that CustomClipboardOpsTextBox.OnKeyDown
        /// withholds from the base class, so these shortcuts run through the logged methods instead
        /// of the default handling.
        /// </summary>
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (CustomClipboardOpsTextBox.IsClipboardModifier())
            {
                switch (e.Key)
                {
                    case Key.X:
                        DoCut(sender, e);
                        break;
                    case Key.C:
                        DoCopy(sender, e);
                        break;
                    case Key.V:
                        DoPaste(sender, e);
                        break;
                }
            }
        }

        /// <summary>
        /// Polls once per second because no clipboard-change event is used here; the timer stops
        /// when the status line leaves the screen, and the next Loaded starts a new one.
        /// </summary>
        private void status_Loaded(object sender, RoutedEventArgs e)
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);

            timer.Tick += new EventHandler((s, a) =>
                {
                    // ToUpper turns the Boolean text into TRUE or FALSE.
                    status.Text = "Clipboard contains text: " + Clipboard.ContainsText().ToString().ToUpper();
                });

            status.Unloaded += (s, a) => timer.Stop();
            timer.Start();
        }

        /// <summary>
        /// BeginInvoke queues the operation and returns at once, so the cut runs after this click
        /// handler has finished rather than inside it.
        /// </summary>
        private void DelayCut(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(() => DoCut(sender, e));
        }

        private void DelayCopy(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(() => DoCopy(sender, e));
        }

        private void DelayPaste(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(() => DoPaste(sender, e));
        }
    }

    /// <summary>
    /// Text box that leaves the cut, copy and paste shortcuts to outside code and passes every
    /// other key to the base TextBox.
    /// </summary>
    public class CustomClipboardOpsTextBox : TextBox
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Base handling is skipped only when the clipboard modifier is held and the key is X,
            // C or V. For example, Control with A, or X without the modifier, still reaches the
            // base.
            if (!CustomClipboardOpsTextBox.IsClipboardModifier() ||
                (e.Key != Key.X && e.Key != Key.C && e.Key != Key.V))
            {
                base.OnKeyDown(e);
            }
            // else base.KeyDown() won't be called,
            // and therefore default operations won't execute
        }

        /// <summary>
        /// Reads the static Keyboard.Modifiers, so it reflects the keys held at the time of the
        /// call. The Apple key counts on Mac OS X and Control counts everywhere else, and the mask
        /// test allows other modifiers such as Shift to be held as well.
        /// </summary>
        public static bool IsClipboardModifier()
        {
            if (System.Environment.OSVersion.Platform == PlatformID.MacOSX)
            {
                return (Keyboard.Modifiers & ModifierKeys.Apple) == ModifierKeys.Apple;
            }
            return (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
        }

        /// <summary>
        /// Puts the selected text on the clipboard, deletes it from the box and returns it. With no
        /// selection it returns an empty string and leaves the clipboard alone. The clipboard is
        /// written before the selection is cleared, so an exception from SetText leaves the text in
        /// place.
        /// </summary>
        public string Cut()
        {
            string result;
            if (!String.IsNullOrEmpty(SelectedText))
            {
                result = SelectedText;
                Clipboard.SetText(SelectedText);
                this.SelectedText = "";
            }
            else
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Works like Cut but keeps the selected text in the box.
        /// </summary>
        public string Copy()
        {
            string result;
            if (!String.IsNullOrEmpty(SelectedText))
            {
                Clipboard.SetText(SelectedText);
                result = SelectedText;
            }
            else
            {
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Replaces the selection with the clipboard text, or inserts it at the caret when nothing
        /// is selected, and returns the text that was read.
        /// </summary>
        public string Paste()
        {
            string text = Clipboard.GetText();
            this.SelectedText = text;
            return text;
        }
    }
}
