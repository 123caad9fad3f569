/*
 * Builds and runs an AppleScript that creates a new Word document for a paper. The script checks
 * whether Word is running and sizes a new window to the screen height. It sets the Normal font,
 * saves to the paper's path and applies the template styles. It then records document variables
 * and properties, adds an APA title page with bookmarks and running-head headers with page numbers
 * when the template asks for them, sets one-inch margins and fills the last paragraph with default
 * text before saving again. Execute fills the script's @-tokens from the Paper and the app
 * context, runs it through the base class and turns two error strings returned by the script into
 * error windows.
 */
using System;
using System.Reflection;
using AppKit;
using Foundation;

namespace CALDATRO.Mac.AppleScripts
{
    public class CreateNewPaper : BaseAppleScript
    {
		/// <summary>
		/// Execute turns this template into a runnable script by plain string replacement of its
		/// @-tokens. The script returns "Error:SaveAs" or "Error:ClassDocument" for two recognised
		/// failures and raises any other error again. On the title page, eight empty paragraphs are
		/// added after the first, so paragraph 8 receives the title, and each later insert gives
		/// paragraphs 9 to 13 the remaining fields. Paragraph 14 takes the section break, so the
		/// first-page title lands in paragraph 15 and the headers can address sections 1 and 2.
		/// </summary>
		private const string source = @"
set wordIsRunning to true
--make sure Word is even running before we check the documents..we don't won't to open Word unless we have to
tell application ""System Events""
	set runningProcesses to processes whose name is ""Microsoft Word""
end tell
if runningProcesses is {} then set wordIsRunning to false

tell application ""Finder""
	set screenResolution to bounds of window of desktop
end tell

set screenWidth to item 3 of screenResolution
set screenHeight to item 4 of screenResolution

tell application ""@WordAppPath""
	try
		if wordIsRunning is false then
			activate
			close documents saving no
		end if
	on error errStr number errorNumber
		--ignore..probably gave Doc Gallery turned on and no new doc is present
	end try
end tell

tell application ""@WordAppPath""
	
	set isWord2011 to @Use2011
	
	if isWord2011 then
		activate
		set newDoc to make new document
	else
		set newDoc to make new document
		activate
	end if

	set the bounds of the active window to {0, 0, @DocWidth, screenHeight}

	set newDoc to active document
	set name of font object of Word style ""Normal"" of active document to ""Times New Roman""
	set font size of font object of Word style ""Normal"" of active document to 12

	try
		save as active document file name ""@FullFilePath"" file format format document
	on error errStr number errorNumber

		--Catching our Save As Error...and the interpreter get weird with messages so please leave this goofy code in place
		if errStr contains ""active document"" and errStr contains ""doesn"" and errStr contains ""ave as"" then
			close active document saving no
			return ""Error:SaveAs""
		else if errStr contains ""make"" and errStr contains ""class"" and errStr contains ""document"" then
			return ""Error:ClassDocument""
		else
			error errStr number errorNumber
		end if
	end try

	set newDoc to active document

	@StyleBlock

	--document variables
	make new variable at newDoc with properties {name:""CreatedDate"", variable value:time string of (current date)}
	make new variable at newDoc with properties {name:""CALDATROCreatedVersion"", variable value:""@CALDATROVersion""}
	make new variable at newDoc with properties {name:""CALDATROLastEditedVersion"", variable value:""@CALDATROVersion""}
	make new variable at newDoc with properties {name:""FormatVersion"", variable value:""@FormatVersion""}
	make new variable at newDoc with properties {name:""PaperGUID"", variable value:""@GUID""}
	make new variable at newDoc with properties {name:""CustomerID"", variable value:""@CustomerID""}

	--document properties
	set value of document property ""Title"" of newDoc to ""@Title""
	set value of document property ""Author"" of newDoc to ""@StudentName""

	set myRange to text object of paragraph 1 of newDoc
	set myRange to collapse range myRange direction collapse end
	set style of myRange to ""APA""

