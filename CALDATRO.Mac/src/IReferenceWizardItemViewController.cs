/*
 * Same shape as IHomeReferenceWizardItemViewController: two settable views and a read-only
 * ReferenceRule Rule.
 */
using AppKit;
using CALDATRO.Model;
using CALDATRO.Engine;

namespace CALDATRO.Mac
{
	public interface IReferenceWizardItemViewController
    {
        NSView InitialView { get; set; }

        NSView LastView { get; set; }

        ReferenceRule Rule { get; }
    }
}
