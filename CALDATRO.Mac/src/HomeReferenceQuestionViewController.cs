/*
 * Shows one yes/no question from a reference rule, with its prompt and help text, and restores any
 * stored answer. It sizes the help label and the view to an estimate of the help text's height.
 * The Yes and No buttons switch each other off and report the answer to the wizard controller.
 */
using System;
using System.Linq;

using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
    [Register("HomeReferenceQuestionViewController")]
    public class HomeReferenceQuestionViewController : NSViewController, IHomeReferenceWizardItemViewController
    {
        private ReferenceRule _rule;
        private HomeReferenceWizardViewController _wizardController;
        
        #region Constructors

        // Called when created from unmanaged code
        public HomeReferenceQuestionViewController(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public HomeReferenceQuestionViewController(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        // Call to load from the XIB/NIB file
        public HomeReferenceQuestionViewController(ReferenceRule rule, HomeReferenceWizardViewController wizardController) : base("HomeReferenceQuestionView", NSBundle.MainBundle)
        {
            _rule = rule;
            _wizardController = wizardController;
            // Comes after the assignments because Initialize reads View, which loads the nib and
            // runs ViewDidLoad, and that method reads _rule.
            this.Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
            View.SetNSViewBackgroundColor(NSColor.White);
        }

        #endregion

        public ReferenceRule Rule { get { return _rule; } }

        public NSView InitialView { get; set; }

        public NSView LastView { get; set; }

        //strongly typed view accessor
        public new HomeReferenceQuestionView View
        {
            get
            {
                return (HomeReferenceQuestionView)base.View;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            vwRefQuestion.SetNSViewBackgroundColor(NSColor.White);
            InitialView = btnYes;
            LastView = btnNo;

            lblTitle.StringValue = _rule.PromptText;

            // Help text marks line breaks with <br/>. Here the parts are used only to estimate how
            // tall the text will be.
            string[] lineCheckTest = _rule.HelpText.Split(new string[] { "<br/>" }, StringSplitOptions.None);
            int extraHeight = 0;
            // Split always returns at least one part, so each break adds 15 points; two breaks
            // give 30.
            if (lineCheckTest.Count() > 0)
                extraHeight = (lineCheckTest.Count()-1) * 15;

            // Each non-empty line adds 10 points, plus 10 more for every whole 105 characters. A
            // 230-character line therefore adds 10 + 20 = 30.
            foreach (var checkChars in lineCheckTest.Where(x => x.Length > 0))
            {
                extraHeight += 10;
                if (checkChars.Length > 105)
                {
                    extraHeight += 10 * (checkChars.Length / 105);
                }
            }

            // A title longer than 105 characters adds 15 points.
            if (lblTitle.StringValue.Length > 105)
            {
                extraHeight += 15;
            }

            // The label only shrinks here. When the estimate is below its designed height, the
            // label takes the estimate's height and the view loses the difference. With a label of
            // 80 and an estimate of 35, both Y values rise by 45 and the view's height drops by
            // 45, which keeps the top edges in place.
            if (extraHeight < lblRefQuestionHelp.Frame.Height)
            {

                CoreGraphics.CGRect txtHelpFrame = lblRefQuestionHelp.Frame;
                // newHeight is the amount removed, equal to yOffset below, not the label's new
                // height.
                nfloat newHeight = txtHelpFrame.Height - extraHeight;
                txtHelpFrame.Height = extraHeight;
                nfloat yOffset = lblRefQuestionHelp.Frame.Height - extraHeight;
                txtHelpFrame.Y = txtHelpFrame.Y + yOffset;
                lblRefQuestionHelp.Frame = txtHelpFrame;

                CoreGraphics.CGRect boxFrame = View.Frame;
                boxFrame.Height = boxFrame.Height - newHeight;
                boxFrame.Y = boxFrame.Y + newHeight;
                View.Frame = boxFrame;
            }


            // The displayed text swaps each <br/> for a newline.
            lblRefQuestionHelp.StringValue = _rule.HelpText.Replace("<br/>", Environment.NewLine);

            // A stored answer turns the matching button on and the other off. With no stored
            // answer, both buttons keep their nib state.
            if (_rule.DataBool.HasValue)
            {
                if (_rule.DataBool.Value == true)
                {
                    btnYes.State = NSCellStateValue.On;
                    btnNo.State = NSCellStateValue.Off;
                }
                else
                {
                    btnYes.State = NSCellStateValue.Off;
                    btnNo.State = NSCellStateValue.On;
                }
            }
        }

        #region Actions

        /// <summary>
        /// Switches Yes off so that only No stays on, then reports the answer for this rule.
        /// </summary>
        [Action("AnswerNo:")]
        void AnswerNo(NSObject sender)
        {
            btnYes.State = NSCellStateValue.Off;
            _wizardController.AnsweredNo(_rule);
        }

        /// <summary>
        /// Switches No off so that only Yes stays on, then reports the answer for this rule.
        /// </summary>
        [Action("AnswerYes:")]
        void AnswerYes(NSObject sender)
        {
            btnNo.State = NSCellStateValue.Off;
            _wizardController.AnsweredYes(_rule);
        }

        #endregion

        #region Outlets

        [Outlet]
        NSButton btnNo { get; set; }

        [Outlet]
        NSButton btnYes { get; set; }

        [Outlet]
        NSTextField lblRefQuestionHelp { get; set; }

        [Outlet]
        NSTextField lblTitle { get; set; }

        [Outlet]
        NSBox RefQuestionBox { get; set; }

        [Outlet]
        NSView vwRefQuestion { get; set; }

        /// <summary>
        /// Disposes each designer outlet that is set and clears the property.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnNo != null)
            {
                btnNo.Dispose();
                btnNo = null;
            }

            if (btnYes != null)
            {
                btnYes.Dispose();
                btnYes = null;
            }

            if (lblRefQuestionHelp != null)
            {
                lblRefQuestionHelp.Dispose();
                lblRefQuestionHelp = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (RefQuestionBox != null)
            {
                RefQuestionBox.Dispose();
                RefQuestionBox = null;
            }

            if (vwRefQuestion != null)
            {
                vwRefQuestion.Dispose();
                vwRefQuestion = null;
            }
        }

        #endregion
    }
}
