using Foundation;

namespace CALDATRO.Mac
{
    [Register ("HomeReferenceConfirmViewController")]
    partial class HomeReferenceConfirmViewController
    {
        [Outlet]
        AppKit.NSButton btnBack { get; set; }

        [Outlet]
        AppKit.NSButton btnCancel { get; set; }

        [Outlet]
        AppKit.NSButton btnCreate { get; set; }

        [Outlet]
        AppKit.NSTextField lblRefValue { get; set; }

        [Outlet]
        AppKit.NSTextField txtNickname { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (btnBack != null) {
                btnBack.Dispose ();
                btnBack = null;
            }

            if (btnCancel != null) {
                btnCancel.Dispose ();
                btnCancel = null;
            }

            if (btnCreate != null) {
                btnCreate.Dispose ();
                btnCreate = null;
            }

            if (lblRefValue != null) {
                lblRefValue.Dispose ();
                lblRefValue = null;
            }

            if (txtNickname != null) {
                txtNickname.Dispose ();
                txtNickname = null;
            }
        }
    }
}
