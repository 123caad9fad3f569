using Foundation;

namespace CALDATRO.Mac
{
	[Register ("CreateCitationView")]
	partial class CreateCitationView
	{
	}

	[Register ("CreateCitationViewController")]
	partial class CreateCitationViewController
	{
		[Outlet]
		AppKit.NSView vwCitationDetail { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (vwCitationDetail != null) {
				vwCitationDetail.Dispose ();
				vwCitationDetail = null;
			}
		}
	}
}
