using System;

namespace CALDATRO.Model
{
    /// <summary>
    /// Version and build numbers are held as text, so comparing them as strings puts "1.10" before
    /// "1.9".
    /// </summary>
    public class Version
    {

        /// <summary>
        /// The link to the release notes
        /// </summary> 
        public String ReleaseNotesLink { get; set; }

        /// <summary>
        /// date the build was published
        /// </summary> 
        public DateTime PublishedDate { get; set; }

        /// <summary>
        /// link at which to get the update download
        /// </summary> 
        public String DownloadUrl { get; set; }

        /// <summary>
        /// The version number: major.minor.maintenance
        /// </summary> 
        public String VersionNumber { get; set; }

        /// <summary>
        /// The build number: major.minor.maintenance.build
        /// </summary> 
        public String BuildNumber { get; set; }


    }
}
