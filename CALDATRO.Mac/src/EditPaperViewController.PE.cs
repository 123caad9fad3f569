/*
 * Exposes the references tab's child controller, which stays null until that tab has been shown.
 */
using AppKit;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
    public partial class EditPaperViewController
    {
        public EditPaper_ReferencesViewController EditPaper_ReferencesVC => _refController;
    }
}
