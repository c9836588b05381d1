using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SilverlightControlDemoPage
{
    //Item is a sample object type for databinding with validation
    //it's the base type for other more advanced demo object types.
    public class Item : INotifyPropertyChanged
    {

#region Private Members

        private string _uppercaseString;
        protected string _uppercaseStringError;
        private string _lowercaseString;
        protected string _lowercaseStringError;

        private int _positiveInt;
        protected string _positiveIntError;
        private int _negativeInt;
        protected string _negativeIntError;

        protected List<string> _objectErrors;

        /// <summary>
        /// The stored error is compared against these strings, so they act as the error values
        /// themselves. Each is named for the property that reports it: NegativeIntError is the text
        /// shown for NegativeInt, which is why it speaks of positive numbers.
        /// </summary>
        public static string NegativeIntError = "Positive numbers are not allowed.";
        public static string PositiveIntError = "Negative numbers are not allowed.";
        public static string LowercaseStringError = "Uppercase letters are not allowed.";
        public static string UppercaseStringError = "Lowercase letters are not allowed.";
        public static string ObjectIntError = "NegativeInt cannot be the negative of PositiveInt";
        public static string ObjectStringError = "LowercaseString and UppercaseString cannot differ only in capitalization.";
        #endregion Private Members

        //public parameterless constructor is required for XAML deserialzation
        //Note also that initializing values in constructors (rather than in
        //field variable initializers) is required for XAML deserialization.
        //Silverlight 3.0 and earlier.
        public Item()
        {
            // This list must exist before any setter runs, because every setter calls
            // ValidateObject, which reads its Count.
            _objectErrors = new List<string>();
        }

        public Item(string lowercaseString, string uppercaseString, int negativeInt, int positiveInt)
        {
            // Created first for the same reason: the assignments below go through the setters.
            _objectErrors = new List<string>();

            // Each assignment runs validation while the later fields are still at their defaults.
            // With ItemList's i = 0, NegativeInt = 0 meets PositiveInt still at 0, so
            // ObjectIntError is raised and then cleared when PositiveInt becomes 1. A value equal
            // to the default (null or 0) skips its setter entirely.
            LowercaseString = lowercaseString;
            UppercaseString = uppercaseString;
            NegativeInt = negativeInt;
            PositiveInt = positiveInt;
        }

        //Descriptive string
        public override string ToString()
        {
            return String.Format("Item: LowercaseString = {0}, UppercaseString = {1}, PositiveInt = {2}, NegativeInt = {3}",
                LowercaseString,
                UppercaseString,
                PositiveInt,
                NegativeInt);
        }

        #region Public Properties
        //Note: public properties (against protected/private) are required for DataBindings and DependencyProperty

        //UppercaseString - rejects lowercase characters
        public string UppercaseString
        {
            get
            {
                return _uppercaseString;
            }
            // Null and empty are accepted. Otherwise the text must equal its ToUpper form, so
            // digits and spaces pass: "UPPER 3" is valid and "Upper 3" is not.
            set
            {
                // Setting the same value does nothing: no validation and no events.
                if (_uppercaseString != value)
                {
                    string oldError = null;
                    // Stored before validating because ValidateObject reads the fields, not the
                    // incoming value.
                    _uppercaseString = value;

                    // If we are currently in error then save the current error string
                    if (!String.IsNullOrEmpty(_uppercaseStringError))
                        oldError = UppercaseStringError;

                    //If we have a bad value, populate _uppercaseStringError            
                    if (!String.IsNullOrEmpty(value) &&
                        String.Compare(value, value.ToUpper()) != 0)
                        _uppercaseStringError = UppercaseStringError;
                    else
                        _uppercaseStringError = null;

                    //Check for any state change and raise a new OnErrorsChanged
                    if(!String.Equals(_uppercaseStringError, oldError))
                        OnErrorsChanged("UppercaseString");

                    //This item has object-level errors - check them
                    ValidateObject();

                    //Raise Property Changed After any Error Events have been raised
                    RaisePropertyChanged("UppercaseString");
                }
            }
        }

        //LowercaseString - rejects UPPERCASE characters
        public string LowercaseString
        {
            get
            {
                return _lowercaseString;
            }
            // Null and empty are accepted. Any character that ToLower would change makes the value
            // an error: "lower 3" passes and "Lower 3" fails.
            set
            {
                if (_lowercaseString != value)
                {
                    string oldError = null;
                    _lowercaseString = value;

                    // If we are currently in error then save the current error string
                    if(!String.IsNullOrEmpty(_lowercaseStringError))
                        oldError = LowercaseStringError;

                    //If we have a bad value, populate _lowercaseStringError            
                    if(!String.IsNullOrEmpty(value) &&
                        String.Compare(value, value.ToLower()) != 0)
                        _lowercaseStringError = LowercaseStringError;
                    else
                        _lowercaseStringError = null;

                    //Check for any state change and raise a new OnErrorsChanged
                    if (!String.Equals(_lowercaseStringError, oldError))
                        OnErrorsChanged("LowercaseString");
                    
                    //This item has object-level errors - check them
                    ValidateObject();

                    //Raise Property Changed After any Error Events have been raised
                    RaisePropertyChanged("LowercaseString");
                }
            }
        }

        //PositiveInt - accepts only positive ints
        public int PositiveInt
        {
            get
            {
                return _positiveInt;
            }
            set
            {
                // Zero is accepted; only values below zero set the error.
                if (_positiveInt != value)
                {
                    string oldError = null;
                    _positiveInt = value;

                    // If we are currently in error then save the current error string
                    if(!String.IsNullOrEmpty(_positiveIntError))
                        oldError = PositiveIntError;

                    //If we have a bad value, populate _positiveIntError            
                    if(value < 0)
                        _positiveIntError = PositiveIntError;
                    else
                        _positiveIntError = null;

                    //Check for any state change and raise a new OnErrorsChanged

                    if (!String.Equals(_positiveIntError, oldError))
                        OnErrorsChanged("PositiveInt");

                    //This item has object-level errors - check them
                    ValidateObject();

                    //Raise Property Changed After any Error Events have been raised
                    RaisePropertyChanged("PositiveInt");
                }
            }
        }

        //NegativeInt - accepts only negative ints
        public int NegativeInt
        {
            get
            {
                return _negativeInt;
            }
            set
            {
                // Zero is accepted; only values above zero set the error.
                if (_negativeInt != value)
                {
                    string oldError = null;
                    _negativeInt = value;

                    // If we are currently in error then save the current error string
                    if(!String.IsNullOrEmpty(_negativeIntError))
                        oldError = NegativeIntError;

                    //If we have a bad value, populate _negativeIntError            
                    if(value > 0)
                        _negativeIntError = NegativeIntError;
                    else
                        _negativeIntError = null;

                    //Check for any state change and raise a new OnErrorsChanged

                    if (!String.Equals(_negativeIntError, oldError))
                        OnErrorsChanged("NegativeInt");

                    //This item has object-level errors - check them
                    ValidateObject();

                    //Raise Property Changed After any Error Events have been raised
                    RaisePropertyChanged("NegativeInt");
                }
            }
        }
        #endregion //Public Properties

        //Logic to validate object when an simple-properties value changes
        //Checks LowercaseString != UppercaseString, NegativeInt != -PositiveInt
        protected void ValidateObject()
        {
            //Add any found errors to this collection and compare to the
            //stored values to see if anything has changed
            List<string> objectErrors = new List<string>();
            
            // Two null strings count as equal, so this error holds while neither string has been
            // set. Errors are always added in this order, string rule first, so the old and new
            // lists can be compared index by index.
            if (String.Equals(_lowercaseString, _uppercaseString, System.StringComparison.OrdinalIgnoreCase))
                objectErrors.Add(ObjectStringError);
            
            // PositiveInt 3 with NegativeInt -3 is flagged, and so are both at 0.
            if (_positiveInt == -_negativeInt)
                objectErrors.Add(ObjectIntError);
            
            //Check for state change and raise if needed
            bool stateChanged = (_objectErrors.Count != objectErrors.Count);
            // When the counts match, compare entries in order to catch one error swapped for
            // another.
            if (!stateChanged)
            {
                for (int i = 0; i < objectErrors.Count; i++)
                {
                    //Are the counts the same, but the strings different?
                    if (!String.Equals(_objectErrors[i], objectErrors[i]))
                    {
                        stateChanged = true;
                        break;
                    }
                }
            }

            if (stateChanged)
            {
                // The list is replaced rather than edited, and only on a real change, so
                // revalidating with the same errors raises nothing.
                _objectErrors = objectErrors;

                //A null property name signals a change in the object-level errors
                OnErrorsChanged(null);
            }

        }

        //When the name of a Property with Errors or an error-text value changes
        protected virtual void OnErrorsChanged(string property)
        {
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion //INotifyPropertyChanged Members

    }
}
