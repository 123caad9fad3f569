using Foundation;

namespace CALDATRO.Mac
{
    partial class AboutWindowController
    {
        [Outlet]
        AppKit.NSTextField lblCopyright { get; set; }

        [Outlet]
        AppKit.NSTextField lblVersion { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (lblCopyright != null) {
                lblCopyright.Dispose();
                lblCopyright = null;
            }

            if (lblVersion != null) {
                lblVersion.Dispose();
                lblVersion = null;
            }
        }
    }
}
