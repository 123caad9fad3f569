/*
 * Handles the too-many-activations case. It keeps the login controller that opened it, and both
 * buttons return to that window. Manage Activations opens the web login page and brings the login
 * window back to the front. Use a Different Account brings the login window back and moves focus
 * to its email field. Each button closes this window last.
 */
using AppKit;
using Foundation;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac {

    [Register("TooManyActivationsWindow")]
    public class TooManyActivationsWindow : NSWindow {
        public TooManyActivationsWindow (System.IntPtr handle) : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public TooManyActivationsWindow (NSCoder coder) : base (coder)
        {
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }
    }

    [Register("TooManyActivationsWindowController")]
    public class TooManyActivationsWindowController : NSWindowController
    {
        /// <summary>
        /// Only the loginController constructor sets this. Both button handlers use it, so a
        /// controller made through the handle or coder constructors would throw when either button
        /// is pressed.
        /// </summary>
        LoginWindowController _loginController;

        public TooManyActivationsWindowController(System.IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TooManyActivationsWindowController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the TooManyActivationsWindow nib and keeps the login controller for the buttons.
        /// </summary>
        public TooManyActivationsWindowController(LoginWindowController loginController) : base("TooManyActivationsWindow")
        {
            this._loginController = loginController;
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

            this.btnManageActivations.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            this.btnUseDifferentAccount.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

            this.btnManageActivations.Activated += (a, b) =>
            {
                OpenHyperlink.Execute("https://www.vendor.example/Login.aspx");
                // The login window is put back in front while the browser opens, so it is ready
                // for another login.
                this._loginController.Window.MakeKeyAndOrderFront(this);
                this.Close();
            };

            this.btnUseDifferentAccount.Activated += (a, b) =>
            {
                this._loginController.Window.MakeKeyAndOrderFront(this);
                // Focus is set after the login window is made key, so typing goes straight into
                // its email field.
                this._loginController.SetFocusOnEmail();
                this.Close();
            };
        }

        new public TooManyActivationsWindow Window
        {
            // Typed view of the base Window; the cast throws if the nib's window is of another
            // class.
            get { return (TooManyActivationsWindow)base.Window; }
        }

        [Outlet]
        NSButton btnManageActivations { get; set; }

        [Outlet]
        NSButton btnUseDifferentAccount { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (btnManageActivations != null)
            {
                btnManageActivations.Dispose();
                btnManageActivations = null;
            }

            if (btnUseDifferentAccount != null)
            {
                btnUseDifferentAccount.Dispose();
                btnUseDifferentAccount = null;
            }
        }
    }
}
