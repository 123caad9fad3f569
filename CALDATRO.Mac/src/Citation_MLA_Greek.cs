/*
 * Registers a plain NSView subclass under the name Citation_MLA_Greek_View so the Greek/Roman
 * citation nib can create it; both native constructors route through Initialize.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;

namespace CALDATRO.Mac
{
    [Register("Citation_MLA_Greek_View")]
    public partial class Citation_MLA_Greek_View : NSView
    {
        public Citation_MLA_Greek_View(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public Citation_MLA_Greek_View(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        void Initialize() {

        }
    }
}
