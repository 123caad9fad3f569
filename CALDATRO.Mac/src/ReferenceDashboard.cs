/*
 * Builds the references dashboard from three child views placed in holder views from the nib:
 * navigation, the user's reference list and a create-reference prompt. It then logs how many views
 * the list holder contains. A reference passed to the constructor is handed to every reference
 * list created here, both in ViewDidLoad and after a search. The SearchReferences action rebuilds
 * only the list, from an alphabetically sorted service query that is filtered when the search
 * field has text.
 */
using Foundation;
using System;
using AppKit;
using System.Collections.Generic;


namespace CALDATRO.Mac
{
	using CALDATRO.Client;

	[Register ("ReferenceDashboardView")]
	public class ReferenceDashboardView : NSView
	{
		public ReferenceDashboardView (IntPtr handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public ReferenceDashboardView (NSCoder coder) : base (coder)
		{
			Initialize();
		}

		void Initialize ()
		{
		}
	}

	[Register ("ReferenceDashboardViewController")]
	public class ReferenceDashboardViewController : NSViewController
	{
		/// <summary>
		/// Null unless the reference constructor received one; passed as the second argument to
		/// each MyReferencesViewController.
		/// </summary>
		Reference _referenceToSelect;

		public ReferenceDashboardViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ReferenceDashboardViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the "ReferenceDashboardView" nib from the main bundle; null means no reference is
		/// passed on.
		/// </summary>
		public ReferenceDashboardViewController (Reference referenceToSelect = null) : base("ReferenceDashboardView", NSBundle.MainBundle)
		{
			_referenceToSelect = referenceToSelect;
			Initialize();
		}

		void Initialize ()
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			View.SetNSViewBackgroundColor (NSColor.FromRgb(236, 236, 236));	

			MainNavigationController nav = new MainNavigationController (MainNavigationController.NavSelection.ReferenceDashboard);
			NavViewHolder.AddSubview(nav.View);

			// Passes null as the first argument here, while SearchReferences passes the query
			// results in that position.
			MyReferencesViewController mr = new MyReferencesViewController (null, _referenceToSelect);
			ReferenceViewHolder.AddSubview(mr.View);

			CreateReferencePromptViewController cr = new CreateReferencePromptViewController ();
			CreateRefViewHolder.AddSubview(cr.View);

			string counter = "0";
			int iCount = 0;
			// Counts the holder's subviews one by one; if the nib itself adds nothing to the
			// holder, the count is 1 for the list just added.
			foreach (NSView v in ReferenceViewHolder.Subviews)
			{
				iCount = iCount + 1;
			}
			counter = iCount.ToString ();
			PlatformExtensions.App.Context.DebugLog.LogMessage ("Reference Dashboard Subview Count: " + counter);	
		}
			
		public new ReferenceDashboardView View {
			get { return (ReferenceDashboardView)base.View; }
		}

		#region Designer clutter

		[Outlet]
		AppKit.NSSearchField txtSearchReferences { get; set; }

		[Outlet]
		AppKit.NSView CreateRefViewHolder { get; set; }

		[Outlet]
		AppKit.NSView NavViewHolder { get; set; }

		[Outlet]
		AppKit.NSView ReferenceViewHolder { get; set; }


		[Action ("SearchReferences:")]
		void SearchReferences(NSObject sender)
		{		
			// An empty search field is passed on as null rather than as an empty string.
			string search = txtSearchReferences.StringValue.Length > 0 ? txtSearchReferences.StringValue : null;
			List<Reference> results = new ReferenceService(PlatformExtensions.App.Context).GetReferences(CALDATRO.Model.Enums.ReferenceSortOrder.Alphabetically, null, search);
			MyReferencesViewController mr = new MyReferencesViewController (results, _referenceToSelect);
			// Removes every previous list before adding the new one, so the holder shows a single
			// result set.
			foreach (NSView v in ReferenceViewHolder.Subviews)
				v.RemoveFromSuperview ();
			ReferenceViewHolder.AddSubview(mr.View);
		}


		/// <summary>
		/// Disposes each outlet and sets it to null; the null checks make a second call do nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (txtSearchReferences != null) {
				txtSearchReferences.Dispose ();
				txtSearchReferences = null;
			}

			if (CreateRefViewHolder != null) {
				CreateRefViewHolder.Dispose ();
				CreateRefViewHolder = null;
			}

			if (NavViewHolder != null) {
				NavViewHolder.Dispose ();
				NavViewHolder = null;
			}
			if (ReferenceViewHolder != null) {
				ReferenceViewHolder.Dispose ();
				ReferenceViewHolder = null;
			}
		}			
		#endregion
	}
}
