/*
 * Runs the references tab of a paper editor. It lists the paper's references and overlays hint
 * images when the paper has no references, or has one reference and no citations. It then replaces
 * that content with reference-process or library-picker child controllers. The create and add
 * buttons first ask PaperService whether a reference was hand-edited. If one was, a warning
 * overlay carrying the intended next step and this controller is added to the main window.
 * Otherwise the step runs at once.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using CALDATRO.Mac.AppleScripts;
using CALDATRO.Client;
using CALDATRO.Model;
using ObjCRuntime;
using System.Xml.Serialization;
using CoreGraphics;
using static CALDATRO.Model.Enums;

namespace CALDATRO.Mac
{
	public partial class EditPaper_ReferencesViewController : NSViewController
	{
		Paper _paper;

		#region Constructors

		// Called when created from unmanaged code
		public EditPaper_ReferencesViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public EditPaper_ReferencesViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}
			
		// Call to load from the XIB/NIB file
		public EditPaper_ReferencesViewController(Paper myPaper) : base("EditPaper_ReferencesView", NSBundle.MainBundle)
		{
			// This is set before Initialize because Initialize reads View, which loads the nib and
			// runs ViewDidLoad, and ViewDidLoad reads _paper.
			_paper = myPaper;
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
			View.SetNSViewBackgroundColor(NSColor.White);
		}

		#endregion

		//strongly typed view accessor
		public new EditPaper_ReferencesView View
		{
			get
			{
				return (EditPaper_ReferencesView)base.View;
			}
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			btnCreateRef.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14f);
			btnAddRef.StyleButton(NSColor.FromRgb(255, 255, 255), "HelveticaNeue", 14f);

			ListReferences(ReferenceSortOrder.Manual);
			btnCreateRef.Activated += (a, c) => 
			{
				var paperservice = new PaperService(PlatformExtensions.App.Context);
				// If a reference was hand-edited, the create step goes through the warning
				// overlay, which is given this controller and the CreateReference step. Otherwise
				// the reference process starts directly.
				if (paperservice.HasManuallyEditedAReference(_paper))
				{
					PlatformExtensions.App.Context.MainWindowController.Window.ContentView.AddSubview(new ManualEditReferenceWarningViewController(_paper, ManualEditReferenceWarningViewController.NextStep.CreateReference, this).View);
				}
				else
				{
					CreateReference();
				}
				ReturnFocusToCALDATRO.Execute();
			};
			btnAddRef.Activated += (a, c) =>
			{
				var paperservice = new PaperService(PlatformExtensions.App.Context);
				if (paperservice.HasManuallyEditedAReference(_paper))
				{
					PlatformExtensions.App.Context.MainWindowController.Window.ContentView.AddSubview(new ManualEditReferenceWarningViewController(_paper, ManualEditReferenceWarningViewController.NextStep.AddReferences, this).View);
				}
				else
				{
					AddReferences();
				}
				ReturnFocusToCALDATRO.Execute();
			};
			PlatformExtensions.App.Context.DebugLog.LogMessage("ScreenView: Edit Paper-References ViewDidLoad");
		}

		public void ShowRefType() 
		{
			boxRefButtons.Hidden = true;
			foreach (NSView subview in RefViewHolder.Subviews) 
			{
				subview.RemoveFromSuperview();
			}

			RemoveHelpImages();

			// ShowRefType passes null for both the type and the reference. CreateReference opens
			// the same Type tab but passes a new ReferenceType.
			RefProcessHolder.AddSubview(new ReferenceProcessViewController(_paper, null, null, ReferenceProcessViewController.SelectedRefTab.Type).View);
		}

		public void ShowRefData(ReferenceType refType = null, Reference reference = null) 
		{
			RemoveHelpImages();
			boxRefButtons.Hidden = true;
			foreach (NSView subview in RefViewHolder.Subviews) 
			{
				subview.RemoveFromSuperview();
			}

			RefProcessHolder.AddSubview(new ReferenceProcessViewController(_paper, refType, reference, ReferenceProcessViewController.SelectedRefTab.Data).View);
		}

		public void ShowRefConfirm(Reference myReference, ReferenceType refType, Boolean isEdit = false)
		{
			RemoveHelpImages();
			boxRefButtons.Hidden = true;
			foreach (NSView subview in RefViewHolder.Subviews) 
			{
				subview.RemoveFromSuperview();
			}
			// isEdit is passed through unchanged, so callers decide whether the confirm tab treats
			// the reference as an edit.
			RefProcessHolder.AddSubview(new ReferenceProcessViewController(_paper, refType, myReference, ReferenceProcessViewController.SelectedRefTab.Confirm, isEdit).View);
		}

		void ListReferences(ReferenceSortOrder sortOrder, ReferenceFilter filter = null, string search = null, int? limit = 5)
		{
			// When the paper has no references, the add-reference hint appears as a fixed 262 by
			// 75 frame at (16, 422) in this view's coordinates.
			if (_paper.References.Count == 0)
			{
				CGRect helpimageframe = new CGRect(new CGPoint(16f, 422f), new CGSize(262f, 75f));
				var helpimage = new NSImageView();
				helpimage.Image = NSImage.ImageNamed("add_reference_help.png");
				helpimage.Frame = helpimageframe;
				View.AddSubview(helpimage);
			}

			// When there is exactly one reference and no citations, the citation hint appears
			// instead. It is moved down when the reference text is long.
			if (_paper.References.Count == 1 && _paper.Citations.Count == 0)
			{
				int yadjust = 0;
				Reference testref = _paper.References.First();
				// The check only passes when the text is longer than 57 characters. The hint then
				// moves 15 points for each whole 55 characters. For example, 120 characters gives
				// 120 / 55 = 2, so yadjust is 30 and the image y drops from 402 to 372.
				if (testref.ValueWithoutFormatting.Length > 55 && testref.ValueWithoutFormatting.Length > 57)
				{
					yadjust = (testref.ValueWithoutFormatting.Length / 55) * 15;
				}

				CGRect helpimageframe = new CGRect(new CGPoint(106f, (402 - yadjust)), new CGSize(262f, 75f));
				var helpimage = new NSImageView();
				helpimage.Image = NSImage.ImageNamed("add_citation_help.png");
				helpimage.Frame = helpimageframe;
				View.AddSubview(helpimage);
			}


			// The list controller is built from the paper alone and placed in the list holder
			// below any hint image.
			PaperReferenceViewController RefListController = new PaperReferenceViewController(_paper);
			RefViewHolder.AddSubview(RefListController.View);
		}

		/// <summary>
		/// Hint images are found by their image names. Each match is hidden and then detached from
		/// this view.
		/// </summary>
		void RemoveHelpImages()
		{
			foreach (NSView subview in View.Subviews)
			{
				if (subview is NSImageView)
				{
					NSImageView imagetest = (NSImageView)subview;
					if (imagetest.Image.Name == "add_reference_help" ||imagetest.Image.Name == "add_citation_help")
					{
						subview.Hidden = true;
						subview.RemoveFromSuperview();
					}

				}
			}
		}

		/// <summary>
		/// This does the same clearing as the show methods. The process then starts on its Type tab
		/// with a new ReferenceType and no reference.
		/// </summary>
		public void CreateReference()
		{
			boxRefButtons.Hidden = true;
			foreach (NSView subview in RefViewHolder.Subviews)
			{
				subview.RemoveFromSuperview();
			}

			RemoveHelpImages();
			RefProcessHolder.AddSubview(new ReferenceProcessViewController(_paper, new ReferenceType(), null, ReferenceProcessViewController.SelectedRefTab.Type).View);
		}

		/// <summary>
		/// Unlike the other steps, this leaves the button box and the list holder as they are. It
		/// empties only the process holder before adding the library picker.
		/// </summary>
		public void AddReferences()
		{
			RemoveHelpImages();
			foreach (var subview in RefProcessHolder.Subviews)
			{
				subview.RemoveFromSuperview();
			}

			RefProcessHolder.AddSubview(new AddReferenceFromLibraryViewController(_paper).View);
		}

		public void RefreshPaper(Paper paper)
		{
			// This only replaces the stored paper. Nothing here rebuilds the list, but later steps
			// are built from the new paper.
			_paper = paper;
		}
	}

}
