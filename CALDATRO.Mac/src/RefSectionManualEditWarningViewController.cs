/*
 * Shows an overlay that warns before the reference page of a paper is rebuilt. An Annotation edit
 * type swaps in annotation-specific header, detail and button text, and other types keep the nib's
 * text. Cancel only removes the overlay. Refresh asks PaperService to rebuild the reference page
 * and then removes the overlay. If that service then reports a manually entered reference, a
 * second warning for the same paper goes on top of the main window's content view.
 */
using AppKit;
using System;
using Foundation;
using CALDATRO.Model;
using CoreGraphics;

namespace CALDATRO.Mac
{
    [Register("RefSectionManualEditWarningViewController")]
    public partial class RefSectionManualEditWarningViewController : NSViewController
    {
        Paper _paper;
        /// <summary>
        /// Selects the warning text; only Annotation changes it.
        /// </summary>
        MainWindowController.ManualEditType _manualType;
        public RefSectionManualEditWarningViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public RefSectionManualEditWarningViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// manualType defaults to Other, which leaves the nib's text in place.
        /// </summary>
        public RefSectionManualEditWarningViewController(Paper paper, MainWindowController.ManualEditType manualType = MainWindowController.ManualEditType.Other) : base("RefSectionManualEditWarningView", NSBundle.MainBundle)
        {
            _paper = paper;
            _manualType = manualType;
            Initialize();
        }

        void Initialize()
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            PlatformExtensions.StyleButton(btnCancel, NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            PlatformExtensions.StyleButton(btnRefresh, NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            // The outer view is painted with a black-based color behind the inner popup, which is
            // painted white.
            PlatformExtensions.SetNSViewBackgroundColor(this.View, NSColor.FromCalibratedRgba(0, 0, 0, 125));
            PlatformExtensions.SetNSViewBackgroundColor(vwInnerPopup, NSColor.White);

            if (_manualType == MainWindowController.ManualEditType.Annotation)
            {
                this.txtHeader.StringValue = "Refreshing Reference Page will delete your Annotations";
                this.txtDetail.StringValue = "Refreshing your Reference Page will delete any Annotations or manual changes you've made to your Reference Section. Do you want to proceed?";
                this.btnRefresh.Title = "Refresh Reference Page";
                PlatformExtensions.StyleButton(btnRefresh, NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

                // The detail field gets a fixed frame with origin (18, 101) and size 339 by 60
                // points for the annotation text.
                var frame = new CGRect(18, 101, 339, 60);
                txtDetail.Frame = frame;
            }

            btnCancel.Activated += (a, c) =>
            {
                this.View.RemoveFromSuperview();
            };

            btnRefresh.Activated += (a, c) =>
            {
                // The same service instance must be kept, because its Errors list is read after
                // the refresh.
                var paperService = new CALDATRO.Client.PaperService(PlatformExtensions.App.Context);
                paperService.RefreshReferencePage(_paper.LocalPaperID);


                // The overlay goes away before any follow-up warning is added, so the two are
                // never shown together.
                View.RemoveFromSuperview();
                // Only the ManuallyEnteredReferenceFound error type leads to the second warning;
                // other errors are not acted on here.
                if (paperService.Errors.Exists(x => x.ErrorType == Enums.ErrorMessageType.ManuallyEnteredReferenceFound))
                {
                    PlatformExtensions.App.Context.MainWindowController.Window.ContentView.AddSubview(new ManualEnteredReferenceWarningViewController(_paper).View);
                }

            };
        }

        /// <summary>
        /// The nib's root view must be a RefSectionManualEditWarningView or this cast throws
        /// InvalidCastException.
        /// </summary>
        public new RefSectionManualEditWarningView View
        {
            get { return (RefSectionManualEditWarningView)base.View; }
        }
    }
}
