/*
 * Builds the papers dashboard by placing other controllers' views into holder views from the nib:
 * navigation, a create-paper prompt and the user's paper list. ViewDidLoad fills the holders
 * through ProcessDashboard and logs how many views the paper holder contains. The SearchPapers
 * action later replaces only the paper list with an alphabetically sorted, optionally filtered
 * one. The holder outlets are set when the nib named in the paper constructor loads, so everything
 * that uses them runs from ViewDidLoad or later.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using System.Collections.Generic;
using System.Linq;
using CALDATRO.Client;



namespace CALDATRO.Mac
{
	/// <summary>
	/// Root view class the nib creates; it adds nothing to NSView.
	/// </summary>
	[Register ("PaperDashboardView")]
	public class PaperDashboardView : NSView
	{
		public PaperDashboardView (IntPtr handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public PaperDashboardView (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		void Initialize ()
		{
		}

	}

	[Register ("PaperDashboardViewController")]
	public class PaperDashboardViewController : NSViewController
	{
		/// <summary>
		/// Set only by the paper-taking constructor; null when the controller is built from a
		/// handle or a coder.
		/// </summary>
		Paper _paperToSelect;

		public PaperDashboardViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public PaperDashboardViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the "PaperDashboardView" nib from the main bundle; the default null means no paper
		/// is passed in.
		/// </summary>
		public PaperDashboardViewController (Paper paperToSelect = null) : base("PaperDashboardView", NSBundle.MainBundle)
		{
			_paperToSelect = paperToSelect;
			Initialize();

		}

		void Initialize ()
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			View.SetNSViewBackgroundColor (NSColor.FromRgb(236, 236, 236));

			// Stays "0" when the paper holder is empty, so the log line always ends in a number.
			string counter = "0";
			ProcessDashboard ();


			if (PaperViewHolder.Subviews.Count() > 0)
			{
				counter = (PaperViewHolder.Subviews.Count ()).ToString ();
			}

			PlatformExtensions.App.Context.DebugLog.LogMessage ("Paper Dashboard Subview Count: " + counter);
		}

		/// <summary>
		/// Hides the base property so callers get the typed view; the cast throws if the nib's root
		/// view is of another class.
		/// </summary>
		public new PaperDashboardView View {
			get { return (PaperDashboardView)base.View; }
		}



		/// <summary>
		/// Needs the nib loaded, since the holder outlets are null before that; only the child
		/// views are kept in the hierarchy, and the three controllers are local variables.
		/// </summary>
		void ProcessDashboard ()
		{
			MainNavigationController nav = new MainNavigationController (MainNavigationController.NavSelection.PapersDashboard);
			NavViewHolder.AddSubview(nav.View);

			CreatePaperPromptViewController cp = new CreatePaperPromptViewController ();
			CreatePaperHolder.AddSubview(cp.View);

			MyPapersViewController mp = new MyPapersViewController (MainWindowController.MyPapersViewContext.MyPapers);
			PaperViewHolder.AddSubview(mp.View);
		}


		#region Designer clutter

		[Outlet]
		AppKit.NSView CreatePaperHolder { get; set; }

		[Outlet]
		AppKit.NSView CreateRefHolder { get; set; }

		[Outlet]
		AppKit.NSView cvPaperDetail { get; set; }

		[Outlet]
		AppKit.NSView NavViewHolder { get; set; }

		[Outlet]
		AppKit.NSView PaperViewHolder { get; set; }

		[Outlet]
		AppKit.NSSearchField txtSearchPapers { get; set; }



		[Action ("SearchPapers:")]
		void SearchPapers(NSObject sender)
		{		
			// An empty search field is passed on as null rather than as an empty string.
			string search = txtSearchPapers.StringValue.Length > 0 ? txtSearchPapers.StringValue : null;
			List<Paper> papers = new PaperService(PlatformExtensions.App.Context).GetPapers(CALDATRO.Model.Enums.PaperSortOrder.Alphabetically, null, search);
			MyPapersViewController mp = new MyPapersViewController (MainWindowController.MyPapersViewContext.MyPapers, papers);
			// Every old view is removed first, so the new list becomes the holder's only child.
			foreach (NSView oldView in PaperViewHolder.Subviews)
				oldView.RemoveFromSuperview ();
			PaperViewHolder.AddSubview(mp.View);
		}

		/// <summary>
		/// Disposes each outlet and sets it to null; the null checks make a second call do nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (PaperViewHolder != null) {
				PaperViewHolder.Dispose ();
				PaperViewHolder = null;
			}
			if (CreatePaperHolder != null) {
				CreatePaperHolder.Dispose ();
				CreatePaperHolder = null;
			}
			if (CreateRefHolder != null) {
				CreateRefHolder.Dispose ();
				CreateRefHolder = null;
			}
			if (cvPaperDetail != null) {
				cvPaperDetail.Dispose ();
				cvPaperDetail = null;
			}
			if (NavViewHolder != null) {
				NavViewHolder.Dispose ();
				NavViewHolder = null;
			}
			if (txtSearchPapers != null) {
				txtSearchPapers.Dispose ();
				txtSearchPapers = null;
			}

		}
		#endregion
	}
}
