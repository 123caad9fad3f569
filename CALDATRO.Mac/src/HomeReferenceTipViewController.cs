/*
 * Shows a rule's tip text in a single text field, which serves as both the item's initial view and
 * its last view.
 */
using System;
using System.Linq;

using AppKit;
using CoreGraphics;
using Foundation;

namespace CALDATRO.Mac
{
    [Register("HomeReferenceTipViewController")]
    public class HomeReferenceTipViewController : NSViewController, IHomeReferenceWizardItemViewController
    {
        private ReferenceRule _rule;
        private HomeReferenceWizardViewController _wizardController;
        
        #region Constructors

        // Called when created from unmanaged code
        public HomeReferenceTipViewController(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public HomeReferenceTipViewController(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        // Call to load from the XIB/NIB file
        public HomeReferenceTipViewController(ReferenceRule rule, HomeReferenceWizardViewController wizardController) : base("HomeReferenceTipView", NSBundle.MainBundle)
        {
            _rule = rule;
            _wizardController = wizardController;
            // Comes after the assignments because Initialize is where the other items read View,
            // which loads the nib and runs ViewDidLoad, and ViewDidLoad here reads _rule.
            this.Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }
        #endregion

        public ReferenceRule Rule { get { return _rule; } }

        public NSView InitialView { get; set; }

        public NSView LastView { get; set; }

        //strongly typed view accessor
        public new HomeReferenceTipView View
        {
            get
            {
                return (HomeReferenceTipView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // The tip's only control is both the first and the last view of this item.
            InitialView = txtHelpText;
            LastView = txtHelpText;

            txtHelpText.StringValue = _rule.TipText;
        }

        #region Outlets

        [Outlet]
        NSTextField txtHelpText { get; set; }

        /// <summary>
        /// Disposes the help text outlet if it is set and clears the property.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (txtHelpText != null)
            {
                txtHelpText.Dispose();
                txtHelpText = null;
            }
        }

        #endregion
    }
}
