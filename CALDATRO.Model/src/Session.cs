/*
 * Records one application session: the customer, start time, platform, activation and license, and
 * the machine's OS, Word and app versions along with its nickname.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace CALDATRO.Model
{
    public class Session
    {

        public int SessionID { get; set; }

        public String SessionUniqueID { get; set; }

        public int CustomerID { get; set; }

        public DateTime SessionStartDate { get; set; }

        public Enums.Platform Platform { get; set; }

        public int ActivationID { get; set; }

        public String LicenseID { get; set; }

        public String OSVersion { get; set; }

        public String WordVersion { get; set; }

        public String AppVersion { get; set; }

        public String MachineNickname { get; set; }
    }
}
