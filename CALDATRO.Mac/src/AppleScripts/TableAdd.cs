/*
 * Inserts a table at the selection, laid out for the paper's default style. The layout is a
 * 'Table' caption, a title, rules around the header row and above the last row, and an optional
 * note below. The script builds the table with two extra rows and turns the title row, and the
 * note row when there is a note, into plain paragraphs. It then formats the caption and note,
 * returns the cursor to the first cell and saves. Execute fills the placeholders, escaping the
 * path, title and note.
 */
using System;
using CALDATRO.Mac;
using CALDATRO.Model;
using CALDATRO.Engine;
using System.Reflection;

namespace CALDATRO.Mac.AppleScripts
{
	public class TableAdd: BaseAppleScript
	{
		/// <summary>
		/// With NumberOfRows 3 and NumberOfColumns 4, the table starts at 5 by 4: row 1 is the
		/// title, rows 2–4 are the body with row 2 ruled above and below, and row 5 is the note.
		/// The title is italic only when the style is exactly 'APA', and any style other than 'APA'
		/// gets the 'MLA' paragraph style after the table. An empty note leaves the last row in the
		/// table. The caption is reached as the second paragraph above the table, past the title.
		/// </summary>
		private const string source = @"
tell application ""@WordAppPath""
	activate	
	open ""@PaperPath""

	set currentPos to start of content of text object of selection
	set numRows to @NumRows
	set numColumns to @NumColumns
	set noteText to ""@Note""
	set title to ""@Title""
	set formatID to ""@PaperFormat""
	set tableRange to create range active document start currentPos end currentPos
	set style of tableRange to ""Normal""
	
	--create our table, with a note and a title row
	set oTable to make new table at active document with properties { text object:(tableRange), number of rows:numRows + 2, number of columns:numColumns}
	
	--remove all borders
	auto format table oTable table format table format none
	
	--add back the borders we need
	set line style of(get border row 2 of oTable which border border top) to line style single
	set line style of(get border last row of oTable which border border top) to line style single
	set line style of(get border row 2 of oTable which border border bottom) to line style single
	
	--add our caption
	insert caption at text object of oTable caption label caption table caption position caption position above
	
	--setup our title
	set titleRow to row 1 of oTable
	set firstTitleCell to cell 1 of titleRow
	set lastTitleCell to last cell of titleRow

	set content of text object of firstTitleCell to title
	set bold of font object of text object of firstTitleCell to false
	
	--only APA tables titles are italics
	if formatID = ""APA"" then
		set italic of font object of text object of firstTitleCell to true
	end if
	
	merge cell firstTitleCell with lastTitleCell
	convert row to text titleRow
	
	--setup notes
	if (count of noteText) is greater than 0 then
		set noteRow to last row of oTable
		set firstNoteCell to cell 1 of noteRow
		set lastNoteCell to last cell of noteRow

		set content of text object of firstNoteCell to noteText
		set font size of font object of text object of firstNoteCell to 10
		
		--only MLA notes are double spaced
		if formatID = ""MLA"" then
			set line spacing rule of paragraph format of text object of firstNoteCell to line space double
		end if

		set bold of font object of text object of firstNoteCell to false
		merge cell firstNoteCell with lastNoteCell
		convert row to text noteRow
	end if	
	
	--reformat the caption
	set captionPara to(previous range text object of oTable by a paragraph item count 2)
	set bold of font object of captionPara to false
	set font size of font object of captionPara to 12
	set name of font object of captionPara to ""Times New Roman""
	set italic of font object of captionPara to false
	
	--if we have a note, format it
	if length of noteText is greater than 0 then
		set noteRange to(next range text object of oTable by a sentence item count 1)
		set italic of font object of noteRange to true
		set line spacing rule of paragraph format of noteRange to line space single
		set line unit after of paragraph format of noteRange to 1
		
		set noteRange to move range noteRange by a paragraph item count 1
		
		if formatID = ""APA"" then
			set style of noteRange to ""APA""
		else
			set style of noteRange to ""MLA""
		end if
	else
		set noteRange to(next range text object of oTable by a character item count 1)
		
		if formatID = ""APA"" then
			set style of noteRange to ""APA""
		else
			set style of noteRange to ""MLA""
		end if
	end if
	
	--go back to the first row
	set initialRow to row 1 of oTable
	set initialCell to cell 1 of initialRow
	select initialCell
	collapse range text object of selection direction collapse start


	activate	

	save active document
end tell
";

		public static void Execute(Paper myPaper, Table myTable)
		{
			var myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@PaperPath", EscapeForAppleScript(GetFilePathForWordVersion(PlatformExtensions.App.Context.WordVersions, myPaper.FullFilePath)));
			myScript = myScript.Replace("@Title", EscapeForAppleScript(myTable.Title));
			myScript = myScript.Replace("@Note", EscapeForAppleScript(myTable.Note));
			myScript = myScript.Replace("@NumRows", myTable.NumberOfRows.ToString());
			myScript = myScript.Replace("@NumColumns", myTable.NumberOfColumns.ToString());
			// DefaultStyleName picks the branches in the script: 'APA' italicizes the title and
			// 'MLA' double-spaces the note.
			myScript = myScript.Replace("@PaperFormat", myPaper.PaperTemplate.DefaultStyleName);

			RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript);
		}

		/// <summary>
		/// A null title or note stays null, and Replace with null removes the placeholder. The
		/// script then sees an empty string and, for the note, skips the note formatting.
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
