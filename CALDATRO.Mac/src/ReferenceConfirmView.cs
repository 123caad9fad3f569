/*
 * An AppKit view for the reference confirmation step, created from a nib. It declares create and
 * cancel button outlets, and ReleaseDesignerOutlets disposes each one that is not null and clears
 * it.
 */
using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
    [Register ("ReferenceConfirmView")]
    public class ReferenceConfirmView : NSView
    {
        public ReferenceConfirmView (IntPtr handle) : base (handle)
        {
			Initialize();
        }

        [Export ("initWithCoder:")]
        public ReferenceConfirmView (NSCoder coder) : base (coder)
        {
			Initialize();
        }

		void Initialize()
		{

		}

		[Outlet]
		NSButton btCreate { get; set; }

		[Outlet]
		NSButton btnCancel { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (btCreate != null)
			{
				btCreate.Dispose();
				btCreate = null;
			}

			if (btnCancel != null)
			{
				btnCancel.Dispose();
				btnCancel = null;
			}
		}
    }
}
