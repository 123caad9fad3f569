/*
 * Builds the home dashboard: a navigation bar, plus either the paper lists with create prompts and
 * a tutorial panel, or a reference-entry panel when built in reference mode. ViewDidLoad picks the
 * mode from the constructor flags. Paper mode queries PaperService for open and not-open papers,
 * stacks MyPapersViewController views in vwPaperHolder and resizes them to fit, and records
 * whether exactly one paper was open at launch. The public Show methods swap the content of
 * vwRefHolder, CheckOnePaperOpen acts on the launch flag set earlier, and ShowNewsMessages
 * overlays unread news views.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using CALDATRO.Client;
using System;
using System.Linq;
using static CALDATRO.Mac.PlatformExtensions;

namespace CALDATRO.Mac
{
	public partial class DashboardViewController : NSViewController
	{
		/// <summary>
		/// Selects the reference-entry layout instead of the paper lists in ViewDidLoad; only the
		/// parameterised constructor sets it.
		/// </summary>
		bool _isRef;
		/// <summary>
		/// Set at construction; together with exactly one open paper it arms the jump to that paper
		/// in CheckOnePaperOpen.
		/// </summary>
		bool _isFromLaunch;
		/// <summary>
		/// Written by ProcessDashboard and read by CheckOnePaperOpen; _openPaper is assigned only
		/// when this becomes true.
		/// </summary>
		bool _isOnePaperOpen;
		Paper _openPaper;
		/// <summary>
		/// Passed to the reference panel built in ViewDidLoad; the later Show methods pass APA
		/// instead.
		/// </summary>
		MainWindowController.ReferenceTypeSelection _refTypeSelection;

		#region Constructors

		// Called when created from unmanaged code
		public DashboardViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public DashboardViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public DashboardViewController(bool isRef = false, bool isFromLaunch = false, MainWindowController.ReferenceTypeSelection selection = MainWindowController.ReferenceTypeSelection.APA) : base("DashboardView", NSBundle.MainBundle)
		{
			// These fields are assigned before the view loads, since ViewDidLoad reads them to
			// choose the layout.
			_isRef = isRef;
			_isFromLaunch = isFromLaunch;
			_refTypeSelection = selection;
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}

		#endregion

		//strongly typed view accessor
		public new DashboardView View
		{
			get
			{
				return (DashboardView)base.View;
			}
		}

		#region View Lifecycle

		/// <summary>
		/// Called when the view has completely loaded.
		/// </summary>
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			View.SetNSViewBackgroundColor(NSColor.FromRgb(236, 236, 236));

			var myPapersCount = "0";

			NavViewHolder.AddSubview(new MainNavigationController(MainNavigationController.NavSelection.Home).View);

			if (!_isRef)
			{
				ProcessDashboard();

				// This counts the holder's subviews, which ProcessDashboard fills with up to two
				// paper list views, not individual papers.
				if(vwPaperHolder.Subviews.Count() > 0)
				{
					myPapersCount = vwPaperHolder.Subviews.Count().ToString();
				}
			}
			else
			{
				// Reference mode shows only the reference panel and hides the paper list and both
				// create prompts.
				vwRefHolder.AddSubview(new HomeReferenceProcessViewController(_refTypeSelection).View);
				vwPaperHolder.Hidden = true;
				CreateRefHolder.Hidden = true;
				CreatePaperHolder.Hidden = true;
				vwRefHolder.Hidden = false;
                
				if (vwRefHolder.Subviews.Count() > 0)
				{
					myPapersCount = vwRefHolder.Subviews.Count().ToString();
				}
			}

			App.Context.DebugLog.LogMessage("Home Dashboard Subview Count: " + myPapersCount);
		}

		#endregion

		public void ShowRefType()
		{
			App.Context.DebugLog.LogMessage("Dashboard ShowRefType - Before Clear Reference Section");
			// Old panels are removed first, so only one reference panel sits in vwRefHolder at a
			// time.
			ClearReferenceSection();
			App.Context.DebugLog.LogMessage("Dashboard ShowRefType - After Clear Reference Section");
			vwRefHolder.AddSubview(new HomeReferenceProcessViewController(MainWindowController.ReferenceTypeSelection.APA).View);
			App.Context.DebugLog.LogMessage("Dashboard ShowRefType - After Add Subview");
		}

		public void ShowRefData(ReferenceType refType, Reference reference = null)
		{
			ClearReferenceSection();
			// Opens the panel on the Data tab for the given type, with the reference passed in, if
			// any.
			vwRefHolder.AddSubview(new HomeReferenceProcessViewController(MainWindowController.ReferenceTypeSelection.APA, refType, reference, HomeReferenceProcessViewController.SelectedRefTab.Data).View);
		}

		public void ShowRefConfirm(Reference myReference, ReferenceType refType)
		{
			ClearReferenceSection();
			vwRefHolder.AddSubview(new HomeReferenceProcessViewController(MainWindowController.ReferenceTypeSelection.APA, refType, myReference, HomeReferenceProcessViewController.SelectedRefTab.Confirm).View);
		}

		/// <summary>
		/// Has an effect only after ViewDidLoad has run in paper mode; otherwise the flag is still
		/// false.
		/// </summary>
		public void CheckOnePaperOpen()
		{
			if (_isOnePaperOpen)
			{
				GoToOpenPaper(_openPaper);
			}
		}

		#region Private Methods

		private void ClearReferenceSection()
		{
			foreach(NSView mySubview in vwRefHolder.Subviews)
			{
				mySubview.Hidden = true;
				mySubview.RemoveFromSuperview();
			}
		}

		private void ProcessDashboard()
		{
			_isOnePaperOpen = false;

			PaperService myPaperService = new PaperService(App.Context);

			PaperFilter myFilter = new PaperFilter()
			{
				IsOpen = true
			};

			// First query: papers filtered as open, most recently opened first.
			var myOpenedPapers = myPaperService.GetPapers(Enums.PaperSortOrder.DateOpenedDescending, myFilter);

			// Only a launch with exactly one open paper records it; two or more open papers leave
			// the flag false.
			if (_isFromLaunch && myOpenedPapers.Count == 1)
			{
				_openPaper = myOpenedPapers.FirstOrDefault();
				_isOnePaperOpen = true;
			}

			nfloat openPaperHeaderHeight = 0;
			if (myOpenedPapers.Count > 0)
			{
				//IsOpen Papers
				var openPapersView = new MyPapersViewController(MainWindowController.MyPapersViewContext.Dashboard, null, true).View;
				CGRect tmpOpenPapersViewFrame = openPapersView.Frame;
				// Height is a 30-point header plus 50 per open paper; for example, 3 open papers
				// give 30 + 150 = 180.
				tmpOpenPapersViewFrame.Height = 30 + (50 * myOpenedPapers.Count);
				openPaperHeaderHeight = tmpOpenPapersViewFrame.Height;
				openPapersView.Frame = tmpOpenPapersViewFrame;

				vwPaperHolder.AddSubview(openPapersView);
			}

			//Recently Opened
			myFilter.IsOpen = false;
			// The same filter object is reused with IsOpen cleared, so this query uses IsOpen =
			// false.
			var myRecentlyOpenedList = myPaperService.GetPapers(Enums.PaperSortOrder.DateOpenedDescending, myFilter);

			if (myRecentlyOpenedList.Count > 0)
			{
				vwPaperHolder.AddSubview(new MyPapersViewController(MainWindowController.MyPapersViewContext.Dashboard).View);
			}

			// Set once the first MyPapersView is handled, which switches later ones from
			// repositioning to shrinking.
			nfloat vwPaperHolderSubviewedAdded = 0;
			foreach (NSView myPaperSubview in vwPaperHolder.Subviews)
			{
				// Runs only when the open-papers view was added. Subviews keep insertion order, so
				// the first match is that view: its Y becomes holder height minus header height,
				// e.g. 600 - 180 = 420, putting its top at the holder's top edge in AppKit's
				// bottom-left origin. The next list view loses 180 points of height so the two do
				// not overlap.
				if (myPaperSubview is MyPapersView && openPaperHeaderHeight > 0)
				{
					CGRect tmpSubViewFrame = myPaperSubview.Frame;
					if (vwPaperHolderSubviewedAdded == 0)
					{
						//Give this Y the new Height of the non-recently opened papers
						tmpSubViewFrame.Y = vwPaperHolder.Frame.Height - openPaperHeaderHeight;
					}
					else
					{
						//Resize the Hight of this to the new openPaperHeaderHeight
						tmpSubViewFrame.Height = tmpSubViewFrame.Height - openPaperHeaderHeight;
					}
					myPaperSubview.Frame = tmpSubViewFrame;

					vwPaperHolderSubviewedAdded = openPaperHeaderHeight;
				}
			}

			// Paper mode shows the paper list and both create prompts and hides the reference
			// panel, the reverse of reference mode.
			CreatePaperHolder.AddSubview(new CreatePaperPromptViewController().View);
			CreateRefHolder.AddSubview(new CreateReferencePromptViewController().View);
			vwPaperHolder.Hidden = false;
			CreateRefHolder.Hidden = false;
			CreatePaperHolder.Hidden = false;
			vwRefHolder.Hidden = true;

			TutorialViewHolder.AddSubview(new ShowMeTheTutorialViewController().View);
		}

		private void GoToOpenPaper(Paper myOpenPaper)
		{
			// Switches the window to document mode on the Body tab before the paper itself is
			// opened.
			App.Context.MainWindowController.TransitionWindowMode(MainWindowController.ScreenMode.Document, myOpenPaper, EditPaperViewController.PaperTabView.Body, true);

			PaperOperations po = new PaperOperations();
			po.OpenPaper(myOpenPaper);
		}

		#endregion

		public void ShowNewsMessages()
		{
			// Unread messages are fetched for the licensed customer ID.
			var myNewsMessages = new NewsMessageService(App.Context).GetUnreadMessages(App.Context.License.CustomerID);
			foreach (NewsMessage myNewsMessage in myNewsMessages)
			{
				var newsMessageController = new NewsMessageViewController(myNewsMessage);
				// Every message gets the same 653 x 110 frame with y equal to view height minus
				// 110, so several messages overlap and the last one added is on top.
				newsMessageController.View.Frame = new CGRect(95, (View.Frame.Height - 110), 653, 110);
				View.AddSubview(newsMessageController.View);
			}
		}
	}
}
