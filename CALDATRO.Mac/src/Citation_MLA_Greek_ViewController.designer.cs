using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
    partial class Citation_MLA_Greek_ViewController
    {
        [Outlet]
        NSButton btnCancel { get; set; }

        [Outlet]
        NSButton btnInsert { get; set; }

        [Outlet]
        NSTextField txtColumn { get; set; }

        [Outlet]
        NSTextField txtLines { get; set; }

        [Outlet]
        NSTextField txtPageNumber { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (txtPageNumber != null)
            {
                txtPageNumber.Dispose();
                txtPageNumber = null;
            }

            if (txtColumn != null)
            {
                txtColumn.Dispose();
                txtColumn = null;
            }

            if (txtLines != null)
            {
                txtLines.Dispose();
                txtLines = null;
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
