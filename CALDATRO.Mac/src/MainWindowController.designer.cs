using Foundation;

namespace CALDATRO.Mac
{
    partial class MainWindowController
    {
        [Outlet]
        AppKit.NSButton btnBackToHome { get; set; }

        [Outlet]
        AppKit.NSButton btnHelp { get; set; }

        [Outlet]
        AppKit.NSTableColumn colFilePath { get; set; }

        [Outlet]
        AppKit.NSTableColumn colTitle { get; set; }

        [Outlet]
        AppKit.NSToolbar MainToolbar { get; set; }

        [Outlet]
        AppKit.NSToolbarItem tbDashboard { get; set; }

        [Outlet]
        AppKit.NSToolbarItem tbHelp { get; set; }

        [Action ("BackToHome:")]
        partial void BackToHome (NSObject sender);

        void ReleaseDesignerOutlets ()
        {
            if (btnBackToHome != null) {
                btnBackToHome.Dispose ();
                btnBackToHome = null;
            }

            if (btnHelp != null) {
                btnHelp.Dispose ();
                btnHelp = null;
            }

            if (colFilePath != null) {
                colFilePath.Dispose ();
                colFilePath = null;
            }

            if (colTitle != null) {
                colTitle.Dispose ();
                colTitle = null;
            }

            if (MainToolbar != null) {
                MainToolbar.Dispose ();
                MainToolbar = null;
            }

            if (tbDashboard != null) {
                tbDashboard.Dispose ();
                tbDashboard = null;
            }

            if (tbHelp != null) {
                tbHelp.Dispose ();
                tbHelp = null;
            }
        }
    }
}
