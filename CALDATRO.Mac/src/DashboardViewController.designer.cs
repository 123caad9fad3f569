using Foundation;
using System.CodeDom.Compiler;

namespace CALDATRO.Mac
{
	[Register ("DashboardViewController")]
	partial class DashboardViewController
	{
		[Outlet]
		AppKit.NSView CreatePaperHolder { get; set; }

		[Outlet]
		AppKit.NSView CreateRefHolder { get; set; }

		[Outlet]
		AppKit.NSView NavViewHolder { get; set; }

		[Outlet]
		AppKit.NSView TutorialViewHolder { get; set; }

		[Outlet]
		AppKit.NSView vwPaperHolder { get; set; }

		[Outlet]
		AppKit.NSView vwRefHolder { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (vwPaperHolder != null) {
				vwPaperHolder.Dispose ();
				vwPaperHolder = null;
			}

			if (CreatePaperHolder != null) {
				CreatePaperHolder.Dispose ();
				CreatePaperHolder = null;
			}

			if (CreateRefHolder != null) {
				CreateRefHolder.Dispose ();
				CreateRefHolder = null;
			}

			if (NavViewHolder != null) {
				NavViewHolder.Dispose ();
				NavViewHolder = null;
			}

			if (TutorialViewHolder != null) {
				TutorialViewHolder.Dispose ();
				TutorialViewHolder = null;
			}

			if (vwRefHolder != null) {
				vwRefHolder.Dispose ();
				vwRefHolder = null;
			}
		}
	}
}