	--include title page?
	if @IncludeTitlePage then
		
		repeat 8 times
			insert paragraph at the end of the text object of newDoc
		end repeat

		set bmRange to text object of paragraph 8 of newDoc
		set bmStart to bmRange's start of content
		set content of bmRange to ""@Title""
		set bmEnd to bmStart + (count ""@Title"")
		make new bookmark at newDoc with properties {name:""bmTitlePageTitle"", start of bookmark:bmStart, end of bookmark:bmEnd}
		set style of bmRange to ""APA Heading Center""

		insert paragraph at the end of the text object of newDoc

		set bmRange to text object of paragraph 9 of newDoc
		set bmStart to bmRange's start of content
		set content of bmRange to ""@StudentName""
		set bmEnd to bmStart + (count ""@StudentName"")
		make new bookmark at newDoc with properties {name:""bmTitlePageName"", start of bookmark:bmStart, end of bookmark:bmEnd}
		set style of bmRange to ""APA Heading Center""

		insert paragraph at the end of the text object of newDoc

		set bmRange to text object of paragraph 10 of newDoc
		set bmStart to bmRange's start of content
		set content of bmRange to ""@Institution""
		set bmEnd to bmStart + (count ""@Institution"")
		make new bookmark at newDoc with properties {name:""bmTitlePageInstitution"", start of bookmark:bmStart, end of bookmark:bmEnd}
		set style of bmRange to ""APA Heading Center""

		insert paragraph at the end of the text object of newDoc

		set bmRange to text object of paragraph 11 of newDoc
		set bmStart to bmRange's start of content
		set content of bmRange to ""@CourseName""
		set bmEnd to bmStart + (count ""@CourseName"")
		make new bookmark at newDoc with properties {name:""bmTitlePageCourseName"", start of bookmark:bmStart, end of bookmark:bmEnd}
		set style of bmRange to ""APA Heading Center""

		insert paragraph at the end of the text object of newDoc

		set bmRange to text object of paragraph 12 of newDoc
		set bmStart to bmRange's start of content
		set content of bmRange to ""@Teacher""
		set bmEnd to bmStart + (count ""@Teacher"")
		make new bookmark at newDoc with properties {name:""bmTitlePageTeacher"", start of bookmark:bmStart, end of bookmark:bmEnd}
		set style of bmRange to ""APA Heading Center""

		insert paragraph at the end of the text object of newDoc

		set bmRange to text object of paragraph 13 of newDoc
		set bmStart to bmRange's start of content
		set content of bmRange to ""@Date""
		set bmEnd to bmStart + (count ""@Date"")
		make new bookmark at newDoc with properties {name:""bmTitlePageDate"", start of bookmark:bmStart, end of bookmark:bmEnd}
		set style of bmRange to ""APA Heading Center""

		insert paragraph at the end of the text object of newDoc

		set myRange to text object of paragraph 14 of newDoc
		insert break at myRange break type section break next page
	end if

	--include first page title?
	if @IncludeTitlePage and @IncludeFirstPageTitle then
		set bmRange to text object of paragraph 15 of newDoc
		set bmStart to bmRange's start of content
		set content of bmRange to ""@Title""
		set bmEnd to bmStart + (count ""@Title"")
		make new bookmark at newDoc with properties {name:""bmFirstPageTitle"", start of bookmark:bmStart, end of bookmark:bmEnd}
		set style of bmRange to ""APA Heading Center""

		insert paragraph at the end of the text object of newDoc
	end if

	--include running head?
	if @IncludeRunningHead then
		set myS1FPHeader to get header section 1 of newDoc index header footer first page
        set myS1PrimHeader to get header section 1 of newDoc index header footer primary
        set myS2FPHeader to get header section 2 of newDoc index header footer first page
        set myS2PrimHeader to get header section 2 of newDoc index header footer primary
        
