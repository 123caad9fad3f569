using System;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
    /// <summary>
    /// Register exposes this class to the Objective-C runtime under this name, which the XIB uses
    /// to create the view.
    /// </summary>
    [Register("EditPaper_PaperBodyView")]
    public class EditPaper_PaperBodyView : NSView
    {
        #region Constructors
        // Called when created from unmanaged code
        public EditPaper_PaperBodyView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public EditPaper_PaperBodyView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }
        #endregion
    }
}
