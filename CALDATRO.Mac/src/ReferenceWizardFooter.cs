/*
 * Drives the footer of the reference wizard, whose Cancel, Back and Next buttons send the main
 * window to other screens. Whether a paper was supplied decides if navigation goes back to the
 * document view or to standalone screens. Next hands the wizard's current reference and the chosen
 * type to the confirm step, together with the edit flag. Construction flags decide whether Next is
 * enabled, and the reference's local ID decides whether Back is.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using CALDATRO.Engine;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
	/// <summary>
	/// Root view class the nib creates; it adds nothing to NSView.
	/// </summary>
	[Register("ReferenceWizardFooterView")]
	public class ReferenceWizardFooterView : NSView
	{
		public ReferenceWizardFooterView(IntPtr handle)
			: base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ReferenceWizardFooterView(NSCoder coder)
			: base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{
		}
	}

	[Register("ReferenceWizardFooterViewController")]
	public class ReferenceWizardFooterViewController : NSViewController
	{
		/// <summary>
		/// Its Reference is read when Next is pressed and when deciding whether Back is enabled.
		/// </summary>
		ReferenceWizard _wizard;
		Paper _paper;
		ReferenceType _refType;
		/// <summary>
		/// When false, Next stays disabled.
		/// </summary>
		bool _canCreate;
		bool _isEdit;

		#region Designer clutter

		[Outlet]
		AppKit.NSButton btnBack { get; set; }

		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnNext { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnCancel != null) {
				btnCancel.Dispose ();
				btnCancel = null;
			}
			if (btnBack != null) {
				btnBack.Dispose ();
				btnBack = null;
			}
			if (btnNext != null) {
				btnNext.Dispose ();
				btnNext = null;
			}
		}

		/// <summary>
		/// Returns the btnCancel outlet, which is null before the nib loads and after
		/// ReleaseDesignerOutlets.
		/// </summary>
		public NSButton GenerateButton
		{
			get
			{
				return btnCancel;
			}
		}
		#endregion

		public ReferenceWizardFooterViewController(IntPtr handle)
			: base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ReferenceWizardFooterViewController(NSCoder coder)
			: base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Loads the "ReferenceWizardFooterView" nib; a null paper sends the buttons to the
		/// standalone screens instead of the document view.
		/// </summary>
		public ReferenceWizardFooterViewController(ReferenceWizard wizard, ReferenceType refType, Paper paper = null, bool canCreate = true, bool isEdit = false)
			: base("ReferenceWizardFooterView", NSBundle.MainBundle)
		{
			_wizard = wizard;
			_paper = paper;
			_refType = refType;
			_canCreate = canCreate;
			_isEdit = isEdit;			
			Initialize();
		}

		/// <summary>
		/// Called from every constructor; gives the footer a white background.
		/// </summary>
		private void Initialize()
		{
			View.SetNSViewBackgroundColor(NSColor.White);
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			btnCancel.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
			btnBack.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);
			btnNext.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14);

		    btnCancel.Activated += (a, c) =>
		    {
				// Without a paper, Cancel returns home; with one, it reopens that paper in
				// document mode on the RefData tab.
				if (_paper == null)
				{
					PlatformExtensions.App.Context.MainWindowController.ShowHome();
				}
				else
				{
					PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, EditPaperViewController.PaperTabView.RefData
																	, false);
				}
		    };


			btnBack.Activated += (a, c) =>
			{
				bool isDocumentView = true; //in a document Back should go to Refs tab
				if (_paper == null)
				{
					isDocumentView = false;
				}
				PlatformExtensions.App.Context.MainWindowController.ShowRefType(isDocumentView);
			};

			// Next passes the same document-or-standalone flag as Back, together with the wizard's
			// reference, the type and the edit flag.
			btnNext.Activated += (a, c) =>
			{
				bool isDocumentView = true;
				if (_paper == null)
				{
					isDocumentView = false;
				}
				PlatformExtensions.App.Context.MainWindowController.ShowRefConfirm(_wizard.Reference, _refType, isDocumentView, _isEdit);
			};

			// Leaves Next enabled only when _canCreate is true.
			btnNext.Enabled = false;
			if (_canCreate)
			{
				btnNext.Enabled = true;
			}
			// A reference that already has a positive local ID cannot step back to the first step,
			// so Back is disabled.
			if (_wizard.Reference.LocalReferenceID > 0)
			{
				btnBack.Enabled = false;
			}

			// Spoken labels for the three buttons; Back is described as returning to step 1.
			AccessibilityHelper.SetAccessibilityLabel(btnCancel, "Cancel Create a New Reference");
			AccessibilityHelper.SetAccessibilityLabel(btnNext, "Next Step");
			AccessibilityHelper.SetAccessibilityLabel(btnBack, "Back to Step 1");
		}

		public new ReferenceWizardFooterView View
		{
			get { return (ReferenceWizardFooterView)base.View; }
		}
	}
}
