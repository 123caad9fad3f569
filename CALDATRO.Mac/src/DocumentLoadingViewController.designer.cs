using Foundation;

namespace CALDATRO.Mac
{
    [Register("DocumentLoadingViewController")]
    partial class DocumentLoadingViewController
    {
        [Outlet]
        AppKit.NSTextField lblBuild { get; set; }

        [Outlet]
        AppKit.NSTextField lblOpen { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (lblBuild != null)
            {
                lblBuild.Dispose();
                lblBuild = null;
            }

            if (lblOpen != null)
            {
                lblOpen.Dispose();
                lblOpen = null;
            }
        }
    }
}
