/*
 * Shows a ReferenceRule's tip text as one item of the reference wizard. The three-argument
 * constructor stores the rule and the wizard and loads the ReferenceTipView nib. ViewDidLoad then
 * copies TipText into the help field and makes that field both InitialView and LastView.
 */
using Foundation;
using System;
using Serilog;
using AppKit;
using CoreGraphics;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    [Register("ReferenceTipViewController")]
    public class ReferenceTipViewController : NSViewController, IReferenceWizardItemViewController
    {
        /// <summary>
        /// Supplied only by the three-argument constructor. ViewDidLoad reads its TipText, so the
        /// native-handle and coder constructors leave it unset.
        /// </summary>
        private ReferenceRule _rule;
        private ReferenceWizardViewController _wizardController;

		// UI Handles
		public NSView InitialView { get; set; }
        public NSView LastView { get; set; }

        public ReferenceRule Rule
        {
            get
            {
                return _rule;
            }
        }

        public ReferenceTipViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ReferenceTipViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the nib "ReferenceTipView" from the main bundle. The wizard reference is stored
        /// but not used in the code shown.
        /// </summary>
        public ReferenceTipViewController(ReferenceRule rule, ReferenceWizardViewController wizardController) : base("ReferenceTipView", NSBundle.MainBundle)
        {
            _rule = rule;

            _wizardController = wizardController;

            Initialize();
        }

        private void Initialize()
        {

		}

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // The item has a single control, so that control is both the first and the last view.
            InitialView = txtHelpText;
            LastView = txtHelpText;

            txtHelpText.StringValue = _rule.TipText;
        }

        #region Strongly typed view accessor
        /// <summary>
        /// Casts the loaded view. The cast throws InvalidCastException if it is not a
        /// ReferenceTipView.
        /// </summary>
        public new ReferenceTipView View
        {
            get
            {
                return (ReferenceTipView)base.View;
            }
        }
        #endregion

		[Outlet]
		AppKit.NSTextField txtHelpText { get; set; }

		/// <summary>
		/// Disposes the help-text outlet if it is set and nulls it, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (txtHelpText != null) {
				txtHelpText.Dispose ();
				txtHelpText = null;
			}
		}
	}
}
