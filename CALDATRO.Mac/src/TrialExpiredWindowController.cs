/*
 * Shows the trial-expired window. It has a single styled button that opens the store page in the
 * browser and then closes the window. No other window is opened from here, so after Sign Me Up
 * this window is simply gone.
 */
using AppKit;
using Foundation;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac {

    [Register("TrialExpiredWindow")]
    public class TrialExpiredWindow : NSWindow {
        public TrialExpiredWindow (System.IntPtr handle) : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public TrialExpiredWindow (NSCoder coder) : base (coder)
        {
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }
    }

    [Register("TrialExpiredWindowController")]
    public class TrialExpiredWindowController : NSWindowController
    {
        public TrialExpiredWindowController(System.IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TrialExpiredWindowController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the TrialExpiredWindow nib; the controller keeps no other state.
        /// </summary>
        public TrialExpiredWindowController() : base("TrialExpiredWindow")
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // doesn't open with title bar - https://forums.xamarin.com/discussion/38902/changing-nswindow-apperance
            Window.StyleMask |= NSWindowStyle.FullSizeContentView;
            Window.TitleVisibility = NSWindowTitleVisibility.Hidden;
            Window.TitlebarAppearsTransparent = true;
            Window.MovableByWindowBackground = true;
            Window.BackgroundColor = NSColor.White;

            this.btnSignMeUp.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            
            // The handler is attached in AwakeFromNib, once for each nib load.
            this.btnSignMeUp.Activated += (a, b) =>
            {
                OpenHyperlink.Execute("https://store.vendor.example");
                this.Close();
            };
        }

        new public TrialExpiredWindow Window
        {
            // Typed view of the base Window; the cast throws if the nib's window is of another
            // class.
            get { return (TrialExpiredWindow)base.Window; }
        }

        [Outlet]
        NSButton btnSignMeUp { get; set; }

        /// <summary>
        /// Disposes the one button outlet and nulls it, so a second call finds null and skips it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnSignMeUp != null)
            {
                btnSignMeUp.Dispose();
                btnSignMeUp = null;
            }
        }
    }
}
