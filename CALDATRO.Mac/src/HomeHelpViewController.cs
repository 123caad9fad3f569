/*
 * Shows the help screen: four link buttons each open a fixed help page through an AppleScript
 * helper, and a text box lets the user send a support message. The parameterless constructor loads
 * the nib, wires the buttons and styles them, and ViewDidLoad adds the shared navigation bar with
 * Help selected. Sending a non-empty message creates a support conversation; on success the form
 * is swapped for a confirmation for 10 seconds, and on any reported error an alert is shown.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using CALDATRO.Model;
using CALDATRO.Client;
using System.Linq;
using CALDATRO.Mac.AppleScripts;
using System.Security.Permissions;
using System.Threading.Tasks;
using System.Threading;
using CALDATRO;

namespace CALDATRO.Mac
{
	/// <summary>
	/// Controller for the help screen whose root view is a HomeHelpView.
	/// </summary>
	[Register ("HomeHelpViewController")]
	public class HomeHelpViewController : NSViewController
	{
		public HomeHelpViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public HomeHelpViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the "HomeHelpView" nib from the main bundle; only this constructor hides the
		/// confirmation labels and wires and styles the buttons.
		/// </summary>
		public HomeHelpViewController () : base ("HomeHelpView", NSBundle.MainBundle)
		{
			// Initialize must come first: reading View loads the nib, which connects the outlets
			// that the following lines use.
			Initialize ();
			//initialize this messag to be hidden
			this.lblMessageReceived.Hidden = true;
			this.lblWeGotYourMessage.Hidden = true;
			//wire up the buttons
			btnVideoLibrary.Activated += delegate {
				AppleScripts.OpenHyperlink.Execute("http://www.paperhelp.example/WordAddIn/MacVideos.aspx");
			};
			btnKBAs.Activated += delegate {
				AppleScripts.OpenHyperlink.Execute("http://www.paperhelp.example/KB.aspx");
			};
			btnFAQs.Activated += delegate {
				AppleScripts.OpenHyperlink.Execute("http://www.paperhelp.example/WordAddIn/MacFAQ.aspx");
			};
			btnPaperWriting.Activated += delegate {
				AppleScripts.OpenHyperlink.Execute("http://www.paperhelp.example/WritingTips.aspx");
			};
			//the "send" button for the support request
			btnSendSupport.Activated += delegate {
				SendSupportRequest();
			};
			//this handles line breaks in the support request field
			txtSupportConversation.Delegate = new LineBreakTextFieldDelegate();

			//style the buttons (hypertexts, ugh)
			StyleButtons();
		}

		private void Initialize(){
			// Reading View here loads the view if it is not loaded yet, so the background is set
			// in every constructor.
			View.SetNSViewBackgroundColor (NSColor.White);
		}

		#region View lifecycle

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			// Adds a new navigation controller's view into the placeholder, with Help passed as
			// the selected item.
			NavViewHolder.AddSubview(new MainNavigationController(MainNavigationController.NavSelection.Help).View);
		}

		// track enter/return for textfield field editor: neither action nor delegate method catch this
		[Export ("controlTextDidEndEditing:")]
		public void EditingEnded (NSNotification notification)
		{
			// When the movement value is 16 a newline is appended to the support text instead of
			// ending entry.
			if (((NSNumber)(notification.UserInfo.ObjectForKey ((NSString)@"NSTextMovement"))).Int32Value == 16)
			{
				//then we need to do a new line
				txtSupportConversation.StringValue = txtSupportConversation.StringValue + Environment.NewLine;
			}
		}

		#endregion

		#region Helper Methods

		//Get the view controller's custom view
		public new HomeHelpView View {
			// The cast succeeds only if the nib's root view is a HomeHelpView.
			get { return (HomeHelpView)base.View; }
		}

		/// <summary>
		/// Styles all the buttons in this view
		/// </summary>
		private void StyleButtons(){
			//html links
			StyleLinkButton (this.btnVideoLibrary);
			StyleLinkButton (this.btnKBAs);
			StyleLinkButton (this.btnFAQs);
			StyleLinkButton (this.btnPaperWriting);
			this.btnSendSupport.StyleButton (NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
		}

		/// <summary>
		/// Helper method to style the link buttons
		/// </summary>
		private void StyleLinkButton(NSButton button){
			// Starts from a copy of the button's current attributed title so its existing
			// attributes are kept and only color, font and underline are added.
			var attributedTitle = new NSMutableAttributedString (button.AttributedTitle);
			// Each attribute covers the whole title, from index 0 for Title.Length characters.
			attributedTitle.AddAttribute (NSStringAttributeKey.ForegroundColor, NSColor.FromRgb (39, 102, 155), new NSRange (0, button.Title.Length));
			attributedTitle.AddAttribute (NSStringAttributeKey.Font, NSFont.FromFontName ("HelveticaNeue", 16), new NSRange (0, button.Title.Length));
			attributedTitle.AddAttribute (NSStringAttributeKey.UnderlineStyle, NSNumber.FromInt32 (1), new NSRange (0, button.Title.Length));

			button.AttributedTitle = attributedTitle;
		}

		private void SendSupportRequest(){
			// An empty message is not sent and nothing on screen changes.
			if (this.txtSupportConversation.StringValue.Length == 0)
				return;
			//create a new conversation
			var supportService = new SupportService (PlatformExtensions.App.Context);
			// Only the message text is passed; the other three arguments are null.
			supportService.CreateNewConversation(this.txtSupportConversation.StringValue, null, null, null);
			//if there are no errors
			if (supportService.Errors.Count == 0) {
				//switch them from the "send message" text
				this.lblContactSupport.Hidden = true;
				this.txtSupportConversation.Hidden = true;
				this.btnSendSupport.Hidden = true;
				this.lblMessageReceived.Hidden = false;
				this.lblWeGotYourMessage.Hidden = false;
				//now after 10 seconds, set them back
				Task.Factory.StartNew (() => {
					// 10000 milliseconds, so the confirmation shows for 10 seconds.
					Thread.Sleep (10000);
					this.InvokeOnMainThread(() => {
						this.lblContactSupport.Hidden = false;
						this.txtSupportConversation.Hidden = false;
						this.btnSendSupport.Hidden = false;
						this.lblMessageReceived.Hidden = true;
						this.lblWeGotYourMessage.Hidden = true;
					});
				});

				// The text is cleared at once, so the form is empty when it reappears.
				this.txtSupportConversation.StringValue = "";
			} else {
				// Any entry in Errors counts as a failure; the form stays visible with the message
				// still in it.
				ShowAlert("Error Contacting Support", "We're sorry, but an unexpected error has occured. Please email support@paperhelp.example");
			}
		}
			
		private void ShowAlert(string messageText, string informativeMessageText){
			var myAlert = new NSAlert {
				MessageText = messageText,
				InformativeText = informativeMessageText
			};
			// RunModal blocks until the user dismisses the alert.
			myAlert.RunModal ();
		}

		#endregion

		#region Outlets

		[Outlet]
		NSButton btnFAQs { get; set; }

		[Outlet]
		NSButton btnKBAs { get; set; }

		[Outlet]
		NSButton btnPaperWriting { get; set; }

		[Outlet]
		NSButton btnSendSupport { get; set; }

		[Outlet]
		NSButton btnVideoLibrary { get; set; }

		[Outlet]
		NSTextField lblContactSupport { get; set; }

		[Outlet]
		NSTextField lblMessageReceived { get; set; }

		[Outlet]
		NSTextField lblWeGotYourMessage { get; set; }

		[Outlet]
		NSView NavViewHolder { get; set; }

		[Outlet]
		NSTextField txtSupportConversation { get; set; }

		/// <summary>
		/// Disposes each connected outlet and sets it to null, skipping any that are already null.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (btnFAQs != null) {
				btnFAQs.Dispose ();
				btnFAQs = null;
			}

			if (btnKBAs != null) {
				btnKBAs.Dispose ();
				btnKBAs = null;
			}

			if (btnPaperWriting != null) {
				btnPaperWriting.Dispose ();
				btnPaperWriting = null;
			}

			if (btnSendSupport != null) {
				btnSendSupport.Dispose ();
				btnSendSupport = null;
			}

			if (btnVideoLibrary != null) {
				btnVideoLibrary.Dispose ();
				btnVideoLibrary = null;
			}

			if (lblContactSupport != null) {
				lblContactSupport.Dispose ();
				lblContactSupport = null;
			}

			if (lblMessageReceived != null) {
				lblMessageReceived.Dispose ();
				lblMessageReceived = null;
			}

			if (lblWeGotYourMessage != null) {
				lblWeGotYourMessage.Dispose ();
				lblWeGotYourMessage = null;
			}

			if (NavViewHolder != null) {
				NavViewHolder.Dispose ();
				NavViewHolder = null;
			}

			if (txtSupportConversation != null) {
				txtSupportConversation.Dispose ();
				txtSupportConversation = null;
			}
		}

		#endregion
	}
}
