using Foundation;

namespace CALDATRO.Mac
{
	[Register ("EditPaper_TitlePage_TOCSectionViewController")]
	partial class EditPaper_TitlePage_TOCSectionViewController
	{
		[Outlet]
		AppKit.NSButton btnAdd { get; set; }

		[Outlet]
		AppKit.NSButton btnDelete { get; set; }

		[Outlet]
		AppKit.NSButton btnIndent { get; set; }

		[Outlet]
		AppKit.NSButton btnLearnMore { get; set; }

		[Outlet]
		AppKit.NSButton btnLeftAlign { get; set; }

		[Outlet]
		AppKit.NSButton btnUpdate { get; set; }

		[Outlet]
		AppKit.NSButton chkFive { get; set; }

		[Outlet]
		AppKit.NSButton chkFour { get; set; }

		[Outlet]
		AppKit.NSButton chkOne { get; set; }

		[Outlet]
		AppKit.NSButton chkThree { get; set; }

		[Outlet]
		AppKit.NSButton chkTwo { get; set; }

		[Outlet]
		AppKit.NSTextField lblIncludeHeading { get; set; }

		[Outlet]
		AppKit.NSTextField lblIndentation { get; set; }

		[Outlet]
		AppKit.NSTextField lblProcessing { get; set; }

		[Outlet]
		AppKit.NSTextField lblTOCHelp { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnAdd != null) {
				btnAdd.Dispose ();
				btnAdd = null;
			}

			if (btnDelete != null) {
				btnDelete.Dispose ();
				btnDelete = null;
			}

			if (btnIndent != null) {
				btnIndent.Dispose ();
				btnIndent = null;
			}

			if (btnLearnMore != null) {
				btnLearnMore.Dispose ();
				btnLearnMore = null;
			}

			if (btnLeftAlign != null) {
				btnLeftAlign.Dispose ();
				btnLeftAlign = null;
			}

			if (btnUpdate != null) {
				btnUpdate.Dispose ();
				btnUpdate = null;
			}

			if (chkFive != null) {
				chkFive.Dispose ();
				chkFive = null;
			}

			if (chkFour != null) {
				chkFour.Dispose ();
				chkFour = null;
			}

			if (chkOne != null) {
				chkOne.Dispose ();
				chkOne = null;
			}

			if (chkThree != null) {
				chkThree.Dispose ();
				chkThree = null;
			}

			if (chkTwo != null) {
				chkTwo.Dispose ();
				chkTwo = null;
			}

			if (lblIncludeHeading != null) {
				lblIncludeHeading.Dispose ();
				lblIncludeHeading = null;
			}

			if (lblIndentation != null) {
				lblIndentation.Dispose ();
				lblIndentation = null;
			}

			if (lblProcessing != null) {
				lblProcessing.Dispose ();
				lblProcessing = null;
			}

			if (lblTOCHelp != null) {
				lblTOCHelp.Dispose ();
				lblTOCHelp = null;
			}
		}
	}
}
