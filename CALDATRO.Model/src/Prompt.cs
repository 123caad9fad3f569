/*
 * Records, per customer, whether a prompt of a given Enums.PromptType was viewed, and when.
 */
using System;

namespace CALDATRO.Model
{
    public class Prompt
    {
        public Prompt()
        {}
        public int PromptID { get; set; }
        public int CustomerID { get; set; }
        public Enums.PromptType PromptType { get; set; }
        public bool HasBeenViewed { get; set; }
        /// <summary>
        /// This is a non-nullable DateTime, so it holds DateTime.MinValue until set.
        /// </summary>
        public DateTime ViewDate { get; set; }
    }
}
