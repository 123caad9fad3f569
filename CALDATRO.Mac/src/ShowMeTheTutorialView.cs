/*
 * Backs the view that ShowMeTheTutorialView's nib names. The native-handle and archive
 * constructors both end in an empty Initialize hook, so the view has no code-side setup.
 */
using System;

using Foundation;
using AppKit;
using CALDATRO.Mac.AppleScripts;

namespace CALDATRO.Mac
{
    [Register("ShowMeTheTutorialView")]
    public partial class ShowMeTheTutorialView : NSView
    {
        #region Constructors

        public ShowMeTheTutorialView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ShowMeTheTutorialView(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        void Initialize()
        {

        }

        #endregion
    }
}
