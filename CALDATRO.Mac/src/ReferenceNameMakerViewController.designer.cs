using Foundation;
using System.CodeDom.Compiler;

namespace CALDATRO.Mac
{
	[Register ("ReferenceNameMakerViewController")]
	partial class ReferenceNameMakerViewController
	{
		[Outlet]
		AppKit.NSButton btnAddAnotherName { get; set; }

		[Outlet]
		AppKit.NSButton btnRemoveName { get; set; }

		[Outlet]
		AppKit.NSTextField lblTitle { get; set; }

		[Outlet]
		AppKit.NSBox NameMakerBox { get; set; }

		[Outlet]
		AppKit.NSTextField txtFirstName { get; set; }

		[Outlet]
		AppKit.NSTextField txtHelpText { get; set; }

		[Outlet]
		AppKit.NSTextField txtLastName { get; set; }

		[Outlet]
		AppKit.NSTextField txtMiddleName { get; set; }

		[Outlet]
		AppKit.NSView vwNameMaker { get; set; }

		[Action ("AddAnotherName:")]
		partial void AddAnotherName (NSObject sender);

		[Action ("RemoveName:")]
		partial void RemoveName (NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (vwNameMaker != null) {
				vwNameMaker.Dispose ();
				vwNameMaker = null;
			}

			if (btnAddAnotherName != null) {
				btnAddAnotherName.Dispose ();
				btnAddAnotherName = null;
			}

			if (btnRemoveName != null) {
				btnRemoveName.Dispose ();
				btnRemoveName = null;
			}

			if (lblTitle != null) {
				lblTitle.Dispose ();
				lblTitle = null;
			}

			if (NameMakerBox != null) {
				NameMakerBox.Dispose ();
				NameMakerBox = null;
			}

			if (txtFirstName != null) {
				txtFirstName.Dispose ();
				txtFirstName = null;
			}

			if (txtHelpText != null) {
				txtHelpText.Dispose ();
				txtHelpText = null;
			}

			if (txtLastName != null) {
				txtLastName.Dispose ();
				txtLastName = null;
			}

			if (txtMiddleName != null) {
				txtMiddleName.Dispose ();
				txtMiddleName = null;
			}
		}
	}
}
