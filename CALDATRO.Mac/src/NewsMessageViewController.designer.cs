using Foundation;

namespace CALDATRO.Mac
{
    [Register("NewsMessageViewController")]
    partial class NewsMessageViewController
    {
        [Outlet]
        AppKit.NSButton btnGotIt { get; set; }

        [Outlet]
        AppKit.NSButton btnLink { get; set; }

        [Outlet]
        AppKit.NSTextField lblMessage { get; set; }

        [Outlet]
        AppKit.NSTextField lblTItle { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (lblTItle != null)
            {
                lblTItle.Dispose();
                lblTItle = null;
            }

            if (btnLink != null)
            {
                btnLink.Dispose();
                btnLink = null;
            }

            if (lblMessage != null)
            {
                lblMessage.Dispose();
                lblMessage = null;
            }

            if (btnGotIt != null)
            {
                btnGotIt.Dispose();
                btnGotIt = null;
            }
        }
    }
}
