/*
 * Overlay that warns before an action that would erase manually edited references, plus its
 * registered view class. The controller holds the paper, the chosen next step and the references
 * controller. Cancel only removes the overlay. Erase Changes removes it and then runs the chosen
 * step: adding or creating a reference through the references controller, or refreshing the
 * paper's reference page and showing a further warning when manually entered references turn up.
 */
using System;
using AppKit;
using Foundation;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
	[Register ("ManualEditReferenceWarningView")]
	public class ManualEditReferenceWarningView : NSView
	{
		public ManualEditReferenceWarningView(IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export("initWithCoder:")]
		public ManualEditReferenceWarningView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		void Initialize ()
		{
		}
	}
	
	[Register ("ManualEditReferenceWarningViewController")]
	public class ManualEditReferenceWarningViewController : NSViewController {

		private Paper _paper;
		private NextStep _nextStep;
		private EditPaper_ReferencesViewController _refsVC;

		/// <summary>
		/// Selects what Erase Changes runs after the overlay is removed.
		/// </summary>
		public enum NextStep {
			AddReferences,
			CreateReference,
			RefreshReferences,
		}

		public ManualEditReferenceWarningViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export("initWithCoder:")]
		public ManualEditReferenceWarningViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		/// <summary>
		/// refsVC is needed for AddReferences and CreateReference, and paper for RefreshReferences;
		/// the other constructors leave all three fields unset.
		/// </summary>
		public ManualEditReferenceWarningViewController (Paper paper, NextStep nextStep, EditPaper_ReferencesViewController refsVC) : 
			base ("ManualEditReferenceWarningView", NSBundle.MainBundle)
		{
			Initialize ();
			_paper = paper;
			_nextStep = nextStep;
			_refsVC = refsVC;
		}
		
		void Initialize ()
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			btnCancel.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);
			btnEraseChanges.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);
			View.SetNSViewBackgroundColor (NSColor.FromCalibratedRgba (0, 0, 0, 125));
			vwInnerPopup.SetNSViewBackgroundColor (NSColor.White);

			// Cancel only dismisses the overlay; nothing is changed.
			btnCancel.Activated += (a, c) => {
				View.RemoveFromSuperview ();
			};
			btnEraseChanges.Activated += (a,c) => {
				View.RemoveFromSuperview ();
				switch (_nextStep) {
				case NextStep.AddReferences:
					_refsVC.AddReferences();	
					break;
				case NextStep.CreateReference:
					_refsVC.CreateReference();	
					break;
				case NextStep.RefreshReferences:
					// A new PaperService refreshes the page. Only a ManuallyEnteredReferenceFound
					// error is acted on, by adding a ManualEnteredReferenceWarningViewController
					// overlay to the main window; other errors are not shown here.
					var paperService = new PaperService (PlatformExtensions.App.Context);
					paperService.RefreshReferencePage (_paper.LocalPaperID);
					if (paperService.Errors.Exists (x => x.ErrorType == Enums.ErrorMessageType.ManuallyEnteredReferenceFound)) {
						PlatformExtensions.App.Context.MainWindowController.Window.ContentView.AddSubview (new ManualEnteredReferenceWarningViewController (_paper).View);
					}
					break;
				}
			};
		}
		
		new public ManualEditReferenceWarningView View {
			get {return (ManualEditReferenceWarningView)base.View;}
		}

		[Outlet]
		NSButton btnCancel { get; set; }

		[Outlet]
		NSButton btnEraseChanges { get; set; }

		[Outlet]
		NSView vwInnerPopup { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnCancel != null) {
				btnCancel.Dispose ();
				btnCancel = null;
			}
			if (btnEraseChanges != null) {
				btnEraseChanges.Dispose ();
				btnEraseChanges = null;
			}
			if (vwInnerPopup != null) {
				vwInnerPopup.Dispose ();
				vwInnerPopup = null;
			}
		}
	}
}
