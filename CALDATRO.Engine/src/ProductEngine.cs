/*
 * Reads the Mac release feed, an RSS document, into Version objects sorted newest first, and
 * returns either all of them or the newest. Every item must carry a pubDate, a releaseNotesLink,
 * and an enclosure with a url and the namespaced version and shortVersionString attributes. A
 * missing one yields null, and reading its Value then throws.
 */
using System;
using System.Collections.Generic;
using CALDATRO.Model;
using System.Xml.Linq;
using System.Linq;
using System.Dynamic;
using Newtonsoft.Json;
using System.Globalization;
using Version = CALDATRO.Model.Version;

namespace CALDATRO.Engine
{
	public class ProductEngine
	{
		private string _macVersionsURI = "https://downloads.example/installs/mac/Sparkle.xml";

		public List<Version> GetAllMacVersions()
		{
			List<Version> versions = new List<Version>();

			// The feed is fetched on every call, and nothing is cached.
			XDocument rssXML = XDocument.Load(this._macVersionsURI);

			string format = "ddd, dd MMM yyyy HH:mm:ss zzz";
			foreach(XElement item in rssXML.Descendants("item"))
			{
				Version v = new Version();
				// "zzz" requires an offset such as +00:00. Any other text makes ParseExact throw.
				DateTime dParsed = DateTime.ParseExact(item.Element("pubDate").Value, format, CultureInfo.InvariantCulture);
				v.PublishedDate = dParsed;

				XElement enclosure = item.Element("enclosure");
				XAttribute buildNumber = enclosure.Attribute(XName.Get("version", "http://www.andymatuschak.org/xml-namespaces/sparkle"));
				v.BuildNumber = buildNumber.Value;

				XElement releaseNotes = item.Element(XName.Get("releaseNotesLink", "http://www.andymatuschak.org/xml-namespaces/sparkle"));
				v.ReleaseNotesLink = releaseNotes.Value;
				v.ReleaseNotesLink = v.ReleaseNotesLink.Replace("\n", "");//chop returns and newlines or else releasenotesLink won't work on the release notes page

				XAttribute downLoadUrl = enclosure.Attribute("url");
				v.DownloadUrl = downLoadUrl.Value;

				XAttribute versionNumber = enclosure.Attribute(XName.Get("shortVersionString", "http://www.andymatuschak.org/xml-namespaces/sparkle"));
				v.VersionNumber = versionNumber.Value;

				versions.Add(v);
			}
			versions = versions.OrderByDescending(x => x.PublishedDate).ToList();
			return versions;
		}

		public Version GetLatestMacVersion()
		{
			// An empty feed makes this index throw.
			return this.GetAllMacVersions()[0];
		}
	}
}
