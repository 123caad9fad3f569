/*
 * Shared static helpers for classes that build AppleScript for Microsoft Word and run it.
 * RunScript logs each script and runs it. On failure it does not throw: it records an
 * ApplescriptException, shows an error window and returns "" or "Exception". One version test,
 * "Word 2011 present and 2016 absent", decides the file path format, the app path and whether a
 * fragment is stripped from scripts. GetStyleCode turns PaperStyle objects into style-definition
 * script. It uses the escaping helpers so names sit safely inside AppleScript string literals and
 * comments.
 */
using System;
using MonoDevelop.MacInterop;
using System.IO;
using CALDATRO.Model;
using System.Collections.Generic;
using CALDATRO.Engine;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
	public class BaseAppleScript
	{

		#region Protected Methods

		/// <summary>
		/// Removes every brace and double quote anywhere in the text, not only at the ends: {"a",
		/// "b"} becomes a, b. A null result yields an empty string.
		/// </summary>
		protected static string CleanResult(string result)
		{
			if (result != null)
			{
				result = result.Replace("{", "");
				result = result.Replace("}", "");
				result = result.Replace("\"", "");
				return result;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Any exception from the file lookup is swallowed and null is returned, so callers must
		/// handle a null stream.
		/// </summary>
		protected static Stream GetDocumentStream(string path)
		{
			Stream stream = null;
			try
			{
				stream = PlatformExtensions.App.Context.FileOperations.GetFile(path);
			}
			catch (Exception)
			{
			}
			return stream;
		}

		/// <summary>
		/// Removes at most one quote from each end; textToTrim must not be null because Length is
		/// read first.
		/// </summary>
		protected static string TrimAppleScriptQuotes(string textToTrim)
		{
			// AppleScript returns strings with a leading and trailing double-quote
			if (textToTrim.Length > 0 && textToTrim.StartsWith("\""))
			{
				// Substring(1, Length - 1) drops only the first character: "abc" becomes abc"
				// here, then abc after the trailing check; a lone " becomes empty and the second
				// check is skipped.
				textToTrim = textToTrim.Substring(1, textToTrim.Length - 1);
			}
			if (textToTrim.Length > 0 && textToTrim.EndsWith("\""))
			{
				textToTrim = textToTrim.Substring(0, textToTrim.Length - 1);
			}
			return textToTrim;
		}

		/// <summary>
		/// Returns the script's result on success. On failure it returns "" for
		/// GetOpenWordDocuments, for time-outs and for handler failures, and the sentinel
		/// "Exception" for anything else. document and documentName are only attached to the error
		/// record.
		/// </summary>
		protected static string RunScript(string scriptName, string scriptCode, Stream document = null, string documentName = "")
		{
			// For Word 2011-only installs the exact text ", character id 8233, character id 8232"
			// is cut out, so the script must contain it verbatim, including the leading comma and
			// spaces, for it to be removed.
			if (UseWord2011(PlatformExtensions.App.Context.WordVersions))
			{
				scriptCode = scriptCode.Replace(", character id 8233, character id 8232", "");
			}

			try
			{
				PlatformExtensions.App.Context.DebugLog.LogMessage("AppleScriptName: " + scriptName);
				PlatformExtensions.App.Context.DebugLog.LogMessage("AppleScriptSource: " + Environment.NewLine + scriptCode);
				var returnValue = AppleScript.Run(scriptCode);

				return returnValue;
			}
			catch (Exception ex)
			{
				PlatformExtensions.App.Context.DebugLog.LogMessage("AppleScriptException: " + ex.Message);
				// Failures of this one script are only logged: no error window and no error
				// handler call.
				if (scriptName == "GetOpenWordDocuments")
				{
					return "";
				}
				else
				{
					SupportService _support = new SupportService (PlatformExtensions.App.Context);
					// Round-trip ("O") UTC time with each '.' turned into '-', so the
					// fractional-seconds dot becomes a hyphen.
					string errorTimestamp = DateTime.UtcNow.ToString ("O").Replace(".", "-");

					// For debugging crash errors
					ApplescriptException ex2;
					// The document stream and its name are included in the error record only when
					// a stream was supplied.
					if (document == null)
					{
						ex2 = new ApplescriptException(PlatformExtensions.App.Context, scriptName, scriptCode, ex, errorTimestamp);
					}
					else
					{
						ex2 = new ApplescriptException(PlatformExtensions.App.Context, scriptName, scriptCode, ex, errorTimestamp, document, documentName);
					}
					// The case is chosen by substring match on the exception message. Time-out and
					// handler-failed errors show a specific window and skip ErrorHandler. Every
					// other error goes to ErrorHandler and returns "Exception", which callers can
					// test.
					if (ex.Message.Contains("AppleEvent timed out"))
					{
						//we are in main window no paper to pass along
						ErrorWindowController errorWindowController = new ErrorWindowController(ErrorWindowController.ErrorType.AppleTimeOut, null, ex2);
						errorWindowController.Window.MakeKeyAndOrderFront(PlatformExtensions.App.Context.MainWindowController);
						return "";
					}
					else if (ex.Message.Contains("AppleEvent handler failed"))
					{
						//we are in main window no paper to pass along
						ErrorWindowController errorWindowController = new ErrorWindowController(ErrorWindowController.ErrorType.AppleEventFailed, null, ex2);
						errorWindowController.Window.MakeKeyAndOrderFront(PlatformExtensions.App.Context.MainWindowController);
						return "";
					}
					else
					{
						PlatformExtensions.App.Context.ErrorHandler.HandleException(ex2);

						ErrorWindowController errorWindowController = new ErrorWindowController(ErrorWindowController.ErrorType.Unknown, null, ex2);
						errorWindowController.Window.MakeKeyAndOrderFront(PlatformExtensions.App.Context.MainWindowController);

						return "Exception";
					}
				}
			}
		}

		/// <summary>
		/// For 2011-only installs, turns POSIX slashes into colons and strips leading colons, so
		/// "/A/B/c.docx" becomes "A:B:c.docx". Every other version combination is returned
		/// unchanged.
		/// </summary>
		protected static string GetFilePathForWordVersion(WordVersions versions, string filePath)
		{
			if (versions.Has2011 && !versions.Has2016)
			{
				//word2011 has different path requirements
				filePath = filePath.Replace("/", ":");
				if (filePath.StartsWith(":"))
				{
					filePath = filePath.TrimStart(new char[] { ':' });
				}
			}
			return filePath;
		}

		/// <summary>
		/// Uses the same version test as UseWord2011: when both 2011 and 2016 are present, the
		/// default Word path is chosen.
		/// </summary>
		protected static string GetWordAppPath(WordVersions versions)
		{
			string appPath = "/Applications/Microsoft Word.app";
			if (versions.Has2011 && !versions.Has2016)
			{
				appPath = "/Applications/Microsoft Office 2011/Microsoft Word.app";
			}
			return appPath;
		}

		/// <summary>
		/// True only when 2011 is present and 2016 is absent; GetFilePathForWordVersion and
		/// GetWordAppPath use the same condition, so all three agree.
		/// </summary>
		protected static bool UseWord2011(WordVersions versions)
		{
			var useWord2011 = false;
			if (versions.Has2011 && !versions.Has2016)
			{
				useWord2011 = true;
			}
				
			return useWord2011;
		}

		/// <summary>
		/// For each style, finds or creates a paragraph style in the active document and sets its
		/// font and paragraph format. The create branch refers to newDoc, so the surrounding script
		/// must define that variable. An empty list yields an empty string.
		/// </summary>
		protected static string GetStyleCode(List<PaperStyle> styles)
		{
			var script = "";
			foreach (PaperStyle currentPaperStyle in styles)
			{
				// Line breaks in the name are replaced with spaces so it cannot end the "--"
				// comment early; the string literal on the next line is escaped instead.
				script += System.Environment.NewLine + "--" + ToAppleScriptCommentText(currentPaperStyle.Name);
				script += System.Environment.NewLine + "set styleName to\"" + EscapeAppleScriptString(currentPaperStyle.Name) + "\"";
				script += System.Environment.NewLine + "--";
				script += System.Environment.NewLine + "if (exists(Word style styleName of active document)) then";
				script += System.Environment.NewLine + "set myStyle to Word style styleName of active document";
				script += System.Environment.NewLine + "else";
				script += System.Environment.NewLine + "set myStyle to make new Word style at newDoc with properties { name local:styleName, style type:style type paragraph }";
				script += System.Environment.NewLine + "end if";
				script += System.Environment.NewLine + "set name of font object of myStyle to \"" + EscapeAppleScriptString(currentPaperStyle.FontName) + "\"";
				script += System.Environment.NewLine + "set font size of font object of myStyle to " + currentPaperStyle.FontSize;
				// Bold, italic and all caps are only ever set to true, so an existing style that
				// already has them keeps them even when the PaperStyle flag is false.
				if (currentPaperStyle.FontBold)
					script += System.Environment.NewLine + "set bold of font object of myStyle to true";
				if (currentPaperStyle.FontItalic)
					script += System.Environment.NewLine + "set italic of font object of myStyle to true";
				// Any underline value above zero just turns underline on; the exact value is not
				// passed to Word.
				if (currentPaperStyle.FontUnderline > 0)
					script += System.Environment.NewLine + "set underline of font object of myStyle to true";
				if (currentPaperStyle.FontAllCaps)
					script += System.Environment.NewLine + "set all caps of font object of myStyle to true";
				// 0, 1 and 2 map to left, center and right; any other value leaves the style's
				// alignment unchanged.
				switch (currentPaperStyle.ParagraphAlignment)
				{
					case 0:
						script += System.Environment.NewLine + "set alignment of paragraph format of myStyle to align paragraph left";
						break;
					case 1:
						script += System.Environment.NewLine + "set alignment of paragraph format of myStyle to align paragraph center";
						break;
					case 2:
						script += System.Environment.NewLine + "set alignment of paragraph format of myStyle to align paragraph right";
						break;
				}
				script += System.Environment.NewLine + "set first line indent of paragraph format of myStyle to " + currentPaperStyle.ParagraphFirstLineIndent;
				// The line spacing value is inserted as a raw number for the line spacing rule.
				script += System.Environment.NewLine + "set line spacing rule of paragraph format of myStyle to " + currentPaperStyle.ParagraphLineSpacing;
				// Space after and space before are only written when positive, so zero leaves the
				// existing style's value in place.
				if (currentPaperStyle.ParagraphSpaceAfter > 0)
					script += System.Environment.NewLine + "set space after of paragraph format of myStyle to " + currentPaperStyle.ParagraphSpaceAfter;
				if (currentPaperStyle.ParagraphSpaceBefore > 0)
					script += System.Environment.NewLine + "set space before of paragraph format of myStyle to " + currentPaperStyle.ParagraphSpaceBefore;
				// The "no space between same" setting is only written when the flag is false;
				// otherwise the style's existing setting stays.
				if (!currentPaperStyle.ParagraphSpaceBetweenSameStyles)
					script += System.Environment.NewLine + "set no space between same of myStyle to true";
				script += System.Environment.NewLine + "set next paragraph style of myStyle to \"" + EscapeAppleScriptString(currentPaperStyle.ParagraphNextStyle) + "\"";
				script += System.Environment.NewLine + "set paragraph format left indent of paragraph format of myStyle to " + currentPaperStyle.ParagraphLeftIndent;
				script += System.Environment.NewLine + "set paragraph format right indent of paragraph format of myStyle to " + currentPaperStyle.ParagraphRightIndent;
				// A tab stop is added only when TabStopAlignment is 2, and the generated stop is
				// always left-aligned.
				if (currentPaperStyle.TabStopAlignment == 2)
				{
					script += System.Environment.NewLine + "make new tab stop at paragraph format of myStyle with properties {tab stop position:" + currentPaperStyle.TabStopPosition + ", alignment:align tab left}";
				}
				if (currentPaperStyle.OutlineLevel > 0)
				{
					// The number is appended with no space, so OutlineLevel 2 produces "outline
					// level2".
					script += System.Environment.NewLine + "set outline level of paragraph format of myStyle to outline level" + currentPaperStyle.OutlineLevel;
				}
			}

			return script;
		}

		/// <summary>
		/// Backslashes are doubled before quotes are escaped, so the added backslashes are not
		/// doubled again: a"b\c becomes a\"b\\c. Null becomes "".
		/// </summary>
		protected static string EscapeAppleScriptString(string value)
		{
			if (value == null)
			{
				return "";
			}
			return value.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}

		/// <summary>
		/// Replaces CR, LF, U+2028 and U+2029 with spaces so the text stays on a single AppleScript
		/// comment line.
		/// </summary>
		private static string ToAppleScriptCommentText(string value)
		{
			if (value == null)
			{
				return "";
			}
			return value.Replace("\r", " ").Replace("\n", " ").Replace("\u2028", " ").Replace("\u2029", " ");
		}

		/// <summary>
		/// The screen width minus the app's default width, as text: the room left beside the app
		/// window.
		/// </summary>
		protected static string GetDocWidth(GlobalContext context)
		{
			return (context.MainWindowController.Window.Screen.Frame.Size.Width - PlatformExtensions.DefaultAppWidth()).ToString();
		}
		#endregion
	}
}
