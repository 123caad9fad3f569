/*
 * Contract for a view controller with settable InitialView and LastView views and a read-only
 * ReferenceRule.
 */
namespace CALDATRO.Mac
{
	using AppKit;
    using Engine;
    using Model;

    public interface IHomeReferenceWizardItemViewController
    {
        NSView InitialView { get; set; }

        NSView LastView { get; set; }

        ReferenceRule Rule { get; }
    }
}
