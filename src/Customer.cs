using System;
using System.ComponentModel;
using System.Windows.Media;

namespace SilverlightControlDemoPage
{
    /// <summary>
    /// A sample customer record for the DataGrid, ToolTip and Selector samples. Every property
    /// raises PropertyChanged, so grid edits show in the other cells (FullAddress follows
    /// FirstName, LastName and Address).
    /// </summary>
    public class Customer : INotifyPropertyChanged
    {
        #region Private Members

        private string _firstName;
        private string _lastName;
        private Color _favoriteColor;
        private int _rating;
        private DateTime _renewalDate;
        private string _address;
        private decimal _creditLimit;
        private bool _isRegistered;
        private bool _autoRenew;
        private int _serviceRepId;
        private int _representativeId;
        private Status _status;
        private string _notes;

        #endregion Private Members

        /// <summary>
        /// Public parameterless constructor, required for XAML.
        /// </summary>
        public Customer()
        {
        }

        public Customer(string firstName, string lastName, Color favoriteColor, int rating, DateTime renewalDate,
            string address, decimal creditLimit, bool isRegistered, bool autoRenew, int serviceRepId,
            Status status, string notes)
        {
            _firstName = firstName;
            _lastName = lastName;
            _favoriteColor = favoriteColor;
            _rating = rating;
            _renewalDate = renewalDate;
            _address = address;
            _creditLimit = creditLimit;
            _isRegistered = isRegistered;
            _autoRenew = autoRenew;
            _serviceRepId = serviceRepId;
            _status = status;
            _notes = notes;
        }

        #region Public Properties

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (_firstName != value)
                {
                    _firstName = value;
                    RaisePropertyChanged("FirstName");
                    RaisePropertyChanged("FullAddress");
                }
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (_lastName != value)
                {
                    _lastName = value;
                    RaisePropertyChanged("LastName");
                    RaisePropertyChanged("FullAddress");
                }
            }
        }

        public Color FavoriteColor
        {
            get { return _favoriteColor; }
            set
            {
                if (_favoriteColor != value)
                {
                    _favoriteColor = value;
                    RaisePropertyChanged("FavoriteColor");
                }
            }
        }

        public int Rating
        {
            get { return _rating; }
            set
            {
                if (_rating != value)
                {
                    _rating = value;
                    RaisePropertyChanged("Rating");
                }
            }
        }

        /// <summary>
        /// The date the customer's subscription is due for renewal.
        /// </summary>
        public DateTime RenewalDate
        {
            get { return _renewalDate; }
            set
            {
                if (_renewalDate != value)
                {
                    _renewalDate = value;
                    RaisePropertyChanged("RenewalDate");
                }
            }
        }

        /// <summary>
        /// The street address only, e.g. "555 Five Street".
        /// </summary>
        public string Address
        {
            get { return _address; }
            set
            {
                if (_address != value)
                {
                    _address = value;
                    RaisePropertyChanged("Address");
                    RaisePropertyChanged("FullAddress");
                }
            }
        }

        /// <summary>
        /// The name and address as on an envelope, e.g. "John Doe, 555 Five Street"; read-only.
        /// </summary>
        public string FullAddress
        {
            get
            {
                string name = ((_firstName ?? string.Empty) + " " + (_lastName ?? string.Empty)).Trim();
                if (string.IsNullOrEmpty(_address))
                {
                    return name;
                }
                return string.IsNullOrEmpty(name) ? _address : name + ", " + _address;
            }
        }

        public decimal CreditLimit
        {
            get { return _creditLimit; }
            set
            {
                if (_creditLimit != value)
                {
                    _creditLimit = value;
                    RaisePropertyChanged("CreditLimit");
                }
            }
        }

        public bool IsRegistered
        {
            get { return _isRegistered; }
            set
            {
                if (_isRegistered != value)
                {
                    _isRegistered = value;
                    RaisePropertyChanged("IsRegistered");
                }
            }
        }

        /// <summary>
        /// Whether the subscription renews by itself on RenewalDate.
        /// </summary>
        public bool AutoRenew
        {
            get { return _autoRenew; }
            set
            {
                if (_autoRenew != value)
                {
                    _autoRenew = value;
                    RaisePropertyChanged("AutoRenew");
                }
            }
        }

        /// <summary>
        /// Id of the representative who serves this customer; it matches a representative's
        /// RepresentativeId (Selector sample).
        /// </summary>
        public int ServiceRepId
        {
            get { return _serviceRepId; }
            set
            {
                if (_serviceRepId != value)
                {
                    _serviceRepId = value;
                    RaisePropertyChanged("ServiceRepId");
                }
            }
        }

        /// <summary>
        /// Id of this record when it stands for a representative; 0 for an ordinary customer.
        /// </summary>
        public int RepresentativeId
        {
            get { return _representativeId; }
            set
            {
                if (_representativeId != value)
                {
                    _representativeId = value;
                    RaisePropertyChanged("RepresentativeId");
                }
            }
        }

        /// <summary>
        /// State of the customer's latest service request.
        /// </summary>
        public Status Status
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }

        public string Notes
        {
            get { return _notes; }
            set
            {
                if (_notes != value)
                {
                    _notes = value;
                    RaisePropertyChanged("Notes");
                }
            }
        }

        #endregion Public Properties

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion INotifyPropertyChanged Members
    }
}