        set different first page header footer of page setup of section 1 of newDoc to true
        
        set content of text object of myS1PrimHeader to ""Running head: @RunningHead""
		set style of text object of myS1PrimHeader to ""APA Page Heading""
        set style of text object of myS1FPHeader to ""APA Page Heading""
        
        set different first page header footer of page setup of section 2 of newDoc to true
        set myS2PrimHeader to get header section 2 of newDoc index header footer primary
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
	end if

	--margins
	set myMargin to left margin of page setup of newDoc
	set myMargin to (inches to points inches 1.0)
	set left margin of page setup of newDoc to myMargin
	
	set myMargin to right margin of page setup of newDoc
	set myMargin to (inches to points inches 1.0)
	set right margin of page setup of newDoc to myMargin
	
	set myMargin to top margin of page setup of newDoc
	set myMargin to (inches to points inches 1.0)
	set top margin of page setup of newDoc to myMargin
	
	set myMargin to bottom margin of page setup of newDoc
	set myMargin to (inches to points inches 1.0)
	set bottom margin of page setup of newDoc to myMargin

	--set focus to last paragraph
	set paraCount to count of paragraphs of newDoc
	set content of text object of paragraph paraCount of newDoc to ""@DefaultText""
	select text object of paragraph paraCount of newDoc

	save as newDoc file name ""@FullFilePath"" file format format document

	activate 
end tell";

