/*
 * Runs the last step of the reference wizard for one paper. It shows the formatted reference value
 * and an editable nickname. Create or Update either adds a new reference to the paper or updates
 * the existing one through ReferenceService, syncs, reloads the paper and returns to its reference
 * data tab. Back returns to step 2 with the same type and reference, and Cancel leaves without
 * saving. Service errors are shown in a modal alert and keep the user on this step.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
    [Register("ReferenceConfirmViewController")]
    public class ReferenceConfirmViewController : NSViewController
    {

		#region Constructors

		private Paper _paper;
		private ReferenceType _type;
		private Reference _reference;
		private bool _isEdit;

		// Called when created from unmanaged code
		public ReferenceConfirmViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ReferenceConfirmViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

        // Call to load from the XIB/NIB file
        public ReferenceConfirmViewController(Paper paper, Reference reference, ReferenceType type = null, bool isEdit = false) : base("ReferenceConfirmView", NSBundle.MainBundle)
        {
            // The fields are assigned before Initialize because Initialize reads View, which loads
            // the nib and runs ViewDidLoad, and ViewDidLoad needs _reference and _isEdit.
            _paper = paper;
            _type = type;
            _reference = reference;
            _isEdit = isEdit;
			Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
			View.SetNSViewBackgroundColor(NSColor.White);
        }

		#endregion

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			// In edit mode the same button is labelled Update, and Create sends it down the update
			// path.
			if (_isEdit)
			{
				btnCreate.Title = "Update";
			}
			btnCreate.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue");
			btnCancel.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue");
			btnBack.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue");
			// The reference value is wrapped in an anchor with inline 14px Times styling and
			// turned into an attributed string through the HTML helper.
			lblRefValue.AttributedStringValue = PlatformExtensions.GetAttributedStringFromHtml("<a style=\"font-size:14px;font-family:Times New Roman,Times,serif\">" 
			                                                                  + _reference.Value + "</a>");
			
            if (_reference.Name != null)
            {
                txtNickname.StringValue = _reference.Name;
            }
			// Goes back to the paper's reference data tab without saving anything.
			btnCancel.Activated += (a, c) => 
			{
				PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData);
			};
			btnCreate.Activated += (a, c) => 
			{
				Create();
			};
			btnBack.Activated += (a, c) => 
			{
				// true is the document flag. The current type and reference are passed so step 2
				// opens with them.
				PlatformExtensions.App.Context.MainWindowController.ShowRefData(true, _type, _reference);
			};

			AccessibilityHelper.SetAccessibilityLabel(btnCreate, "Create Reference");
			AccessibilityHelper.SetAccessibilityLabel(btnBack, "Back to Step 2");
		}


		public new ReferenceConfirmView View
		{
			get
			{
				return (ReferenceConfirmView)base.View;
			}
		}

		private void Create()
		{
            // An empty nickname field, or one equal to the current name, leaves _reference.Name
            // unchanged.
            if (txtNickname.StringValue.Length > 0 && txtNickname.StringValue != _reference.Name)
            {
                _reference.Name = txtNickname.StringValue;
            }
			var pService = new PaperService(PlatformExtensions.App.Context);
            // On failure, both branches show an alert and return before the paper is reloaded, so
            // the wizard stays on this step.
            if (_isEdit)
            {
                if (!UpdateReference(_reference))
                {
                    return;
                }
            }
            else
            {
                var rService = new ReferenceService(PlatformExtensions.App.Context);
                // A new reference is tagged as created in the reference editor, then created. Only
                // a creation with no errors is linked to the paper by local ids and synced.
                _reference.CreationLocation = Enums.ReferenceCreationLocation.ReferenceEditor;
                Reference createdReference = rService.CreateReference(_reference);
                if (rService.Errors.Count > 0)
                {
                    ShowAlert("Create Reference Issue", "Please correct the issues below and try again: " + Environment.NewLine + rService.ErrorListMessage);
                    return;
                }
                pService.AddReferenceToPaper(_paper.LocalPaperID, createdReference.LocalReferenceID);
				PlatformExtensions.Sync();
            }
            // The paper is read again by its local id so that the refreshed view and the
            // transition both use the version saved after the change.
            _paper = pService.GetPaper(_paper.LocalPaperID);
			PlatformExtensions.App.Context.MainWindowController.RefreshPaper(_paper);
			PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData);
		}

        /// <summary>
        /// Saves the edited reference against this paper and syncs. It returns false, after an
        /// alert, if the service reported any error.
        /// </summary>
        private bool UpdateReference(Reference myReference)
        {
            var rService = new ReferenceService(PlatformExtensions.App.Context);
            rService.UpdateReference(myReference, _paper.LocalPaperID);
            if (rService.Errors.Count > 0)
            {
                ShowAlert("Update Reference Issue", "Please correct the issues below and try again: " + Environment.NewLine + rService.ErrorListMessage);
                return false;
            }
			PlatformExtensions.Sync();
			return true;
        }

        private void ShowAlert(string messageText, string informativeMessageText)
        {
            // Both the alert and RunModal are marshalled to the main thread, and RunModal blocks
            // until the alert is dismissed.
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

		[Outlet]
		NSButton btnBack { get; set; }

		[Outlet]
		NSButton btnCancel { get; set; }

		[Outlet]
		NSButton btnCreate { get; set; }

		[Outlet]
		NSTextField lblRefValue { get; set; }

		[Outlet]
		NSTextField txtNickname { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (btnBack != null)
			{
				btnBack.Dispose();
				btnBack = null;
			}

			if (btnCancel != null)
			{
				btnCancel.Dispose();
				btnCancel = null;
			}

			if (btnCreate != null)
			{
				btnCreate.Dispose();
				btnCreate = null;
			}

			if (lblRefValue != null)
			{
				lblRefValue.Dispose();
				lblRefValue = null;
			}

			if (txtNickname != null)
			{
				txtNickname.Dispose();
				txtNickname = null;
			}
		}
    }
}
