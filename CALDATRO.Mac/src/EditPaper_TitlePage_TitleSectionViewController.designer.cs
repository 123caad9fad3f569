using Foundation;

namespace CALDATRO.Mac
{
    partial class EditPaper_TitlePage_TitleSectionViewController
    {
        [Outlet]
        AppKit.NSButton btnCancelTitle { get; set; }

        [Outlet]
        AppKit.NSButton btnUpdateTitle { get; set; }

        [Outlet]
        AppKit.NSDatePicker dtPublishDate { get; set; }

        [Outlet]
        AppKit.NSTextField lblAuthor { get; set; }

        [Outlet]
        AppKit.NSTextField lblCourse { get; set; }

        [Outlet]
        AppKit.NSTextField lblEditInfo { get; set; }

        [Outlet]
        AppKit.NSTextField lblInstitution { get; set; }

        [Outlet]
        AppKit.NSTextField lblOptional { get; set; }

        [Outlet]
        AppKit.NSTextField lblOptionalInfo { get; set; }

        [Outlet]
        AppKit.NSTextField lblPublishDate { get; set; }

        [Outlet]
        AppKit.NSTextField lblRequired { get; set; }

        [Outlet]
        AppKit.NSTextField lblRunningHead { get; set; }

        [Outlet]
        AppKit.NSTextField lblTeacher { get; set; }

        [Outlet]
        AppKit.NSTextField lblTitle { get; set; }

        [Outlet]
        AppKit.NSTextField lblTitleHeader { get; set; }

        [Outlet]
        AppKit.NSTextField tbAuthor { get; set; }

        [Outlet]
        AppKit.NSTextField tbCourse { get; set; }

        [Outlet]
        AppKit.NSTextField tbInstitution { get; set; }

        [Outlet]
        AppKit.NSTextField tbPublishDate { get; set; }

        [Outlet]
        AppKit.NSButton tbPublishDateIcon { get; set; }

        [Outlet]
        AppKit.NSTextField tbRunningHead { get; set; }

        [Outlet]
        AppKit.NSTextField tbTeacher { get; set; }

        [Outlet]
        AppKit.NSTextField tbTitle { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (tbPublishDateIcon != null) {
                tbPublishDateIcon.Dispose();
                tbPublishDateIcon = null;
            }

            if (lblCourse != null) {
                lblCourse.Dispose();
                lblCourse = null;
            }

            if (lblPublishDate != null) {
                lblPublishDate.Dispose();
                lblPublishDate = null;
            }

            if (lblTeacher != null) {
                lblTeacher.Dispose();
                lblTeacher = null;
            }

            if (lblOptionalInfo != null) {
                lblOptionalInfo.Dispose();
                lblOptionalInfo = null;
            }

            if (lblOptional != null) {
                lblOptional.Dispose();
                lblOptional = null;
            }

            if (lblInstitution != null) {
                lblInstitution.Dispose();
                lblInstitution = null;
            }

            if (lblAuthor != null) {
                lblAuthor.Dispose();
                lblAuthor = null;
            }

            if (lblRunningHead != null) {
                lblRunningHead.Dispose();
                lblRunningHead = null;
            }

            if (lblEditInfo != null) {
                lblEditInfo.Dispose();
                lblEditInfo = null;
            }

            if (lblTitle != null) {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (lblRequired != null) {
                lblRequired.Dispose();
                lblRequired = null;
            }

            if (lblTitleHeader != null) {
                lblTitleHeader.Dispose();
                lblTitleHeader = null;
            }

            if (tbCourse != null) {
                tbCourse.Dispose();
                tbCourse = null;
            }

            if (tbTeacher != null) {
                tbTeacher.Dispose();
                tbTeacher = null;
            }

            if (tbInstitution != null) {
                tbInstitution.Dispose();
                tbInstitution = null;
            }

            if (dtPublishDate != null) {
                dtPublishDate.Dispose();
                dtPublishDate = null;
            }

            if (tbPublishDate != null) {
                tbPublishDate.Dispose();
                tbPublishDate = null;
            }

            if (tbAuthor != null) {
                tbAuthor.Dispose();
                tbAuthor = null;
            }

            if (tbRunningHead != null) {
                tbRunningHead.Dispose();
                tbRunningHead = null;
            }

            if (tbTitle != null) {
                tbTitle.Dispose();
                tbTitle = null;
            }

            if (btnUpdateTitle != null) {
                btnUpdateTitle.Dispose();
                btnUpdateTitle = null;
            }

            if (btnCancelTitle != null) {
                btnCancelTitle.Dispose();
                btnCancelTitle = null;
            }
        }
    }
}
