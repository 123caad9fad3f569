/*
 * Writes the APA running head into the headers of the paper open in Word and adds right-aligned
 * page numbers. Execute escapes the running head, fills it and the paths into the script, and runs
 * it. If the script reports that the document has a single section, Execute shows the missing
 * running head error window and hands focus back through ReturnFocusToCALDATRO.
 */
using System;
using System.Reflection;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac.AppleScripts
{
	public class UpdateRunningHead : BaseAppleScript
	{
		/// <summary>
		/// Section 1 gets a different first page, and its primary header receives Running head:
		/// followed by the text. Section 2's first-page and primary headers are unlinked from
		/// section 1 and then receive the text alone, so the two sections can differ. Page numbers
		/// go into both primary headers, shown on first pages too.
		/// </summary>
		const string source = @"tell application ""@WordAppPath""
	activate 
	open ""@PaperPath""

	set sectionCount to count of sections of active document
	
	if sectionCount is 1 then
		return ""MissingSection""
	end if
	
	set myS1FPHeader to get header section 1 of active document index header footer first page
	set myS1PrimHeader to get header section 1 of active document index header footer primary
	set myS2FPHeader to get header section 2 of active document index header footer first page
	set myS2PrimHeader to get header section 2 of active document index header footer primary
	
	set different first page header footer of page setup of section 1 of active document to true
	
	set content of text object of myS1PrimHeader to ""Running head: @RunningHead""
	set style of text object of myS1PrimHeader to ""APA Page Heading""
	
	set different first page header footer of page setup of section 2 of active document to true
	set myS2PrimHeader to get header section 2 of active document index header footer primary
	set link to previous of myS2FPHeader to false
	set link to previous of myS2PrimHeader to false
	set content of text object of myS2FPHeader to ""@RunningHead""
	set style of text object of myS2FPHeader to ""APA Page Heading""
	set content of text object of myS2PrimHeader to ""@RunningHead""
	set style of text object of myS2PrimHeader to ""APA Page Heading""
	
	make new page number at myS1PrimHeader with properties {alignment:align page number right}
	make new page number at myS2PrimHeader with properties {alignment:align page number right}
	
	set show first page number of page number options of myS1PrimHeader to true
	set show first page number of page number options of myS2PrimHeader to true

	save active document
end tell";
		
		public static void Execute (Paper myPaper, string runningHead)
		{
			var documentStream = GetDocumentStream (myPaper.FullFilePath);
			
			var applescriptSource = source;
			applescriptSource = applescriptSource.Replace ("@WordAppPath", GetWordAppPath (PlatformExtensions.App.Context.WordVersions));
			applescriptSource = applescriptSource.Replace ("@PaperPath", EscapeAppleScriptString (GetFilePathForWordVersion (PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));

			// Backslashes are escaped before quotes, so the text fits inside the script's
			// double-quoted literals without the added backslashes being doubled.
			runningHead = runningHead.Replace ("\\", "\\\\");
			runningHead = runningHead.Replace ("\"", "\\\"");

			applescriptSource = applescriptSource.Replace ("@RunningHead", runningHead);

			string result = CleanResult (BaseAppleScript.RunScript (MethodBase.GetCurrentMethod ().DeclaringType.Name, applescriptSource, documentStream, myPaper.FileName));

			// The script returns MissingSection before changing any header when the document has
			// only one section.
			if (result == "MissingSection") {
				ErrorWindowController errorWindow = new ErrorWindowController (ErrorWindowController.ErrorType.MissingRunningHead, myPaper, null);
				errorWindow.Window.MakeKeyAndOrderFront (PlatformExtensions.App.Context.MainWindowController);

				ReturnFocusToCALDATRO.Execute ();
			}
		}

	}
}
