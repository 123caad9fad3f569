/*
 * Shows the final step for one reference: it displays the reference value as styled text, lets the
 * user set a nickname, and then creates or updates the reference through ReferenceService. Whether
 * it creates or updates is fixed at construction from the reference's local ID. ViewDidLoad reads
 * that flag to relabel the main button and to pick the path. After a save with no service errors
 * it syncs and moves the main window to Home mode; with errors it shows an alert and stays open.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    public partial class HomeReferenceConfirmViewController : NSViewController
    {
        ReferenceType _type;
        Reference _reference;
        /// <summary>
        /// True only when the reference passed to the constructor has LocalReferenceID above zero;
        /// the native constructors leave it false, so they always take the create path.
        /// </summary>
        bool _isEdit = false;

        // Called when created from unmanaged code
        public HomeReferenceConfirmViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public HomeReferenceConfirmViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public HomeReferenceConfirmViewController(Reference reference, ReferenceType type = null) : base("HomeReferenceConfirmView", NSBundle.MainBundle)
        {
            // Fields are set before Initialize because reading View there loads the nib and runs
            // ViewDidLoad, which uses _reference and _isEdit. A null reference throws at the ID
            // check.
            _type = type;
            _reference = reference;

            if (_reference.LocalReferenceID > 0)
            {
                _isEdit = true;
            }
            Initialize();
        }

        void Initialize ()
        {
            View.SetNSViewBackgroundColor(NSColor.White);
        }

        public override void ViewDidLoad()
        {
			base.ViewDidLoad();

            if (_isEdit)
            {
                btnCreate.Title = "Update";
            }

            btnCreate.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            btnCancel.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
            btnBack.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

            lblRefValue.AttributedStringValue = PlatformExtensions.GetAttributedStringFromHtml("<a style=\"font-size:14px;font-family:Times New Roman,Times,serif\">" + _reference.Value + "</a>");


			btnCancel.Activated += (a, c) => {
                PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Home, null, EditPaperViewController.PaperTabView.Title);
            };

            btnCreate.Activated += (a, c) => {
                // The nickname replaces Name only when it is non-empty and differs from it; an
                // empty field keeps the existing name.
                if (txtNickname.StringValue.Length > 0 && txtNickname.StringValue != _reference.Name)
                {
                    _reference.Name = txtNickname.StringValue;
                }
                if (_isEdit)
                {
                    UpdateReference();
                }
                else 
                {
                    Create();
                }
			};

            btnBack.Activated += (a, c) => {
                PlatformExtensions.App.Context.MainWindowController.ShowRefData(false, _type, _reference);
			};
		}

		// Shortcut to get the view as an HomeReferenceConfirmView
		public new HomeReferenceConfirmView View { get { return (HomeReferenceConfirmView)base.View; } }

        void Create()
        {
            var service = new ReferenceService(PlatformExtensions.App.Context);
            service.CreateReference(_reference);

            // On any service error the method returns before syncing, so the window mode does not
            // change and the user can correct the input and press the button again.
            if (service.Errors.Count > 0)
            {
                ShowAlert("Create Reference Issue", "Please correct the issues below and try again: " + Environment.NewLine + service.ErrorListMessage);
                return;
            }

            PlatformExtensions.Sync();
            PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Home, null, EditPaperViewController.PaperTabView.Title);
        }

        void UpdateReference()
        {
            var service = new ReferenceService(PlatformExtensions.App.Context);
            service.UpdateReference(_reference);

            if (service.Errors.Count > 0)
            {
                ShowAlert("Update Reference Issue", "Please correct the issues below and try again: " + Environment.NewLine + service.ErrorListMessage);
                return;
            }

            PlatformExtensions.Sync();
            PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Home, null, EditPaperViewController.PaperTabView.Title);
        }

        void ShowAlert(string messageText, string informativeMessageText)
        {
            // The alert is built and run on the main thread; RunModal blocks until the user
            // dismisses it.
            InvokeOnMainThread(() =>
            {
                var alert = new NSAlert()
                {
                    MessageText = messageText,
                    InformativeText = informativeMessageText
                };
                alert.RunModal();
            });
        }
	}
}
