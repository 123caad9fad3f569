/*
 * Builds a new MLA-formatted Word document from a Paper and its template. Execute fills an
 * AppleScript template in one pass of string replacements: the Word path and version flag, the
 * save path, a style block, style names, document variables, title-page fields, the running head
 * and the default body text. It then runs the script once. The script can return one of two error
 * markers; each opens an ErrorWindowController over the main window and hands focus back through
 * ReturnFocusToCALDATRO. Any other result is ignored.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using CALDATRO.Mac.AppleScripts;
using CALDATRO.Client;
using SQLite;
using static CALDATRO.Mac.PlatformExtensions;
using static CALDATRO.Model.Enums;

namespace CALDATRO.Mac.AppleScripts
{
	/// <summary>
	/// Create New MLA Paper
	/// </summary>
	public class CreateNewPaperMLA : BaseAppleScript
	{
		#region Apple Script

		/// <summary>
		/// The script checks through System Events whether Word is already running. Only if it is
		/// not does Word start and close its startup documents. It then creates a document sized to
		/// the desktop height and sets Normal to Times New Roman 12. It saves under the target path
		/// and writes document variables and properties. If enabled, it adds five bookmarked
		/// title-page paragraphs and a right-aligned page number in the header. It sets one-inch
		/// margins, fills the last paragraph with the default text and selects it. A failed first
		/// save closes the document and returns "Error:SaveAs", or returns "Error:ClassDocument".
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
	set style of myRange to ""@DefaultStyle""

	--include title page?
	if @IncludeTitlePage then

		insert paragraph at the end of the text object of newDoc

		set bmRange to text object of paragraph 1 of newDoc
		set bmStart to bmRange's start of content
		set content of bmRange to ""@StudentName""
		set bmEnd to bmStart + (count ""@StudentName"")
		make new bookmark at newDoc with properties {name:""bmTitlePageName"", start of bookmark:bmStart, end of bookmark:bmEnd}
		set style of bmRange to ""@TitlePageStyle""

		insert paragraph at the end of the text object of newDoc

		set bmRange to text object of paragraph 2 of newDoc
		set bmStart to bmRange's start of content
		set content of bmRange to ""@Teacher""
		set bmEnd to bmStart + (count ""@Teacher"")
		make new bookmark at newDoc with properties {name:""bmTitlePageTeacher"", start of bookmark:bmStart, end of bookmark:bmEnd}
		set style of bmRange to ""@TitlePageStyle""

		insert paragraph at the end of the text object of newDoc

		set bmRange to text object of paragraph 3 of newDoc
		set bmStart to bmRange's start of content
		set content of bmRange to ""@CourseName""
		set bmEnd to bmStart + (count ""@CourseName"")
		make new bookmark at newDoc with properties {name:""bmTitlePageCourseName"", start of bookmark:bmStart, end of bookmark:bmEnd}
		set style of bmRange to ""@TitlePageStyle""

		insert paragraph at the end of the text object of newDoc

		set bmRange to text object of paragraph 4 of newDoc
		set bmStart to bmRange's start of content
		set content of bmRange to ""@Date""
		set bmEnd to bmStart + (count ""@Date"")
		make new bookmark at newDoc with properties {name:""bmTitlePageDate"", start of bookmark:bmStart, end of bookmark:bmEnd}
		set style of bmRange to ""@TitlePageStyle""

		insert paragraph at the end of the text object of newDoc

		set bmRange to text object of paragraph 5 of newDoc
		set bmStart to bmRange's start of content
		set content of bmRange to ""@Title""
		set bmEnd to bmStart + (count ""@Title"")
		make new bookmark at newDoc with properties {name:""bmFirstPageTitle"", start of bookmark:bmStart, end of bookmark:bmEnd}
		set style of bmRange to ""@FirstPageTitleStyle""
	
		insert paragraph at the end of the text object of newDoc

	end if

	

	--include running head?
	if @IncludeRunningHead then
		set myHeader to get header section 1 of newDoc index header footer primary
        set content of text object of myHeader to ""@RunningHead""
		set style of text object of myHeader to ""@RunningHeadStyle""
        make new page number at myHeader with properties {alignment:align page number right}
        set show first page number of page number options of myHeader to true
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
		#endregion

		/// <summary>
		/// Create New MLA Paper
		/// </summary>
		public static void Execute(Paper myPaper)
		{
			// Runs before the script, which reads the desktop window's bounds through Finder to
			// size the new document window.
			EnableDesktop.Execute();

			//get our required info from the app
			string styleBlock = GetStyleCode(myPaper.PaperTemplate.Styles);

			//fix up the script
			string myScriptCreate = CreateNewPaperMLA.source;

			// The substituted value only changes whether Word is activated before or after the new
			// document is made.
			if (UseWord2011(App.Context.WordVersions))
			{
				myScriptCreate = myScriptCreate.Replace("@Use2011", "true");
			}
			else
			{
				myScriptCreate = myScriptCreate.Replace("@Use2011", "false");
			}

			myScriptCreate = myScriptCreate.Replace("@WordAppPath", GetWordAppPath(App.Context.WordVersions));
			// The save path goes through GetFilePathForWordVersion before escaping, because the
			// script passes it directly to Word's save as command.
			myScriptCreate = myScriptCreate.Replace("@FullFilePath", EscapeScriptText(GetFilePathForWordVersion(App.Context.WordVersions, myPaper.FullFilePath)));

			// The style code is inserted verbatim as script lines, not as a string literal, so it
			// is not escaped.
			myScriptCreate = myScriptCreate.Replace("@StyleBlock", styleBlock);
			// Style placeholders must be replaced before "@Title" and "@RunningHead" further down.
			// "@TitlePageStyle" starts with "@Title" and "@RunningHeadStyle" starts with
			// "@RunningHead". Reversing the order would splice the title or running-head text into
			// those style names.
			myScriptCreate = myScriptCreate.Replace("@DefaultStyle", EscapeScriptText(myPaper.PaperTemplate.DefaultStyleName));
			myScriptCreate = myScriptCreate.Replace("@TitlePageStyle", EscapeScriptText(myPaper.PaperTemplate.TitlePageStyleName));
			myScriptCreate = myScriptCreate.Replace("@FirstPageTitleStyle", EscapeScriptText(myPaper.PaperTemplate.FirstPageTitleStyleName));
			myScriptCreate = myScriptCreate.Replace("@RunningHeadStyle", EscapeScriptText(myPaper.PaperTemplate.RunningHeadStyleName));

			// These values fill document variables, so they are written as text without escaping.
			myScriptCreate = myScriptCreate.Replace("@FormatVersion", myPaper.PaperFormatVersionID.ToString());
			myScriptCreate = myScriptCreate.Replace("@CALDATROVersion", "AppVersionHere");
			myScriptCreate = myScriptCreate.Replace("@GUID", myPaper.PaperUniqueID.ToString());
			myScriptCreate = myScriptCreate.Replace("@CustomerID", myPaper.CustomerID.ToString());

			// Each text field is escaped because the script uses it both as a string literal and
			// inside count, so each bookmark's end equals its start plus the text's length.
			myScriptCreate = myScriptCreate.Replace("@Title", EscapeScriptText(myPaper.Title));
			myScriptCreate = myScriptCreate.Replace("@StudentName", EscapeScriptText(myPaper.StudentName));
			myScriptCreate = myScriptCreate.Replace("@Institution", EscapeScriptText(myPaper.Institution));
			myScriptCreate = myScriptCreate.Replace("@CourseName", EscapeScriptText(myPaper.CourseName));
			myScriptCreate = myScriptCreate.Replace("@Teacher", EscapeScriptText(myPaper.Teacher));
			myScriptCreate = myScriptCreate.Replace("@Date", EscapeScriptText(myPaper.TitlePageDate));
			myScriptCreate = myScriptCreate.Replace("@RunningHead", EscapeScriptText(myPaper.RunningHead));
			// The default text is substituted without escaping, so GetDefaultText must return text
			// with no double quotes or backslashes.
			myScriptCreate = myScriptCreate.Replace("@DefaultText", GetDefaultText(myPaper));

			// bool.ToString gives "True" or "False", which AppleScript reads as booleans in its if
			// tests.
			myScriptCreate = myScriptCreate.Replace("@IncludeTitlePage", myPaper.PaperTemplate.IncludeTitlePage.ToString());
			myScriptCreate = myScriptCreate.Replace("@IncludeFirstPageTitle", myPaper.PaperTemplate.IncludeFirstPageTitle.ToString());
			myScriptCreate = myScriptCreate.Replace("@IncludeRunningHead", myPaper.PaperTemplate.IncludeRunningHead.ToString());

			// Supplies the window width; the height comes from the desktop bounds the script reads
			// itself.
			myScriptCreate = myScriptCreate.Replace("@DocWidth", GetDocWidth(App.Context));

			// No stream or file name is passed, since the document does not exist until the script
			// saves it. CleanResult normalises the raw result before it is compared with the two
			// markers.
			string partialResult = CleanResult(RunScript(MethodBase.GetCurrentMethod().DeclaringType.Name, myScriptCreate, null, ""));

			// The script has already closed the unsaved document when it returns this marker, so
			// only the error window and focus remain to be handled.
			if (partialResult == "Error:SaveAs")
			{
				ErrorWindowController myController = new ErrorWindowController(ErrorWindowController.ErrorType.NewPaperSaveAs, null, null);
				myController.Window.MakeKeyAndOrderFront(App.Context.MainWindowController);
				ReturnFocusToCALDATRO.Execute();

				return;
			}

			// For this marker the script returned before any document was saved, and the same
			// error window path is used with a different ErrorType.
			if (partialResult == "Error:ClassDocument")
			{
				ErrorWindowController myController = new ErrorWindowController(ErrorWindowController.ErrorType.NewPaperClassDocument, null, null);
				myController.Window.MakeKeyAndOrderFront(App.Context.MainWindowController);
				ReturnFocusToCALDATRO.Execute();

				return;
			}
		}

		/// <summary>
		/// Escapes backslashes first, then quotes, so only the original characters are escaped;
		/// null passes through and makes Replace drop the placeholder.
		/// </summary>
		private static string EscapeScriptText(string text)
		{
			if (text == null)
			{
				return null;
			}

			return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		/// <summary>
		/// MLA8Paper and the default case return the same text; only MLA8DiscussionPost gets the
		/// longer text that points to the reference section.
		/// </summary>
		private static string GetDefaultText(Paper myPaper)
		{
			string defaultPaperText = @"Type the body of your paper here.";

			string defaultDiscussionPostText = @"Type the body of your Discussion Post here.  Discussion Posts put the Reference Section on the same page to make it easy to copy and paste it into an online forum.  We've already added your Reference Section below.";

			switch (myPaper.PaperTemplate.PaperType)
			{
				case PaperType.MLA8Paper:
					return defaultPaperText;

				case PaperType.MLA8DiscussionPost:
					return defaultDiscussionPostText;

				default:
					return defaultPaperText;
			}
		}

	}
}
