/*
 * Drives the help panel shown over a paper. Link buttons open fixed help web pages. The close
 * button hands control back to the toolbar controller that opened the panel. A text field, with an
 * optional attachment of the paper file, starts a new support conversation. After a successful
 * send, the form is swapped for two confirmation labels, and a background task swaps them back ten
 * seconds later on the main thread; a failed send shows a modal alert instead. All wiring happens
 * in the paper constructor, after the view has loaded.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Model;
using CALDATRO.Engine;
using CALDATRO.Client;
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using System.Linq;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac
{
	public partial class HelpView : NSView
	{
		public HelpView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public HelpView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{

		}
	}

	public partial class HelpViewController : NSViewController
	{
		#region Private Variables

        private Paper _paper;

		#endregion

		#region Constructors

		public HelpViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public HelpViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Initialize must run first: reading View there loads the HelpView nib, which connects the
		/// outlets that the following lines hide, wire and style.
		/// </summary>
		public HelpViewController(Paper paper, DocumentToolbarViewController previousController) : base("HelpView", NSBundle.MainBundle)
        {
            _paper = paper;

			Initialize ();

            // The confirmation labels start hidden; SendSupportRequest shows them only after a
            // send that reports no errors.
            lblMessageReceived.Hidden = true;
            lblWeGotYourMessage.Hidden = true;

            // Closing is left to the toolbar controller passed in; this class does not remove its
            // own view.
            btnClose.Activated += (a, c) => {
                previousController.CloseHelp();
            };

            btnVideoLibrary.Activated += (a, c) => {
                OpenHyperlink.Execute("http://www.citation-writer.example/ForWord/MacVideos.aspx");
            };

            btnKBAs.Activated += (a, c) => {
                OpenHyperlink.Execute("http://www.citation-writer.example/KB.aspx");
            };

            btnFAQs.Activated += (a, c) => {
                OpenHyperlink.Execute("http://www.citation-writer.example/ForWord/MacFAQ.aspx");
            };

            btnPaperWriting.Activated += (a, c) => {
                OpenHyperlink.Execute("http://www.citation-writer.example/WritingTips.aspx");
            };

            btnSendSupport.Activated += (a, c) => {
                SendSupportRequest();
            };

            txtSupportConversation.Delegate = new LineBreakTextFieldDelegate();

            StyleButtons();
		}

		void Initialize()
		{
			View.SetNSViewBackgroundColor(NSColor.White);
		}

		#endregion

        /// <summary>
        /// When text editing ends and the notification's NSTextMovement value equals Return, a line
        /// break is appended to the support text; other movements, such as Tab, leave the text
        /// unchanged.
        /// </summary>
        [Export("controlTextDidEndEditing:")]
        public void EditingEnded(NSNotification notification)
        {
            if (((NSNumber)notification.UserInfo.ObjectForKey((NSString)"NSTextMovement")).Int32Value == (int)NSTextMovement.Return)
            {
                txtSupportConversation.StringValue = txtSupportConversation.StringValue + Environment.NewLine;
            }
        }

        #region Properties

        public new HelpView View
        {
            get { return (HelpView)base.View; }
        }

        #endregion

        #region Private Methods

        private void StyleButtons()
        {
            btnSendSupport.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

            StyleLinkButton(btnVideoLibrary);
            StyleLinkButton(btnKBAs);
            StyleLinkButton(btnFAQs);
            StyleLinkButton(btnPaperWriting);
        }

        /// <summary>
        /// Rebuilds the button's attributed title with link styling: color RGB 39, 102, 155, a
        /// 16-point font and a single underline. Each attribute covers the whole title; a
        /// four-character title gets range (0, 4).
        /// </summary>
        private void StyleLinkButton(NSButton button)
        {
            var attrString = new NSMutableAttributedString(button.AttributedTitle);
            attrString.AddAttribute(NSAttributedString.ForegroundColorAttributeName, NSColor.FromRgb(39,102,155), new NSRange (0, button.Title.Length));
            attrString.AddAttribute(NSAttributedString.FontAttributeName, NSFont.FromFontName("HelveticaNeue", 16), new NSRange (0, button.Title.Length));
            attrString.AddAttribute(NSAttributedString.UnderlineStyleAttributeName, NSNumber.FromInt32((int)NSUnderlineStyle.Single), new NSRange (0, button.Title.Length));

            button.AttributedTitle = attrString;
        }

        /// <summary>
        /// An empty message returns before any service is created, so nothing is sent.
        /// </summary>
        private void SendSupportRequest()
        {
            if (txtSupportConversation.StringValue.Length == 0)
                return;

            var supportService = new SupportService(PlatformExtensions.App.Context);

            Stream attachment = null;
            string attachmentFilename = null;

            // With the checkbox on, the paper file is read through the app's file operations and
            // sent under the paper's file name. Otherwise both values stay null and the
            // conversation has no attachment.
            if (ckAttachPaper.State == NSCellStateValue.On)
            {
                attachment = PlatformExtensions.App.Context.FileOperations.GetFile(_paper.FullFilePath);
                attachmentFilename = _paper.FileName;
            }

            supportService.CreateNewConversation(txtSupportConversation.StringValue, null, attachment, attachmentFilename);

            // An empty Errors list on the service is taken as success.
            if (supportService.Errors.Count == 0)
            {
                lblContactSupport.Hidden = true;
                txtSupportConversation.Hidden = true;
                btnSendSupport.Hidden = true;
                ckAttachPaper.Hidden = true;

                lblMessageReceived.Hidden = false;
                lblWeGotYourMessage.Hidden = false;

                // The 10000 ms wait runs on a worker thread so the UI stays responsive. The views
                // are touched again only through InvokeOnMainThread, because AppKit views must be
                // changed on the main thread.
                Task.Factory.StartNew(() => {

                    Thread.Sleep(10000);

                    this.InvokeOnMainThread(() => {
                        lblContactSupport.Hidden = false;
                        txtSupportConversation.Hidden = false;
                        btnSendSupport.Hidden = false;
                        ckAttachPaper.Hidden = false;

                        lblMessageReceived.Hidden = true;
                        lblWeGotYourMessage.Hidden = true;

                    });

                });

                // Cleared right away, so the field is already empty when the form reappears after
                // the wait.
                txtSupportConversation.StringValue = "";
            }
            else
            {
                ShowAlert("Error Contacting Support", "We're sorry, but an unexpected error has occured. Please email support@citation-writer.example");
            }
        }

        /// <summary>
        /// RunModal blocks until the user dismisses the alert.
        /// </summary>
        private void ShowAlert(string messageText, string informativeMessageText)
        {
            var alert = new NSAlert() {
                MessageText = messageText,
                InformativeText = informativeMessageText
            };

            alert.RunModal();
        }

        #endregion
    }
}
