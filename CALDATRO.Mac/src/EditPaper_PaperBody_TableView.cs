/*
 * Registers a plain NSView subclass as EditPaper_PaperBody_TableView so its nib can create it;
 * both native constructors route through Initialize.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;


namespace CALDATRO.Mac
{
    [Register("EditPaper_PaperBody_TableView")]
    public partial class EditPaper_PaperBody_TableView : NSView
    {
        public EditPaper_PaperBody_TableView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public EditPaper_PaperBody_TableView(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        void Initialize() {

        }
    }
}
