using System;
using System.Windows.Media;

namespace SilverlightControlDemoPage
{
    /// <summary>
    /// A sample customer record for the DataGrid, ToolTip and Selector samples.
    /// </summary>
    public class Customer
    {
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
            FirstName = firstName;
            LastName = lastName;
            FavoriteColor = favoriteColor;
            Rating = rating;
            RenewalDate = renewalDate;
            Address = address;
            CreditLimit = creditLimit;
            IsRegistered = isRegistered;
            AutoRenew = autoRenew;
            ServiceRepId = serviceRepId;
            Status = status;
            Notes = notes;
        }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public Color FavoriteColor { get; set; }

        public int Rating { get; set; }

        /// <summary>
        /// The date the customer's subscription is due for renewal.
        /// </summary>
        public DateTime RenewalDate { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// The name and address as on an envelope, e.g. "John Doe, 555 Five Street"; read-only.
        /// </summary>
        public string FullAddress
        {
            get
            {
                string name = ((FirstName ?? string.Empty) + " " + (LastName ?? string.Empty)).Trim();
                if (string.IsNullOrEmpty(Address))
                {
                    return name;
                }
                return string.IsNullOrEmpty(name) ? Address : name + ", " + Address;
            }
        }

        public decimal CreditLimit { get; set; }

        public bool IsRegistered { get; set; }

        public bool AutoRenew { get; set; }

        /// <summary>
        /// The id of the service representative; the Selector sample matches it against RepresentativeId.
        /// </summary>
        public int ServiceRepId { get; set; }

        public int RepresentativeId { get; set; }

        public Status Status { get; set; }

        public string Notes { get; set; }
    }
}
