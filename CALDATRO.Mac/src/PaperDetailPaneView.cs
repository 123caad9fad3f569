/*
 * An NSView subclass registered as PaperDetailPaneView. Both native construction paths call an
 * empty Initialize, so it behaves like a plain NSView.
 */
using System;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
    [Register("PaperDetailPaneView")]
	public class PaperDetailPaneView : NSView
	{
		public PaperDetailPaneView (IntPtr handle) : base (handle)
		{
            Initialize();
        }

        [Export ("initWithCoder:")]
        public PaperDetailPaneView (NSCoder coder) : base (coder)
        {
            Initialize();
        }

        private void Initialize()
        {

        }
    }
}
