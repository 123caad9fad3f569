/*
 * Carries the outcome of a paper upgrade: the paper, a success flag, any error messages, and
 * upload and download URLs.
 */
using System;
using System.Collections.Generic;

namespace CALDATRO.Model
{
    public class PaperUpgradeResult
    {
        public PaperUpgradeResult()
        {
            // Errors starts empty so failures can be appended without a null check.
            this.Errors = new List<ErrorMessage>();
        }

        public Paper Paper { get; set; }

        public Boolean Success { get; set; }

        public List<ErrorMessage> Errors { get; set; }

        public String UploadURL { get; set; }

        public String DownloadURL { get; set; }

    }
}
