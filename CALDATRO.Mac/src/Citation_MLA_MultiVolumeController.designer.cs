using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
    partial class Citation_MLA_MultiVolumeController
    {
        [Outlet]
        NSButton btnCancel { get; set; }

        [Outlet]
        NSButton btnInsert { get; set; }

        [Outlet]
        NSTextField txtLetterNumber { get; set; }

        [Outlet]
        NSTextField txtPages { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (txtLetterNumber != null)
            {
                txtLetterNumber.Dispose();
                txtLetterNumber = null;
            }

            if (txtPages != null)
            {
                txtPages.Dispose();
                txtPages = null;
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
