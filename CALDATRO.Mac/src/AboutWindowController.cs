using AppKit;
using static CALDATRO.Model.Enums;
using Foundation;
using CALDATRO.Client;
using System;
using System.Linq;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac
{
    [Register("AboutWindowController")]
    public partial class AboutWindowController : NSWindowController
    {

        #region Constructors

        // Called when created from unmanaged code
        public AboutWindowController(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public AboutWindowController(NSCoder coder) : base(coder)
        {
        }

        // Call to load from the XIB/NIB file
        public AboutWindowController() : base("AboutWindow")
        {
        }
        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Content runs under a transparent, title-less bar, so the window reads as one white
            // panel that can be dragged from anywhere.
            Window.StyleMask |= NSWindowStyle.FullSizeContentView;
            Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
            Window.TitlebarAppearsTransparent = true;
            Window.MovableByWindowBackground = true;
            Window.BackgroundColor = NSColor.White;
        }

        //strongly typed window accessor
        public new AboutWindow Window
        {
            get { return (AboutWindow)base.Window; }
        }

        public override void WindowDidLoad()
        {
            // Replace swaps every xxxx in the nib text; text without the placeholder is left as it
            // was.
            lblCopyright.StringValue = lblCopyright.StringValue.Replace("xxxx", DateTime.Now.Year.ToString());
            lblVersion.StringValue = App.Context.ApplicationVersion;

        }
    }
}
