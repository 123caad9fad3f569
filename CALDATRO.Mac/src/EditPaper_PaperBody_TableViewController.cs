/*
 * Loads the EditPaper_PaperBody_TableView nib for a paper and styles its Insert button with a
 * white color, HelveticaNeue at size 14. The View property casts the nib's root view, so that root
 * must be an EditPaper_PaperBody_TableView.
 */
using AppKit;
using System;
using Foundation;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    [Register("EditPaper_PaperBody_TableViewController")]
    public partial class EditPaper_PaperBody_TableViewController : NSViewController
    {
        Paper _paper { get; set; }
        public EditPaper_PaperBody_TableViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public EditPaper_PaperBody_TableViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Stores the paper in _paper; the handle and coder constructors leave it null.
        /// </summary>
        public EditPaper_PaperBody_TableViewController(Paper paper) : base("EditPaper_PaperBody_TableView", NSBundle.MainBundle)
        {
            _paper = paper;
            Initialize();
        }

        void Initialize()
        {
        }

        /// <summary>
        /// Throws InvalidCastException if the loaded root view is of another type.
        /// </summary>
        public new EditPaper_PaperBody_TableView View
        {
            get { return (EditPaper_PaperBody_TableView)base.View; }

        }

        public override void ViewDidLoad()
        {
            
           
            PlatformExtensions.StyleButton(btnInsert, NSColor.FromRgb(255,255,255), "HelveticaNeue", 14);
            btnInsert.Activated += (object sender, EventArgs e) =>
            {

            };

        }
    }
}
