using Foundation;

namespace CALDATRO.Mac
{
	[Register("EditPaper_ReferencesViewController")]
	partial class EditPaper_ReferencesViewController
	{
		[Outlet]
		AppKit.NSBox boxRefButtons { get; set; }

		[Outlet]
		AppKit.NSButton btnAddRef { get; set; }

		[Outlet]
		AppKit.NSButton btnCreateRef { get; set; }

		[Outlet]
		AppKit.NSView RefProcessHolder { get; set; }

		[Outlet]
		AppKit.NSView RefViewHolder { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (boxRefButtons != null)
			{
				boxRefButtons.Dispose();
				boxRefButtons = null;
			}

			if (RefProcessHolder != null)
			{
				RefProcessHolder.Dispose();
				RefProcessHolder = null;
			}

			if (RefViewHolder != null)
			{
				RefViewHolder.Dispose();
				RefViewHolder = null;
			}

			if (btnAddRef != null)
			{
				btnAddRef.Dispose();
				btnAddRef = null;
			}

			if (btnCreateRef != null)
			{
				btnCreateRef.Dispose();
				btnCreateRef = null;
			}
		}
	}
}
