using System;
using System.ComponentModel.DataAnnotations;

namespace CALDATRO.Model
{
    //this class holds infomormation that is needed on the desktop version of the software (on the virtual machine)
    public class LocalInfo
    {
        public int CustomerID { get; set; }

        public DateTime LastSyncDate { get; set; }

        /// <summary>
        /// On a non-nullable DateTime or Boolean, Required never fails, since defaults like
        /// DateTime.MinValue and false count as present.
        /// </summary>
        [Required]
        public DateTime LastSupportUpdatePrompt { get; set; }

        [Required]
        public Boolean HasSeenWordNotInstalledWarning { get; set; }


    }
}
