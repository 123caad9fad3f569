/*
 * Shows the subscription-expired window. On load it styles the borderless window and its two
 * buttons, then records through the customer service that the renewal prompt was shown to the
 * current customer. Renew opens the store page in the browser and closes the window. Maybe Later
 * opens the main window first and then closes this one, so the user carries on in the app.
 */
using AppKit;
using Foundation;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac {

    /// <summary>
    /// Window class the nib binds by this registered name; it adds no behaviour beyond NSWindow.
    /// </summary>
    [Register("SubscriptionExpiredWindow")]
    public class SubscriptionExpiredWindow : NSWindow {
        public SubscriptionExpiredWindow (System.IntPtr handle) : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public SubscriptionExpiredWindow (NSCoder coder) : base (coder)
        {
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }
    }

    [Register("SubscriptionExpiredWindowController")]
    public class SubscriptionExpiredWindowController : NSWindowController
    {
        public SubscriptionExpiredWindowController(System.IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SubscriptionExpiredWindowController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the SubscriptionExpiredWindow nib; the controller needs no other state.
        /// </summary>
        public SubscriptionExpiredWindowController() : base("SubscriptionExpiredWindow")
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

            this.btnRenew.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            this.btnMaybeLater.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

            var customerService = new CALDATRO.Client.CustomerService(PlatformExtensions.App.Context);
            // The prompt date is updated every time this window loads. It uses the customer ID
            // from the app context, which must already hold a customer.
            customerService.UpdateSupportUpdatePromptDate(PlatformExtensions.App.Context.Customer.CustomerID);
            

            this.btnRenew.Activated += (a, b) =>
            {
                OpenHyperlink.Execute("https://store.vendor.example");
                this.Close();
            };

            // The main window is created and shown before this one closes, so a window stays open.
            this.btnMaybeLater.Activated += (a, b) =>
            {
                var mainWindowController = new MainWindowController();
                mainWindowController.Window.MakeKeyAndOrderFront(this);
                this.Close();
            };
        }

        /// <summary>
        /// Typed view of the base Window; the cast throws if the nib's window is of another class.
        /// </summary>
        new public SubscriptionExpiredWindow Window
        {
            get { return (SubscriptionExpiredWindow)base.Window; }
        }

        [Outlet]
        NSButton btnMaybeLater { get; set; }

        [Outlet]
        NSButton btnRenew { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (btnMaybeLater != null)
            {
                btnMaybeLater.Dispose();
                btnMaybeLater = null;
            }

            if (btnRenew != null)
            {
                btnRenew.Dispose();
                btnRenew = null;
            }
        }
    }
}
