using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Browser;

namespace SilverlightControlDemoPage
{
    public partial class App : Application
    {

        public App()
        {
            this.Startup += this.OnStartup;
            this.Exit += this.OnExit;
            this.UnhandledException += this.OnUnhandledException;

            InitializeComponent();
        }

        private void OnStartup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new Page();
        }

        private void OnExit(object sender, EventArgs e)
        {
        }
        private void OnUnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // If the app is running outside of the debugger then report the exception using
            // the browser's exception mechanism. On IE this will display it a yellow alert 
            // icon in the status bar and Firefox will display a script error.
            if (!System.Diagnostics.Debugger.IsAttached)
            {

                // NOTE: This will allow the application to continue running after an exception has been thrown
                // but not handled. 
                e.Handled = true;
                Application.Current.RootVisual.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }
        /// <summary>
        /// Runs on the dispatcher after the handler returns, so the page can take the script error
        /// while the app keeps running.
        /// </summary>
        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Backslashes are doubled and double quotes become single quotes so the text
                // cannot end the JavaScript string literal; every line break style becomes a
                // literal \n.
                errorMsg = errorMsg.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", @"\n").Replace("\n", @"\n").Replace("\r", @"\n");

                // Any failure here, such as the HTML bridge being unavailable, is swallowed so
                // error reporting never raises a second unhandled exception.
                System.Windows.Browser.HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight 2 Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
