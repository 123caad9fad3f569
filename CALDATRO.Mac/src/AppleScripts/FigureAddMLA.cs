/*
 * Pastes the clipboard into the paper at the selection as a figure and captions it for MLA. The
 * inserted caption's opening words are overwritten with 'Fig. ', followed by '. ' and the caption
 * text. The caption is set in 12 pt Times New Roman with 1.5 spacing and 6 pt after, with the
 * label italic and the text roman. A paragraph in the 'MLA' style follows and gets the cursor
 * before the document is saved. Execute escapes the path and caption, then runs the script.
 */
using System;
using CALDATRO.Mac;
using CALDATRO.Model;
using CALDATRO.Engine;
using System.Reflection;

namespace CALDATRO.Mac.AppleScripts
{
	public class FigureAddMLA: BaseAppleScript
	{
		/// <summary>
		/// The two word units after the picture are overwritten with 'Fig. ', and captionRange then
		/// widens to that whole paragraph so the caption text is appended after the label. A
		/// clipboard without a picture undoes the paste and returns an error string. The added '. '
		/// is what lets sentence 1 and sentence 2 take different italics. paraNum counts the
		/// paragraphs before the caption, so paraNum + 2 lands on the paragraph just inserted.
		/// </summary>
		private const string source = @"
tell application ""@WordAppPath""
	activate	
	open ""@PaperPath""
	
	set currentPos to start of content of text object of selection
	set captionText to ""@Caption""
	
	--clipboard
	paste object text object of selection
	try
		expand selection by a paragraph item
		set figureShape to inline picture 1 of selection
	on error
		undo active document
		return ""Error: Clipboard not an image""
	end try
	
	set first line indent of paragraph format of text object of figureShape to(inches to points inches 0)
	insert caption at text object of figureShape caption label caption figure caption position caption position below
	
	--replace the caption of the figure
	set replaceCaptionRange to(next range text object of figureShape by a word item count 2)
	set content of replaceCaptionRange to ""Fig. ""
	
	--add the rest of the caption
	--set captionRange to(next range text object of replaceCaptionRange by a word item count 2)
	set captionRange to text object of paragraph 1 of replaceCaptionRange
	insert text "". "" & captionText at end of captionRange
	
	--format the caption paragraph
	set captionPara to text object of paragraph 1 of captionRange
	set bold of font object of captionPara to false
	set font size of font object of captionPara to 12
	set name of font object of captionPara to ""Times New Roman""
	set line spacing rule of paragraph format of captionPara to line space1 pt5
	
	--make the figure text italic
	set captionSentence to sentence 1 of captionPara
	set italic of font object of captionSentence to true

	--make the caption text not italic
	set captionSentence to sentence 2 of captionPara
	set italic of font object of captionSentence to false
	
	--set the paragraph spacing after to +6
	set space after of paragraph 1 of captionRange to 6
	
	--insert a new paragraph after the caption
	insert paragraph at end of captionPara
	
	--set the style back to the format for the new paragraph
	set myRange to create range active document start 0 end(start of content of captionPara)
	set paraNum to(count paragraphs in myRange)


	set addedPara to paragraph(paraNum + 2) of active document
   set style of text object of addedPara to ""MLA""
	
	select text object of addedPara
	collapse range text object of selection direction collapse start
	
	activate	

	save active document
end tell
";
	
		public static void Execute(Paper myPaper, Figure myFigure)
		{
			var myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@PaperPath", EscapeForAppleScript(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			myScript = myScript.Replace("@Caption", EscapeForAppleScript(myFigure.Caption));

			RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript);
		}

		/// <summary>
		/// Backslashes are doubled first, so the backslashes added for quotes stay single. A null
		/// caption stays null, and Replace with null then removes the placeholder, leaving an empty
		/// caption text.
		/// </summary>
		private static string EscapeForAppleScript(string value)
		{
			if (value == null)
			{
				return value;
			}

			return value.Replace(@"\", @"\\").Replace(@"""", @"\""");
		}
	}
}