        /// <summary>
        /// Builds the script, runs it once and reacts only to the two known error results. Nothing
        /// is returned, and every other outcome is left as the script produced it.
        /// </summary>
        public static void Execute(Paper myPaper)
        {
            // Runs before the script, whose Finder step reads the bounds of the desktop window to
            // get the screen size.
            EnableDesktop.Execute();

			String sourceReplaced = source;
			// The style code replaces @StyleBlock, so it runs after the first save and before the
			// document variables and title page are created.
			var styleBlock = GetStyleCode(myPaper.PaperTemplate.Styles);

			// @Use2011 decides whether Word is activated before or after the new document is made.
			if (UseWord2011(PlatformExtensions.App.Context.WordVersions))
			{
				sourceReplaced = sourceReplaced.Replace("@Use2011", "true");
			}
			else
			{
				sourceReplaced = sourceReplaced.Replace("@Use2011", "false");
			}

			// The same application path fills both tell blocks, so the running check and document
			// creation target one Word install.
			sourceReplaced = sourceReplaced.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			// Escaped because the path sits inside a double-quoted AppleScript literal in both
			// save-as commands.
			sourceReplaced = sourceReplaced.Replace("@FullFilePath", EscapeScriptText(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			sourceReplaced = sourceReplaced.Replace("@StyleBlock", styleBlock);

			// Numeric and GUID values go in unescaped, since their string forms hold no quotes or
			// backslashes.
			sourceReplaced = sourceReplaced.Replace("@FormatVersion", myPaper.PaperFormatVersionID.ToString());
			sourceReplaced = sourceReplaced.Replace("@CALDATROVersion", "AppVersionHere");
			sourceReplaced = sourceReplaced.Replace("@GUID", myPaper.PaperUniqueID.ToString());
			sourceReplaced = sourceReplaced.Replace("@CustomerID", myPaper.CustomerID.ToString());
			// The title fills the Title property, paragraph 8 and paragraph 15. Each bookmark's
			// end is its start plus the count of the same literal, so a five-character title gives
			// end = start + 5.
			sourceReplaced = sourceReplaced.Replace("@Title", EscapeScriptText(myPaper.Title));
			sourceReplaced = sourceReplaced.Replace("@StudentName", EscapeScriptText(myPaper.StudentName));
			sourceReplaced = sourceReplaced.Replace("@Institution", EscapeScriptText(myPaper.Institution));
			sourceReplaced = sourceReplaced.Replace("@CourseName", EscapeScriptText(myPaper.CourseName));
			sourceReplaced = sourceReplaced.Replace("@Teacher", EscapeScriptText(myPaper.Teacher));
			sourceReplaced = sourceReplaced.Replace("@Date", EscapeScriptText(myPaper.TitlePageDate));
			
			// Upper-cased once here. The section 1 primary header gets "Running head: " before it,
			// while both section 2 headers carry the bare text.
			sourceReplaced = sourceReplaced.Replace("@RunningHead", EscapeScriptText(myPaper.RunningHead.ToUpper()));
			// Not passed through EscapeScriptText. Both fixed texts hold no double quote or
			// backslash, so they fit inside the quoted literal as they are.
			sourceReplaced = sourceReplaced.Replace("@DefaultText", GetDefaultText(myPaper));
			// bool.ToString yields "True" or "False", which the script uses as unquoted
			// conditions. The first-page title test also requires the title page, because
			// paragraph 15 only exists after the title page is built.
			sourceReplaced = sourceReplaced.Replace("@IncludeTitlePage", myPaper.PaperTemplate.IncludeTitlePage.ToString());
			sourceReplaced = sourceReplaced.Replace("@IncludeFirstPageTitle", myPaper.PaperTemplate.IncludeFirstPageTitle.ToString());
			sourceReplaced = sourceReplaced.Replace("@IncludeRunningHead", myPaper.PaperTemplate.IncludeRunningHead.ToString());

			// Becomes the right edge of the window bounds {0, 0, width, screenHeight}, so the
			// window starts at the screen's left edge with this width.
			sourceReplaced = sourceReplaced.Replace("@DocWidth", GetDocWidth(PlatformExtensions.App.Context));

			// The script is named after the declaring type, here "CreateNewPaper".
			String result = RunScript(MethodBase.GetCurrentMethod().DeclaringType.Name, sourceReplaced);

			// Cleaned before the exact string comparisons below, which must match the script's
			// return values.
			result = CleanResult(result);
			// Save As failure: the script has already closed the unsaved document. This shows the
			// matching error window over the main window and brings focus back to the app.
			if (result == "Error:SaveAs")
			{
				var errorWindow = new ErrorWindowController(ErrorWindowController.ErrorType.NewPaperSaveAs);
				errorWindow.Window.MakeKeyAndOrderFront(PlatformExtensions.App.Context.MainWindowController);
				ReturnFocusToCALDATRO.Execute();
			}
			// Document-creation failure reported by the script. It gets the same
			// window-and-refocus handling with its own error type.
			if (result == "Error:ClassDocument")
			{
				var errorWindow = new ErrorWindowController(ErrorWindowController.ErrorType.NewPaperClassDocument);
				errorWindow.Window.MakeKeyAndOrderFront(PlatformExtensions.App.Context.MainWindowController);
				ReturnFocusToCALDATRO.Execute();
			}
        }

		/// <summary>
		/// Backslashes are doubled before quotes are escaped, so the backslashes added for quotes
		/// are not doubled again. For example, a"b\ becomes a\"b\\. Null comes back as null, and
		/// string.Replace then removes the token, leaving empty text in the script.
		/// </summary>
		private static string EscapeScriptText(string value)
		{
			if (value == null)
			{
				return null;
			}
			return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		/// <summary>
		/// Picks the body text written into the last paragraph. Paper types other than Standard and
		/// DiscussionPost fall back to the standard text.
		/// </summary>
		private static string GetDefaultText(Paper myPaper)
		{
			var standard = @"Type the body of your paper here.";
			var discPost = @"Type the body of your Discussion Post here.  Discussion Posts put the Reference Section on the same page to make it easy to copy and paste it into an online forum.  We've already added your Reference Section below.";

			switch (myPaper.PaperTemplate.PaperType)
			{
				case Enums.PaperType.Standard:
					return standard;
				case Enums.PaperType.DiscussionPost:
					return discPost;
				default:
					return standard;
			}
		}
    }
}
