/*
 * Contract for a view controller exposing settable InitialView and LastView views.
 */
using AppKit;

namespace CALDATRO.Mac
{
	public interface ICitationItemViewController
    {
        NSView InitialView { get; set; }

        NSView LastView { get; set; }

    }
}
