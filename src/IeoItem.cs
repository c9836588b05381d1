using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace SilverlightControlDemoPage
{
    //IeoItem adds IEditableObject support to an object.
    //Assumes that the data set is relatively small - the 
    //editable state consists of a copy of the original data
    //stored locally.
    public class IeoItem : Item, IEditableObject
    {
        /// <summary>
        /// Null means no edit is in progress; CancelEdit checks this.
        /// </summary>
        protected IeoItem _uneditedItem = null;

        //public parameterless constructor is required for XAML deserialzation
        //Note also that initializing values in constructors (rather than in
        //field variable initializers) is required for XAML deserialization.
        //Silverlight3 and earlier.
        public IeoItem()
        {
        }

        public IeoItem(string lowercaseString, string uppercaseString, int negativeInt, int positiveInt)
            : base(lowercaseString, uppercaseString, negativeInt, positiveInt)
        {
        }

        #region IEditableObject Members

        /// <summary>
        /// A second BeginEdit overwrites the snapshot, so CancelEdit rolls back only to the latest
        /// call. The copy is built through the constructor and so runs its own validation.
        /// </summary>
        void IEditableObject.BeginEdit()
        {
            //Save the current values
            _uneditedItem = new IeoItem(
                this.LowercaseString, 
                this.UppercaseString,
                this.NegativeInt, 
                this.PositiveInt);
        }

        void IEditableObject.CancelEdit()
        {
            //If BeginEdit has been called, roll back to the stored values
            if (_uneditedItem != null)
            {
                // Restored through the setters, in this order, so only fields that differ raise
                // error and PropertyChanged events.
                this.LowercaseString = _uneditedItem.LowercaseString;
                this.UppercaseString = _uneditedItem.UppercaseString;
                this.NegativeInt = _uneditedItem.NegativeInt;
                this.PositiveInt = _uneditedItem.PositiveInt;

                // Cleared so a repeated CancelEdit, or one after EndEdit, changes nothing.
                _uneditedItem = null;
            }
        }

        void IEditableObject.EndEdit()
        {
            // Keeps the current values and drops the snapshot.
            _uneditedItem = null;
        }

        #endregion IEditableObject Members
    }
}
