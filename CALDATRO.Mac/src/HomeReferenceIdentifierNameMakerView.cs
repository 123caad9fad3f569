/*
 * Native-backed AppKit view registered with the Objective-C runtime under its class name; both
 * native construction paths call a shared Initialize hook, whose body is empty.
 */
using System;
using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
    [Register ("HomeReferenceIdentifierNameMakerView")]
    public class HomeReferenceIdentifierNameMakerView : NSView
    {
        public HomeReferenceIdentifierNameMakerView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public HomeReferenceIdentifierNameMakerView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }



        void Initialize ()
        {

        }
    }
}
