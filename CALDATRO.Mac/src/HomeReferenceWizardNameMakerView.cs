/*
 * Registers a native view class with the two constructors AppKit uses to create it, from a native
 * handle or a nib coder, and each runs an empty Initialize hook.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    [Register ("HomeReferenceNameMakerView")]
    public class HomeReferenceNameMakerView : NSView
    {
        public HomeReferenceNameMakerView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public HomeReferenceNameMakerView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        void Initialize () 
        {
        }
    }
}
