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
    public partial class ShowMeTheTutorialViewController : NSViewController
    {
        #region Constructors

        // Called when created from unmanaged code
        public ShowMeTheTutorialViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ShowMeTheTutorialViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public ShowMeTheTutorialViewController() : base("ShowMeTheTutorialView", NSBundle.MainBundle)
        {
            // This takes no arguments and holds no state. It only loads the ShowMeTheTutorialView
            // nib from the main bundle.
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
            // The handler is attached in ViewDidLoad, so it is added each time this controller's
            // view loads. Every click opens the same fixed link.
            btnShowTutorial.Activated += (a, c) =>
            {
                OpenHyperlink.Execute(@"https://youtu.be/CCe3GOgUKlY");
            };
        }

        //strongly typed view accessor
        public new ShowMeTheTutorialView View
        {
            get
            {
                return (ShowMeTheTutorialView)base.View;
            }
        }
    }
}
