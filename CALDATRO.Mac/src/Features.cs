/*
 * Answers feature-flag queries by rereading App.config from the user's Library/Application
 * Support/CALDATRO folder on every call. The file's appSettings entries are scanned for a matching
 * key.
 */
using CALDATRO.Client;
using System;
using System.Xml;

namespace CALDATRO.Mac
{
    public class FeatureOperations : IFeatureOperations
    {
        #region IFeatureOperations Methods

		/// <summary>
		/// Returns false when the file is missing or no entry matches. Because the loop never stops
		/// early, the last matching entry wins. A value that is not true or false text, in any
		/// letter case, makes Convert.ToBoolean throw a FormatException.
		/// </summary>
		public bool HasFeature(string name)
        {
            bool has = false;

			var applicationsFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Library/Application Support/CALDATRO/";
			var appConfig = applicationsFolder + "App.config";

			if (PlatformExtensions.App.Context.FileOperations.DoesFileExist(appConfig))
			{
				XmlDocument doc = new XmlDocument();
				// With no resolver, loading does not fetch external DTDs or entities referenced by
				// the file.
				doc.XmlResolver = null;
				doc.Load(appConfig);

				foreach (XmlNode node in doc.SelectNodes("/configuration/appSettings"))
				{
					foreach (XmlNode childNode in node.ChildNodes)
					{
						// Comments and text nodes have null Attributes, and elements without a key
						// attribute are skipped as well.
						if (childNode.Attributes == null || childNode.Attributes.GetNamedItem("key") == null)
						{
							continue;
						}

						if (childNode.Attributes.GetNamedItem("key").Value == name)
						{
							has = Convert.ToBoolean(childNode.Attributes.GetNamedItem("value").Value.Trim());
						}
					}
				}
			}
            return has;
        }

        #endregion
    }
}
