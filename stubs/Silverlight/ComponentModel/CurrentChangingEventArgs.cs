// Stand-in for Silverlight's System.ComponentModel.CurrentChangingEventArgs and CurrentChangingEventHandler.
namespace System.ComponentModel
{
    /// <summary>
    /// Raised before a collection view's current item changes; a handler may cancel when it is cancelable.
    /// </summary>
    public class CurrentChangingEventArgs : EventArgs
    {
        private bool _cancel;
        private readonly bool _isCancelable;

        public CurrentChangingEventArgs(bool isCancelable)
        {
            _isCancelable = isCancelable;
        }

        public bool Cancel
        {
            get { return _cancel; }
            set
            {
                if (value && !_isCancelable)
                {
                    throw new InvalidOperationException("CurrentChanging cannot be canceled.");
                }
                _cancel = value;
            }
        }
    }

    public delegate void CurrentChangingEventHandler(object sender, CurrentChangingEventArgs e);
}
