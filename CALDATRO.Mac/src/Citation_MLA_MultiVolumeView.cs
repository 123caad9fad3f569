/*
 * Registers a plain NSView subclass as Citation_MLA_MultiVolume, the root view type the
 * multi-volume controller's View property casts to.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;

namespace CALDATRO.Mac
{
    [Register("Citation_MLA_MultiVolume")]
    public partial class Citation_MLA_MultiVolume : NSView
    {
        public Citation_MLA_MultiVolume(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public Citation_MLA_MultiVolume(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        void Initialize() {

        }
    }
}
