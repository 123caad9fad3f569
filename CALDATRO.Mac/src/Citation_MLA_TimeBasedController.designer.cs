using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
    partial class Citation_MLA_TimeBased_ViewController
    {
        [Outlet]
        NSButton btnCancel { get; set; }

        [Outlet]
        NSButton btnInsert { get; set; }

        [Outlet]
        NSTextField txtHoursEnd { get; set; }

        [Outlet]
        NSTextField txtHoursStart { get; set; }

        [Outlet]
        NSTextField txtMinutesEnd { get; set; }

        [Outlet]
        NSTextField txtMinutesStart { get; set; }

        [Outlet]
        NSTextField txtSecondsEnd { get; set; }

        [Outlet]
        NSTextField txtSecondsStart { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (txtHoursStart != null)
            {
                txtHoursStart.Dispose();
                txtHoursStart = null;
            }

            if (txtMinutesStart != null)
            {
                txtMinutesStart.Dispose();
                txtMinutesStart = null;
            }

            if (txtSecondsStart != null)
            {
                txtSecondsStart.Dispose();
                txtSecondsStart = null;
            }

            if (txtHoursEnd != null)
            {
                txtHoursEnd.Dispose();
                txtHoursEnd = null;
            }

            if (txtMinutesEnd != null)
            {
                txtMinutesEnd.Dispose();
                txtMinutesEnd = null;
            }

            if (txtSecondsEnd != null)
            {
                txtSecondsEnd.Dispose();
                txtSecondsEnd = null;
            }

            if (btnCancel != null)
            {
                btnCancel.Dispose();
                btnCancel = null;
            }

            if (btnInsert != null)
            {
                btnInsert.Dispose();
                btnInsert = null;
            }
        }
    }
}
