/*
 * Marks a reference's annotation by creating a bmAnn_<id> bookmark over the annotation-styled text
 * that follows its bmRef_<id> bookmark. The search runs from the end of that reference to the end
 * of the next visible reference in order, or to the end of bmReferences when there is no next one.
 * Execute works out the next reference's ID, fills the placeholders, runs the script and
 * re-enables AddAnnotationsMenu.
 */
using System;
using System.Linq;
using CALDATRO.Mac;
using CALDATRO.Model;
using CALDATRO.Engine;
using System.Reflection;

namespace CALDATRO.Mac.AppleScripts
{
	public class AnnotationSet: BaseAppleScript
	{
		/// <summary>
		/// The loop runs at most once per paragraph of the search range, and wrap stop ends each
		/// find without wrapping around. Each hit re-creates bmAnn_&lt;id&gt; from the first hit's
		/// start to the latest hit's end, capped at searchEnd, and the search restarts from that
		/// end. For example, runs at 120–150 and 160–190 with searchEnd 200 give a bookmark
		/// spanning 120–190. An initialAnnStart of 0 means no hit yet.
		/// </summary>
		private const string source = @"tell application ""@WordAppPath""
	
	set nextRefUniqueID to ""@NextRefUniqueID""
	if exists (bookmark ""bmRef_@ReferenceUniqueID"" of active document) then
		set refRange to text object of bookmark ""bmRef_@ReferenceUniqueID"" of active document
		set searchStart to refRange's end of content
		
		if nextRefUniqueID is equal to ""0"" then
			set nextRefRange to text object of bookmark ""bmReferences"" of active document
			set searchEnd to nextRefRange's end of content
		else
			set nextRefRange to text object of bookmark ""bmRef_@NextRefUniqueID"" of active document
			set searchEnd to nextRefRange's end of content
		end if
		
	    set searchRange to create range active document start(searchStart) end(searchEnd)


		set searchParaCount to(count of paragraphs of searchRange)

		--if there's nothing to searchh then bail
		if searchParaCount is less than 1 then
			return
		end if

		set initialAnnStart to 0
		
		select searchRange

		repeat with counter from 1 to searchParaCount
			set annHold to """"
			
			set selFind to find object of selection
			clear formatting selFind
			set style of selFind to ""@PaperFormat Annotation""
			execute find selFind find text """" wrap find find stop with find format and match forward
			
			if found of selFind is true then
				set annHold to get content of text object of selection
				set annRange to create range active document start(start of content of text object of selection) end(end of content of text object of selection)
				set myRange to create range active document start(start of content of text object of selection) end(end of content of text object of selection)
				set myRange to collapse range myRange direction collapse start
				set myRange to move end of range myRange by a character item count -1
				
				select myRange

				set annStart to annRange's start of content
				set annEnd to annRange's end of content
				if initialAnnStart is equal to 0 then
					set initialAnnStart to annStart
				end if
				if annEnd is greater than searchEnd then
					set annEnd to searchEnd
				end if
				make new bookmark at active document with properties { name:""bmAnn_@ReferenceUniqueID"", start of bookmark:initialAnnStart, end of bookmark:annEnd }

				set searchRange to create range active document start(annEnd) end(searchEnd)
				
				if searchEnd is greater than annEnd then
					select searchRange
				end if
			end if
		end repeat
	end if
	
end tell";

		public static void Execute(Paper myPaper, Reference myRef)
		{
			var myScript = source;

			myScript = myScript.Replace("@WordAppPath", GetWordAppPath(PlatformExtensions.App.Context.WordVersions));
			myScript = myScript.Replace("@ReferenceUniqueID", ConvertUniqueID(myRef.ReferenceUniqueID));
			myScript = myScript.Replace("@PaperFormat", ((Enums.PaperFormatType)myRef.FormatID).ToString());
			myScript = myScript.Replace("@NextRefUniqueID", GetNextReferenceInOrder(myPaper, myRef));

			RunScript(MethodInfo.GetCurrentMethod().DeclaringType.Name, myScript);

			PlatformExtensions.App.AddAnnotationsMenu.Enabled = true;
		}

		private static string ConvertUniqueID(string uniqueID)
		{
			return uniqueID.Replace("-", "");
		}

		/// <summary>
		/// Walks VisibleReferences in OrderByValue order, matches the current one by ReferenceID
		/// and returns the hyphen-stripped unique ID of the one right after it. For A, B, C with B
		/// current, it returns C's ID. If the current reference is last or absent, nextRef stays
		/// the fresh Reference. When that ID is null the method returns '0', which the script takes
		/// as the cue to search up to the end of bmReferences.
		/// </summary>
		private static string GetNextReferenceInOrder(Paper myPaper, Reference currentReference)
		{
			bool foundCurrentRef = false;
			Reference nextRef = new Reference();

			//go through the references and find the one after the annotationSet one
			foreach (Reference checkRef in myPaper.VisibleReferences.OrderBy(x => x.OrderByValue))
			{
				if (foundCurrentRef)
				{
					nextRef = checkRef;

					break;
				}

				if (checkRef.ReferenceID == currentReference.ReferenceID)
				{
					foundCurrentRef = true;
				}
			}

			if (nextRef.ReferenceUniqueID != null)
			{
				return nextRef.ReferenceUniqueID.Replace("-", "");
			}

			//we've reached the end of the in order references don't have to do anything
			return "0";
		}
	}
}
