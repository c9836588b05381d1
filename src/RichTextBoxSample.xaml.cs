/*
 * Links a formatting toolbar to the rich text box rtx. On each DispatcherTimer tick it serializes
 * rtx with RichTextSerializer into the rtxSerialized text box, so the markup of the edited content
 * is shown live.
 */
using Jolt.Test.Serializers;
using System.Windows.Controls;
using System.Windows.Threading;
using SilverlightControlDemoPage.HelperClasses.FormattingToolbarClasses;

namespace SilverlightControlDemoPage
{
    public partial class RichTextBoxSample : UserControl, ISampleContent
    {
        #region Private fields

        private RichTextSerializer serializer = new RichTextSerializer();
        private DispatcherTimer timer;

        #endregion

        #region Constructors

        public RichTextBoxSample()
        {
            InitializeComponent();

            // Gives the toolbar the rich text box it formats.
            formattingToolbar.RichTextControl = rtx;

            // Polls every 100 ms, so the serialized view can trail edits by up to about a tenth of
            // a second; it runs while the control is shown.
            timer = new DispatcherTimer();
            timer.Interval = System.TimeSpan.FromMilliseconds(100);
            timer.Tick += new System.EventHandler(timer_Tick);
            timer.Start();
            // Restarting on Loaded and stopping on Unloaded keeps ticks from running while the
            // control is out of the tree.
            Loaded += (s, e) => timer.Start();
            Unloaded += (s, e) => timer.Stop();
        }

        #endregion

        #region Event Handlers

        private void timer_Tick(object sender, System.EventArgs e)
        {
            // Replaces the whole text on each tick, not only the changed part.
            rtxSerialized.Text = serializer.SerializeObject(rtx).ToString();
        }

        #endregion

        #region ISampleContent

        /// <summary>
        /// Returns an empty string, so the code view shows nothing for this sample.
        /// </summary>
        public string GetXamlCode()
        {
            return "";
        }

        #endregion
    }
}
