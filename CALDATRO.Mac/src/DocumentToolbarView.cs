using System;
using System.Linq;

using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
    /// <summary>
    /// Register exposes this class to the Objective-C runtime under this name. A XIB refers to it
    /// by that string, so changing the string breaks the XIB link.
    /// </summary>
    [Register("DocumentToolbarView")]
    public class DocumentToolbarView : NSView
    {
        #region Constructors

        // Foreach class that controls a view, you MUST implement these two constructors.
        // These are invoked when the view is created via code (alloc()/init()) or via a NIB. 

        // Called when created from unmanaged code
        public DocumentToolbarView(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public DocumentToolbarView(NSCoder coder)
            : base(coder)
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
