using Foundation;
using System.CodeDom.Compiler;

namespace CALDATRO.Mac
{
	[Register("AddReferenceFromLibraryViewController")]
	partial class AddReferenceFromLibraryViewController
	{
		[Outlet]
		AppKit.NSButton btnAdd { get; set; }

		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSTextField lblNoData { get; set; }

		[Outlet]
		AppKit.NSTextField lblRefLabel { get; set; }

		[Outlet]
		AppKit.NSScrollView svRefLibrary { get; set; }

		[Outlet]
		AppKit.NSTableView tblRefLibrary { get; set; }

		[Outlet]
		AppKit.NSSearchField txtSearch { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (btnAdd != null)
			{
				btnAdd.Dispose();
				btnAdd = null;
			}

			if (btnCancel != null)
			{
				btnCancel.Dispose();
				btnCancel = null;
			}

			if (lblNoData != null)
			{
				lblNoData.Dispose();
				lblNoData = null;
			}

			if (lblRefLabel != null)
			{
				lblRefLabel.Dispose();
				lblRefLabel = null;
			}

			if (svRefLibrary != null)
			{
				svRefLibrary.Dispose();
				svRefLibrary = null;
			}

			if (tblRefLibrary != null)
			{
				tblRefLibrary.Dispose();
				tblRefLibrary = null;
			}

			if (txtSearch != null)
			{
				txtSearch.Dispose();
				txtSearch = null;
			}
		}
	}
}
