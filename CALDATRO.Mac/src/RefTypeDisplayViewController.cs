/*
 * Shows one reference-type entry: an italic help text, a button that opens the reference data
 * screen for the stored type, and a help icon that opens a knowledge-base article for that type.
 * The text, button, type and document flag are stored by the parameterized constructor and applied
 * when the view loads.
 */
using System;

using Foundation;
using AppKit;
using Serilog;
using CoreText;

namespace CALDATRO.Mac
{
    [Register("RefTypeDisplayViewController")]
    public class RefTypeDisplayViewController : NSViewController
    {
		private string _text;
		private NSButton _button;
		private ReferenceType _refType;
		private bool _isDoc;

		public RefTypeDisplayViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public RefTypeDisplayViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

		/// <summary>
		/// The fields are stored here and only used once ViewDidLoad or a click runs, which happens
		/// after construction.
		/// </summary>
		public RefTypeDisplayViewController(string text, NSButton button, ReferenceType refType, bool isDoc) : base("RefTypeDisplayView", NSBundle.MainBundle) 
		{
			_text = text;
			_button = button;
			_refType = refType;
			_isDoc = isDoc;
			Initialize();
		}

		void Initialize()
        {
        }

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
            btnRefType.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue");
            // The click passes the stored document flag and reference type to the main window
            // controller, which shows the data entry screen.
            btnRefType.Activated += (a, c) =>
            {
                PlatformExtensions.App.Context.MainWindowController.ShowRefData(_isDoc, _refType);
            };
            SetContents(_text, _button);
		}

        public new RefTypeDisplayView View
        {
            get
            {
                return (RefTypeDisplayView)base.View;
            }
        }

		/// <summary>
		/// Clears the help field, then rebuilds the text as a new attributed string covering its
		/// full length. It gets italic 11 pt HelveticaNeue and a dark grey color. Only the plain
		/// characters of text are used, so any existing attributes are dropped.
		/// </summary>
		public void SetContents(string text, NSButton button)
		{
			txtDisplayHelp.StringValue = string.Empty;
			txtDisplayHelp.AttributedStringValue = new NSAttributedString();
			var attr = new NSAttributedString(text);
			var style = new CTStringAttributes
			{
				Font = new CTFont("HelveticaNeue-Italic", 11)
			};

			var newString = new NSMutableAttributedString(attr.Value);
			// SetAttributes replaces every attribute in the range, so the color has to be added
			// after it or it would be wiped out.
			newString.SetAttributes(style, new NSRange(0, newString.Length));
			newString.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromRgb(57, 57, 57), new NSRange(0, newString.Length));
			txtDisplayHelp.AttributedStringValue = newString;
			// From here on, btnRefType refers to the supplied button, and ReleaseDesignerOutlets
			// will dispose that object.
			btnRefType = button;
			imgHelp.Image = NSImage.ImageNamed("help_tooltip.png");
		}

        [Outlet]
        NSButton btnRefType { get; set; }

        [Outlet]
        NSButton imgHelp { get; set; }

        [Outlet]
        NSTextField txtDisplayHelp { get; set; }

        [Action("ClickHelp:")]
        void ClickHelp(NSObject sender)
        {
			// Opens a knowledge-base article whose query carries the stored reference type's id.
			AppleScripts.OpenHyperlink.Execute(string.Format("http://www.vendor.example/KBArticle.aspx?RefTypeID={0}&Source=6", _refType.ReferenceTypeId.ToString()));
                    
        }

        void ReleaseDesignerOutlets()
        {
            if (imgHelp != null)
            {
                imgHelp.Dispose();
                imgHelp = null;
            }

            if (txtDisplayHelp != null)
            {
                txtDisplayHelp.Dispose();
                txtDisplayHelp = null;
            }

			if (btnRefType != null)
			{
				btnRefType.Dispose();
				btnRefType = null;
			}
        }
    }
}
