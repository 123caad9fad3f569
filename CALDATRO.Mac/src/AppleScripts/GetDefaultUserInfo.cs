/*
 * Reads the current user's full name through System Events and splits it on spaces into a
 * Customer. The last word becomes LastName and the earlier words become FirstName. Any failure
 * leaves both names empty.
 */
using System;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
	public class GetDefaultUserInfo : BaseAppleScript
	{
		const string source = @"tell application ""System Events""
	get the full name of the current user
end tell
";
		public static Customer Execute ()
		{
			Customer newCustomer = new Customer ();
			newCustomer.FirstName = "";
			newCustomer.LastName = "";

			try {
				string[] names = MonoDevelop.MacInterop.AppleScript.Run (source).Replace ("\"", "").Split (' ');
				int i = 0;
				// With a one-word name, the loop takes that word, then names[1] throws and is
				// caught, which leaves LastName empty.
				do {
					if (newCustomer.FirstName.Length > 0)
						newCustomer.FirstName += " ";
					newCustomer.FirstName += names [i];
					i++;
				} while (i < names.Length - 1);
				newCustomer.LastName = names [i];
			} catch (Exception) {
			}
			return newCustomer;
		}
	}
}
