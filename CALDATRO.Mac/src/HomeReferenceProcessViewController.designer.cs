using Foundation;

namespace CALDATRO.Mac
{
    [Register ("HomeReferenceProcessViewController")]
    partial class HomeReferenceProcessViewController
    {
        [Outlet]
        AppKit.NSButton btnRefTab { get; set; }

        [Outlet]
        AppKit.NSTextField lblConfirm { get; set; }

        [Outlet]
        AppKit.NSTextField lblOne { get; set; }

        [Outlet]
        AppKit.NSTextField lblRefData { get; set; }

        [Outlet]
        AppKit.NSTextField lblReferenceHeader { get; set; }

        [Outlet]
        AppKit.NSTextField lblRefType { get; set; }

        [Outlet]
        AppKit.NSTextField lblThree { get; set; }

        [Outlet]
        AppKit.NSTextField lblTwo { get; set; }

        [Outlet]
        AppKit.NSView vwRefContentHolder { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (lblReferenceHeader != null) {
                lblReferenceHeader.Dispose ();
                lblReferenceHeader = null;
            }

            if (btnRefTab != null) {
                btnRefTab.Dispose ();
                btnRefTab = null;
            }

            if (lblConfirm != null) {
                lblConfirm.Dispose ();
                lblConfirm = null;
            }

            if (lblOne != null) {
                lblOne.Dispose ();
                lblOne = null;
            }

            if (lblRefData != null) {
                lblRefData.Dispose ();
                lblRefData = null;
            }

            if (lblRefType != null) {
                lblRefType.Dispose ();
                lblRefType = null;
            }

            if (lblThree != null) {
                lblThree.Dispose ();
                lblThree = null;
            }

            if (lblTwo != null) {
                lblTwo.Dispose ();
                lblTwo = null;
            }

            if (vwRefContentHolder != null) {
                vwRefContentHolder.Dispose ();
                vwRefContentHolder = null;
            }
        }
    }
}
