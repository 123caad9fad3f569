/*
 * Styles a borderless notice window with two buttons. The install button only closes the window
 * and opens nothing else. Proceed creates a new login window from two empty strings and false,
 * centres it, brings it to the front and then closes this notice.
 */
using AppKit;
using Foundation;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac {

    [Register("WordNotInstalledWindow")]
    public class WordNotInstalledWindow : NSWindow {
        public WordNotInstalledWindow (System.IntPtr handle) : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public WordNotInstalledWindow (NSCoder coder) : base (coder)
        {
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }
    }

    [Register("WordNotInstalledWindowController")]
    public class WordNotInstalledWindowController : NSWindowController
    {
        public WordNotInstalledWindowController(System.IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public WordNotInstalledWindowController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the WordNotInstalledWindow nib; the controller keeps no other state.
        /// </summary>
        public WordNotInstalledWindowController() : base("WordNotInstalledWindow")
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

            this.btnInstallWord.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            this.btnProceed.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

            this.btnInstallWord.Activated += (a, b) =>
            {
                // Closing is the whole action here; no other window is opened.
                this.Close();
            };

            this.btnProceed.Activated += (a, b) =>
            {
                // The login window is centred and shown before this notice closes, so a window
                // stays in front.
                var loginWindowController = new LoginWindowController("", "", false);
                loginWindowController.Window.Center();
                loginWindowController.Window.MakeKeyAndOrderFront(this);
                this.Close();
            };
        }

        new public WordNotInstalledWindow Window
        {
            get { return (WordNotInstalledWindow)base.Window; }
        }

        [Outlet]
        NSButton btnInstallWord { get; set; }

        [Outlet]
        NSButton btnProceed { get; set; }

        /// <summary>
        /// Disposes both button outlets and nulls them, skipping any that are already null.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnProceed != null)
            {
                btnProceed.Dispose();
                btnProceed = null;
            }

            if (btnInstallWord != null)
            {
                btnInstallWord.Dispose();
                btnInstallWord = null;
            }
        }
    }
}
