/*
 * Returns the POSIX path of the current user's Documents folder with double quotes removed. It
 * calls AppleScript.Run directly instead of going through BaseAppleScript.
 */
using Foundation;
using AppKit;
using System;
using CoreGraphics;
using System.Xml.Serialization;
using MonoDevelop.MacInterop;

namespace CALDATRO.Mac.AppleScripts
{
		public class GetDocumentsDirectory
		{
			//language=applescript
			const string source = "return POSIX path of (path to documents folder as string)";

			public static string Execute()
			{
				string result = AppleScript.Run(source);
			
				result = result.Replace("\"", "");

				return result;
				}
			}


}
