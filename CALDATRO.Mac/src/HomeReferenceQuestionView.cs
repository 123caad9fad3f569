using System;
using System.Linq;

using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
    /// <summary>
    /// Register exposes this class to the Objective-C runtime under this name, which the XIB uses
    /// to find it. Renaming it breaks XIB loading.
    /// </summary>
    [Register("HomeReferenceQuestionView")]
    public class HomeReferenceQuestionView : NSView
    {
        #region Constructors

        // Called when created from unmanaged code
        public HomeReferenceQuestionView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public HomeReferenceQuestionView(NSCoder coder) : base(coder)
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
