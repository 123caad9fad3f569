/*
 * Customer account details, the customer's settings, and desktop role and subscription expiry, all
 * held as plain settable properties.
 */
using System;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class Customer
    {
        /// <summary>
        /// Settings and products start as new objects so a new customer never has them null.
        /// LocalInfo is left null.
        /// </summary>
        public Customer()
        {
            this.CustomerSettings = new CustomerSettings();
            this.CustomerProducts = new CustomerProducts();
        }

        public int CustomerID { get; set; }

        public String Email { get; set; }

        public String FirstName { get; set; }

        public String LastName { get; set; }

        public String Institution { get; set; }

        public String Password { get; set; }

        public String ConfirmNewEmail { get; set; }

        public String ConfirmNewPassword { get; set; }

        public CustomerSettings CustomerSettings { get; set; }

        public CustomerProducts CustomerProducts { get; set; }

        public LocalInfo LocalInfo { get; set; }

        public String FullName
        {
            get
            {
                // Trim drops the joining space when a part is missing. "Ann" with a null last name
                // gives "Ann", and two nulls give an empty string.
                return (this.FirstName + " " + this.LastName).Trim();
            }
        }
    }

    public class CustomerProducts
    {
        public Enums.CALDATRODesktopRole CALDATRODesktopRoleID { get; set; }

        public DateTime SubscriptionExpirationDesktop { get; set; }
    }
}
