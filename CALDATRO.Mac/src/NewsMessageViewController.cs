/*
 * Renders one news message as a light-blue card with a bold title, an HTML body converted to
 * attributed text, a link button and a dismiss button. The constructor stores the message, and
 * ViewDidLoad reads it to fill the labels and wire the buttons. The link opens a preview page
 * keyed by the message's NewsMessageID. Dismissing marks the message read by its
 * LocalNewsMessageID and removes the card from its superview.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using CALDATRO.Mac.AppleScripts;
using CALDATRO.Client;
using CALDATRO.Model;
using ObjCRuntime;

namespace CALDATRO.Mac
{
    public partial class NewsMessageViewController : NSViewController
    {
        private NewsMessage _message;

        #region Constructors

        // Called when created from unmanaged code
        public NewsMessageViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public NewsMessageViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public NewsMessageViewController(NewsMessage message) : base("NewsMessageView", NSBundle.MainBundle)
        {
            _message = message;
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {

        }

        #endregion

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

			// The view must be layer-backed before its layer's background color can be set.
			View.WantsLayer = true;
			View.Layer.BackgroundColor = NSColor.FromRgb(228,246,253).CGColor;

			// Both labels are made into plain text that cannot be edited, with no bezel and a
			// clear background, so the card color shows behind them.
			lblTItle.BackgroundColor = NSColor.Clear;
            lblTItle.TextColor = NSColor.FromRgb(39,102,155);
            lblTItle.Editable = false;
            lblTItle.Bezeled = false;
            lblTItle.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            lblTItle.Alignment = NSTextAlignment.Left;
			lblTItle.Font = NSFont.FromFontName("HelveticaNeue-Bold", 22);
            lblTItle.StringValue = _message.Title;

			// The body HTML is wrapped in a div that sets the font size, font stack and grey text
			// color, so the converted string carries that style. The as cast yields null if the
			// converted result is not a mutable attributed string.
			var mystring = PlatformExtensions.GetAttributedStringFromHtml("<div style=\"font-size:12px;font-family:HelveticaNeue-Light, Helvetica Neue Light, Helvetica Neue, Helvetica, Arial, Lucida Grande, sans-serif;color:rgb(57,57,57)\">" + _message.MessageHTML + "</div>") as NSMutableAttributedString;
			lblMessage.BackgroundColor = NSColor.Clear;
			lblMessage.TextColor = NSColor.FromRgb(57,57,57);
			lblMessage.Editable = false;
			lblMessage.Bezeled = false;
			lblMessage.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			lblMessage.Alignment = NSTextAlignment.Left;
			lblMessage.AttributedStringValue = mystring;


			btnGotIt.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14f);

			// The link title is rebuilt from its current attributed title. The color, font and
			// single underline are applied from index 0 across Title.Length characters, so they
			// cover the whole title.
			var newTitle = new NSMutableAttributedString(btnLink.AttributedTitle);
			newTitle.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(39, 102, 155), new NSRange(0, btnLink.Title.Length));
            newTitle.AddAttribute(NSStringAttributeKey.Font, NSFont.FromFontName("HelveticaNeue", 11), new NSRange(0, btnLink.Title.Length));
            newTitle.AddAttribute(NSStringAttributeKey.UnderlineStyle, NSNumber.FromInt32(1), new NSRange(0, btnLink.Title.Length));
			btnLink.AttributedTitle = newTitle;

            btnLink.Activated += (a, c) =>
            {
				// The preview query uses the server-side NewsMessageID rather than the local ID.
				OpenHyperlink.Execute("http://news.example/NewsMessages.aspx?PreviewID=" + _message.NewsMessageID.ToString());
            };

            btnGotIt.Activated += (a, c) =>
            {
                var service = new NewsMessageService(PlatformExtensions.App.Context);
                // Read state is stored by the local ID, before the card leaves the view hierarchy.
                service.MarkMessageAsRead(_message.LocalNewsMessageID);
                View.RemoveFromSuperview();
            };
        }

        //strongly typed view accessor
        public new NewsMessageView View
        {
            get
            {
                return (NewsMessageView)base.View;
            }
        }
    }
}
