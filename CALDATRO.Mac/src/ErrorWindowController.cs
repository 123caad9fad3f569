/*
 * Shows an error window whose heading, explanation and attach-paper checkbox depend on the error
 * kind. The window also lets the user send a typed support request. The constructor stores the
 * kind, an optional paper and an optional script exception. AwakeFromNib styles the window, fills
 * it through ConfigureScreen and binds the send button. SendToSupport builds the message,
 * optionally attaching either the paper's file or the exception's document, posts it through
 * SupportService and closes the window only on success. For a failed save of a new paper, a window
 * delegate sends the main window home when this window closes.
 */
using System;
using System.IO;

using Foundation;
using AppKit;

using Mindscape.Raygun4Net;
using Mindscape.Raygun4Net.Messages;

using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
	public partial class ErrorWindowController : NSWindowController
	{
		/// <summary>
		/// Each value has its own case in ConfigureScreen, which sets the header, the message and
		/// whether the paper can be attached.
		/// </summary>
		public enum ErrorType 
		{
			Unknown,
			MissingBookmark,
			MissingRunningHead,
			NewPaperSaveAs,
			AppleTimeOut,
			AppleEventFailed,
			NewPaperClassDocument
		};

		/// <summary>
		/// Chooses the text and checkbox behaviour in ConfigureScreen.
		/// </summary>
		private ErrorType _type;
		/// <summary>
		/// When present and the checkbox is on, its file on disk is the attachment, ahead of any
		/// exception document.
		/// </summary>
		private Paper _paper;
		/// <summary>
		/// Supplies the script name and message shown for Unknown, the fallback attachment, and the
		/// error text sent to support.
		/// </summary>
		private ApplescriptException _asException;

		#region Constructors

		// Called when created from unmanaged code
		public ErrorWindowController (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ErrorWindowController (NSCoder coder) : base (coder)
		{
		}
		
		// Call to load from the XIB/NIB file
		public ErrorWindowController (ErrorType type, Paper paper = null, ApplescriptException asException = null) : base ("ErrorWindow")
		{
			// Paper and exception are both optional; SendToSupport handles every combination of
			// null and non-null.
			_type = type;
			_paper = paper;
			_asException = asException;
		}

		#endregion

		//strongly typed window accessor
		public new ErrorWindow Window {
			get { return (ErrorWindow)base.Window; }
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			// Content fills the full window under a hidden, transparent title bar, and the window
			// can be dragged by its background.
			Window.StyleMask = Window.StyleMask | NSWindowStyle.FullSizeContentView;
			Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
			Window.TitlebarAppearsTransparent = true;
			Window.MovableByWindowBackground = true;

			Window.BackgroundColor = NSColor.White;
			btnSendToSupport.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

			// Called after the outlets are connected, because it writes to the labels and the
			// checkbox.
			ConfigureScreen();

			btnSendToSupport.Activated += (a, c) => 
			{
				SendToSupport();
			};

			// The support text field gets its own delegate object rather than this controller.
			txtSupportRequest.Delegate = new LineBreakTextFieldDelegate();
		}

		private void ConfigureScreen()
		{
			var headerText = "";
			var messageText = "";

			// Hidden by default. Only the cases that unhide it also check it. AppleTimeOut and
			// NewPaperSaveAs keep it hidden, and Unknown shows it only when the exception carries
			// a document.
			chkAttachPaper.Hidden = true;

			switch (_type)
			{
			case ErrorType.Unknown:
				headerText = "Word Communication Error";
				messageText = "We are very sorry, but CALDATRO has encountered an error communicating with Microsoft Word. \n\n Please retry using CALDATRO and if the problem persists, please contact customer support.";

				// Unknown adds either "Error Not Given" or the exception's script name and message
				// to the base text.
				if (_asException == null)
				{
					messageText = messageText + "\n\n Error Not Given";
				}
				else
				{
					messageText = messageText + "\n\n Script: " + _asException.ScriptName + "\n\n Error: " + _asException.Message;

					if (_asException.Document != null)
					{
						chkAttachPaper.Hidden = false;
						chkAttachPaper.State = NSCellStateValue.On;
					}
				}

				break;

			case ErrorType.AppleEventFailed:
				headerText = "Word Communication Failure";
				messageText = "CALDATRO controls Microsoft Word on a Mac by using a behind-the-scenes scripting language called Applescript.  Right now, Word and Applescript have just had a fight and are no longer on speaking terms!\n\nTo resolve this, shut down Microsoft Word and then re-launch it.  If that doesn’t fix the problem, a friendly CALDATRO computer geek will need to take a peek at your computer in a remote support session.";

				chkAttachPaper.Hidden = false;
				chkAttachPaper.State = NSCellStateValue.On;

				break;

			case ErrorType.AppleTimeOut:
				headerText = "Time Out";
				messageText = "While directing Microsoft Word to perform a behind-the-scenes task for us, we “timed out”... the task wasn’t completed in the expected amount of time.\n\nThis is usually caused by Word prompting someone for information in another dialog box while we’re trying to perform our task.  When this happens, our task stops while Word is waiting for you to interact with it.  If you don’t complete this interaction within 2 minutes, our process is halted and you’ll see this error.\n\nBe sure to respond promptly to any waiting messages or questions displayed by Microsoft Word (close any open dialog boxes, etc.) so CALDATRO can continue before it “times out”.";
				break;

			case ErrorType.MissingBookmark:
				headerText = "Missing Bookmark";
				messageText = "It appears you edited your Title Page manually instead of using CALDATRO to do it for you. In your editing, you accidentally deleted a hidden field that CALDATRO relies upon for rebuilding your Title Page.\n\nIf your Title Page looks right and includes the information you want, you can simply ignore this error.\n\nOtherwise, if your Title Page is missing some critical information, send you paper to our Customer Support team and they can repair it for you, restoring the hidden field that has been inadvertently deleted.";

				chkAttachPaper.Hidden = false;
				chkAttachPaper.State = NSCellStateValue.On;

				break;

			case ErrorType.MissingRunningHead:
				headerText = "Missing Running Head";
				messageText = "An APA-compliant paper has a “Running Head” at the top of the page. It appears you deleted this from the header of your paper.\n\nIf you don’t want the Running Head, everthing’s fine and you can ignore this message.\n\nOtherwise, to restore the Running Head, you’ll need to send your paper to our Customer Support team so we can repair it for you.";

				chkAttachPaper.Hidden = false;
				chkAttachPaper.State = NSCellStateValue.On;

				break;

			case ErrorType.NewPaperClassDocument:
					headerText = "Word Scripting Failure";
				messageText = "CALDATRO controls Microsoft Word on a Mac by using a behind-the-scenes scripting language called Applescript.\n\nThis is highly unusual… we can’t find Applescript on your computer so we can’t use it to “talk” to Microsoft Word.\n\nTry to reinstall Microsoft Word.  If that doesn’t install Applescript, you’ll need to take your computer to an Apple Store.  Tell them Applescript is either a) not installed or b) can’t be accessed by third-party programs.";

				chkAttachPaper.Hidden = false;
				chkAttachPaper.State = NSCellStateValue.On;

				break;

			case ErrorType.NewPaperSaveAs:
				headerText = "Create New Paper Failed";
				messageText = "After we create a brand new Word document for you, we immediately try to save it.  Right now, we’re unable to save the document, probably because of a “permissions” problem.\n\nWe have seen a couple of instances where the customer’s installation of Word would not allow the “Grant Access” button to work, thereby not granting us permission to save the document.  In this case, re-installing Microsoft Word has cleared up the problem.";

				// Only this error kind installs the close delegate, so only here does closing the
				// window send the main window home.
				Window.Delegate = new ErrorWindowCloseDelegate();
				break;
			}

			// An ErrorType outside the listed cases would leave both labels empty.
			lblHeader.StringValue = headerText;
			lblMessage.StringValue = messageText;

			// Runs for every error kind once the labels are set.
			AppleScripts.ReturnFocusToCALDATRO.Execute();
		}

		private void SendToSupport()
		{
			// An empty request returns silently; nothing is sent and no alert is shown.
			if (txtSupportRequest.StringValue.Length == 0)
				return;

			var messageServices = new SupportService(PlatformExtensions.App.Context);

			Stream attachedDocument = null;
			string attachedDocumentName = null;

			// The attachment is used only when the box is checked. The paper takes precedence:
			// with both a paper and an exception document, the paper's file is sent. With neither,
			// nothing is attached.
			if (chkAttachPaper.State == NSCellStateValue.On)
			{
				if (_paper != null)
				{
					attachedDocument = PlatformExtensions.App.Context.FileOperations.GetFile (_paper.FullFilePath);
					attachedDocumentName = _paper.FileName;
				} 
				else if (_asException != null)
				{
					attachedDocument = _asException.Document;
					attachedDocumentName = _asException.DocumentName;
				}
			}

			// The header label is the fallback. For example, MissingBookmark with no exception
			// sends "Missing Bookmark", while any exception replaces it with the exception's
			// message.
			string theError = lblHeader.StringValue;
			if (_asException != null)
				theError = _asException.Message;

			// The user's text and the error are joined with HTML line breaks, so the service
			// receives HTML-formatted text.
			var messageText = txtSupportRequest.StringValue + "<br /><br />Error: " + theError;
			messageServices.CreateNewConversation (messageText, null, attachedDocument, attachedDocumentName);

			// Success is judged by the service's Errors list being empty. The window closes only
			// then; otherwise an alert appears and the window stays open for another try.
			if (messageServices.Errors.Count == 0)
			{
				PlatformExtensions.ShowAlert("Help Message Received!", "We got your message. We’ll get back to you soon (normally via email), we promise!");
				Close();
			}
			else
				PlatformExtensions.ShowAlert("Error Contacting Support", "We're sorry, but an unexpected error has occured. Please email support@helpdesk.example");
		}

		/// <summary>
		/// Exported as the text-end delegate callback. When the NSTextMovement value is 0x10, it
		/// appends a newline to the support request instead of submitting.
		/// </summary>
		[Export ("controlTextDidEndEditing:")]
		public void EditingEnded(NSNotification notification)
		{
			if (((NSNumber)notification.UserInfo.ObjectForKey(new NSString("NSTextMovement"))).Int32Value == 0x10)
			{
				txtSupportRequest.StringValue = txtSupportRequest.StringValue + Environment.NewLine;
			}
		}
	}

	/// <summary>
	/// Installed only for NewPaperSaveAs; it reacts solely to the window closing.
	/// </summary>
	public class ErrorWindowCloseDelegate : NSWindowDelegate
	{
		[Export("windowWillClose:")]
		public void MyWillCloseMethod(NSNotification notification)
		{
			// Returns the main window to its home screen whenever the error window closes, whether
			// or not a request was sent.
			PlatformExtensions.App.Context.MainWindowController.BackHome();
		}
	}
}
