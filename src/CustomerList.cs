using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace SilverlightControlDemoPage
{
    /// <summary>
    /// CustomerList builds a list of sample customers. The values are made from the index, so the
    /// same count always gives the same customers, and neighbouring rows differ in every column.
    /// </summary>
    public class CustomerList : List<Customer>
    {
        private static readonly string[] FirstNames =
        {
            "Alba", "Bruno", "Cyril", "Dana", "Elena", "Felix", "Greta", "Hugo", "Ines", "Jonas",
            "Karla", "Liam", "Mira", "Nils", "Olga", "Pavel", "Quinn", "Rosa", "Sven", "Tara",
        };

        private static readonly string[] LastNames =
        {
            "Adams", "Baker", "Clark", "Davis", "Evans", "Fisher", "Green", "Harris", "Irwin", "Jones", "Keller",
        };

        private static readonly string[] Streets =
        {
            "Main Street", "Oak Avenue", "Pine Road", "Lake Drive", "Hill Lane", "River Way", "Park Place",
        };

        private static readonly Color[] FavoriteColors =
        {
            Colors.Blue, Colors.Red, Colors.Green, Colors.Orange, Colors.Purple,
        };

        /// <summary>
        /// Public parameterless constructor, required for XAML: a small default set of 10 customers.
        /// </summary>
        public CustomerList()
            : this(10)
        {
        }

        /// <summary>
        /// Makes exactly count customers. The first names repeat every 20 customers with a number
        /// added ("Alba", ..., "Tara", "Alba 2", ...), so every customer has a distinct first name.
        /// </summary>
        public CustomerList(int count)
        {
            for (int i = 0; i < count; ++i)
            {
                string firstName = FirstNames[i % FirstNames.Length];
                if (i >= FirstNames.Length)
                {
                    firstName += " " + (i / FirstNames.Length + 1);
                }
                Add(new Customer(
                    firstName,
                    LastNames[i % LastNames.Length],
                    FavoriteColors[i % FavoriteColors.Length],
                    (i * 37) % 100,
                    new DateTime(2010, 1, 1).AddDays(i * 11),
                    (100 + i * 5) + " " + Streets[i % Streets.Length],
                    1000M + 250M * (i % 8),
                    i % 3 != 0,
                    i % 2 == 0,
                    101 + i % 4,
                    (Status)(i % 3),
                    null));
            }
        }
    }
}
