using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
    partial class EditPaper_PaperBody_TableViewController
    {
        [Outlet]
        NSButton btnInsert { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (btnInsert != null)
            {
                btnInsert.Dispose();
                btnInsert = null;
            }
        }
    }
}
