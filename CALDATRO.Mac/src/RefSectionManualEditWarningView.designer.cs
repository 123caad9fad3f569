using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
    partial class RefSectionManualEditWarningViewController
    {
        [Outlet]
        NSButton btnCancel { get; set; }

        [Outlet]
        NSButton btnRefresh { get; set; }

        [Outlet]
        NSTextField txtDetail { get; set; }

        [Outlet]
        NSTextField txtHeader { get; set; }

        [Outlet]
        NSView vwInnerPopup { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (txtHeader != null)
            {
                txtHeader.Dispose();
                txtHeader = null;
            }

            if (txtDetail != null)
            {
                txtDetail.Dispose();
                txtDetail = null;
            }

            if (btnCancel != null)
            {
                btnCancel.Dispose();
                btnCancel = null;
            }

            if (btnRefresh != null)
            {
                btnRefresh.Dispose();
                btnRefresh = null;
            }

            if (vwInnerPopup != null)
            {
                vwInnerPopup.Dispose();
                vwInnerPopup = null;
            }
        }
    }
}
