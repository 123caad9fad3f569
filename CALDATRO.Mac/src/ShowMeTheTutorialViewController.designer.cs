using Foundation;

namespace CALDATRO.Mac
{
    [Register("ShowMeTheTutorialViewController")]
    partial class ShowMeTheTutorialViewController
    {
        [Outlet]
        AppKit.NSButton btnShowTutorial { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (btnShowTutorial != null)
            {
                btnShowTutorial.Dispose();
                btnShowTutorial = null;
            }
        }
    }
}
