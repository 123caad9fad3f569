/*
 * Shows a warning overlay: a dark backdrop covering the whole view, with a white inner panel and
 * two buttons. Looks Good removes the overlay. Undo asks PaperService to roll the paper back,
 * removes the overlay and reopens that paper in document mode on the reference data tab.
 */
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
	public partial class ManualEnteredReferenceWarningViewController : NSViewController
	{
		Paper _paper;

		#region Constructors

		// Called when created from unmanaged code
		public ManualEnteredReferenceWarningViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public ManualEnteredReferenceWarningViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public ManualEnteredReferenceWarningViewController(Paper paper) : base("ManualEnteredReferenceWarningView", NSBundle.MainBundle)
		{
			Initialize();
			// Setting _paper after Initialize works because Initialize is empty, and the paper is
			// only read when Undo is clicked.
			_paper = paper;
		}

		// Shared initialization code
		void Initialize()
		{
		}

		#endregion

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			btnUndo.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14f);
			btnLooksGood.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14f);
			// The outer view gets a dark tint and the inner panel is white, so the panel stands
			// out above the screen underneath.
			View.SetNSViewBackgroundColor(NSColor.FromCalibratedRgba(0, 0, 0, 125));
			vwPopupInnerView.SetNSViewBackgroundColor(NSColor.White);

			btnLooksGood.Activated += (a, c) =>
			{
				View.RemoveFromSuperview();
			};

			btnUndo.Activated += (a, c) =>
			{
				PaperService paperservice = new PaperService(PlatformExtensions.App.Context);
				// The order is: roll back, remove the overlay, then switch the main window to the
				// document screen on the RefData tab for the same paper object.
				paperservice.RollbackPaper(_paper);
				View.RemoveFromSuperview();

				PlatformExtensions.App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, _paper, CALDATRO.Mac.EditPaperViewController.PaperTabView.RefData, false);
			};
		}

		//strongly typed view accessor
		public new ManualEnteredReferenceWarningView View
		{
			get
			{
				return (ManualEnteredReferenceWarningView)base.View;
			}
		}
	}
}
