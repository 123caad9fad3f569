using Foundation;

namespace CALDATRO.Mac
{
	[Register("ManualEnteredReferenceWarningViewController")]
	partial class ManualEnteredReferenceWarningViewController
	{
		[Outlet]
		AppKit.NSButton btnLooksGood { get; set; }

		[Outlet]
		AppKit.NSButton btnUndo { get; set; }

		[Outlet]
		AppKit.NSView vwPopupInnerView { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (vwPopupInnerView != null)
			{
				vwPopupInnerView.Dispose();
				vwPopupInnerView = null;
			}

			if (btnUndo != null)
			{
				btnUndo.Dispose();
				btnUndo = null;
			}

			if (btnLooksGood != null)
			{
				btnLooksGood.Dispose();
				btnLooksGood = null;
			}
		}
	}
}
