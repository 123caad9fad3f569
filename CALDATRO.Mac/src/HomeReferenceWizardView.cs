/*
 * Native-backed AppKit view registered under its class name, which the wizard controller casts its
 * root view to; both native constructors call an empty Initialize method.
 */
using System;
using Foundation;
using AppKit;

namespace CALDATRO.Mac
{
    [Register ("HomeReferenceWizardView")]
    public class HomeReferenceWizardView : NSView
    {
        public HomeReferenceWizardView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public HomeReferenceWizardView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }




        void Initialize ()
        {
        }
    }
}
