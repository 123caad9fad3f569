/*
 * Asks Finder whether Word exists at two fixed application paths, and turns the answer into a
 * WordVersions value.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using CALDATRO.Model;
using System;
using MonoDevelop.MacInterop;

using System.Xml.Serialization;

namespace CALDATRO.Mac.AppleScripts
{
	public class DetectWordVersions: BaseAppleScript
	{
		//language=applescript
		const string source = "set is2016installed to false\ntell application \"Finder\" to if exists \"/Applications/Microsoft Word.app\" as POSIX file then set is2016installed to true\n\nset is2011Installed to false\ntell application \"Finder\" to if exists \"/Applications/Microsoft Office 2011/Microsoft Word.app\" as POSIX file then set is2011Installed to true\n\nreturn (is2011Installed as string) & \":\" & is2016installed as string";

		public static WordVersions Execute()
		{
			
			string script = source;
			// No document is involved, so a null stream and an empty file name are passed.
			string result = RunScript (System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, script, null, "");
			// The script returns the 2011 flag, a colon, then the 2016 flag, for example
			// "true:false". After quotes are removed, index 0 is the 2011 flag and index 1 the
			// 2016 flag. Convert.ToBoolean throws FormatException for text other than true or
			// false.
			string[] versions = result.Replace ("\"", "").Split (':');
			WordVersions finalVersions = new WordVersions ();
			finalVersions.Has2011 = System.Convert.ToBoolean (versions [0]);
			finalVersions.Has2016 = System.Convert.ToBoolean (versions [1]);
			// HasAny is true when at least one of the two locations has Word.
			if (finalVersions.Has2011 || finalVersions.Has2016)
				finalVersions.HasAny = true;
			else
				finalVersions.HasAny = false;

			return finalVersions;
		}
	}
}
