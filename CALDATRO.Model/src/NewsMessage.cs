/*
 * Holds one admin news message with its level, target platform, active flag, expiry date and the
 * reader's read state. Two computed properties turn the level enum into display values: ColorValue
 * gives a six-hex-digit color and NewsMessageLevel gives a level name. Each one stores its result
 * in its backing field before returning it.
 */
using System;
using Newtonsoft.Json;


namespace CALDATRO.Model
{
    /// <summary>
    /// This class contains information for information and warning messages that the admin can make for all users.
    /// </summary>
    public class NewsMessage
    {
        private String _colorValue;
        private String _newsLevel;

        public int LocalNewsMessageID { get; set; }

        public int CustomerID { get; set; }

        public int NewsMessageID { get; set; }

        public String Title { get; set; }

        public DateTime CreatedDate { get; set; }

        public Boolean IsActive { get; set; }

        public DateTime ExpirationDate { get; set; }

        public String MessageHTML { get; set; }

        public Enums.Platform PlatformID { get; set; }
        
        public Enums.NewsMessageLevel NewsMessageLevelID { get; set; }

        public Boolean HasBeenRead { get; set; }

        public String ColorValue {
            // For Warning, Caution and Information, the getter overwrites the backing field. A
            // color assigned through the setter is therefore returned only when the level is some
            // other value.
            get
            {
                if (this.NewsMessageLevelID == Enums.NewsMessageLevel.Warning) 
                {
                    this._colorValue = "bb0000"; //red
                }
                else if (this.NewsMessageLevelID == Enums.NewsMessageLevel.Caution)
                {
                    this._colorValue = "bbbb00"; //yellow
                }
                else if (this.NewsMessageLevelID == Enums.NewsMessageLevel.Information)
                {
                    this._colorValue = "0000bb"; //blue
                }

                // Fallback used when the level matches none of the three and no color was ever
                // assigned.
                _colorValue = this._colorValue == null ? "4F4F4F" : this._colorValue;

                return this._colorValue;
            }

            set
            {
                this._colorValue = value;
            }
        }

        public String NewsMessageLevel
        {
            get
            {
                // Same scheme as ColorValue: a known level always replaces any assigned text, so
                // Caution yields "Caution".
                if (this.NewsMessageLevelID == Enums.NewsMessageLevel.Warning)
                {
                    this._newsLevel = "Warning";
                }
                else if (this.NewsMessageLevelID == Enums.NewsMessageLevel.Caution)
                {
                    this._newsLevel = "Caution";
                }
                else if (this.NewsMessageLevelID == Enums.NewsMessageLevel.Information)
                {
                    this._newsLevel = "Information";
                }

                // An unmatched level with no assigned text reads as "Information", the same as the
                // Information level.
                this._newsLevel = this._newsLevel == null ? "Information" : this._newsLevel;

                return this._newsLevel;
            }
    
            set
            {
                this._newsLevel = value;
            }
        }

    }
}
