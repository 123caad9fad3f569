using Foundation;

namespace CALDATRO.Mac
{
    partial class PaperDetailPaneViewController
    {
        [Outlet]
        AppKit.NSButton btnClose { get; set; }

        [Outlet]
        AppKit.NSButton btnOpen { get; set; }

        [Outlet]
        AppKit.NSTextField lblCourseInfo { get; set; }

        [Outlet]
        AppKit.NSTextField lblCreated { get; set; }

        [Outlet]
        AppKit.NSTextField lblModified { get; set; }

        [Outlet]
        AppKit.NSTextField lblPaperDisplayName { get; set; }

        [Outlet]
        AppKit.NSTextField lblTeacher { get; set; }

        [Outlet]
        AppKit.NSScrollView svPaperReferences { get; set; }

        [Outlet]
        AppKit.NSTableView tblPaperReferences { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (btnClose != null) {
                btnClose.Dispose();
                btnClose = null;
            }

            if (btnOpen != null) {
                btnOpen.Dispose();
                btnOpen = null;
            }

            if (lblCourseInfo != null) {
                lblCourseInfo.Dispose();
                lblCourseInfo = null;
            }

            if (lblCreated != null) {
                lblCreated.Dispose();
                lblCreated = null;
            }

            if (lblModified != null) {
                lblModified.Dispose();
                lblModified = null;
            }

            if (lblPaperDisplayName != null) {
                lblPaperDisplayName.Dispose();
                lblPaperDisplayName = null;
            }

            if (lblTeacher != null) {
                lblTeacher.Dispose();
                lblTeacher = null;
            }

            if (svPaperReferences != null) {
                svPaperReferences.Dispose();
                svPaperReferences = null;
            }

            if (tblPaperReferences != null) {
                tblPaperReferences.Dispose();
                tblPaperReferences = null;
            }
        }
    }
}
