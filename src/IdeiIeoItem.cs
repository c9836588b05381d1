using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace SilverlightControlDemoPage
{
    //IdeiIeoItem implements IeoItem, and also IDataErrorInfo. See the XAML
    //comments for binding behavior.
    public class IdeiIeoItem : IeoItem, IDataErrorInfo
    {
        #region Constructors
        //public parameterless constructor is required for XAML deserialzation
        //Note also that initializing values in constructors (rather than in
        //field variable initializers) is required for XAML deserialization.
        //Silverlight3 and earlier.
        public IdeiIeoItem()
        {
            // Setting NegativeInt to -1 validates while both strings are still null, which match,
            // so ObjectStringError is recorded. Setting LowercaseString to empty then makes the
            // strings differ and clears it, so a new item starts with no errors.
            NegativeInt = -1;
            LowercaseString = string.Empty;
        }

        public IdeiIeoItem(string lowercaseString, string uppercaseString, int negativeInt, int positiveInt)
            : base(lowercaseString, uppercaseString, negativeInt, positiveInt)
        {
        }
        #endregion Constructors

        #region IDataErrorInfo Members

        /// <summary>
        /// Revalidates before reading, then returns only the first object-level error, or null when
        /// there is none.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get
            {
                //Force validation
                ValidateObject();

                //Return the first error, if any
                if (_objectErrors.Count > 0)
                    return _objectErrors[0];
                else
                    return null;
            }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // Names must match exactly; any other name, including null, reports no error.
                switch (columnName)
                {
                    case "NegativeInt":
                        return _negativeIntError;
                    case "PositiveInt":
                        return _positiveIntError;
                    case "LowercaseString":
                        return _lowercaseStringError;
                    case "UppercaseString":
                        return _uppercaseStringError;
                    default:
                        return null;
                }
            }
        }

        #endregion IDataErrorInfo Members
    }
}
