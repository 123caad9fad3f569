using System;
using System.Linq;

using Foundation;
using AppKit;
using CALDATRO.Client;
using CALDATRO.Model;

namespace CALDATRO.Mac
{
    /// <summary>
    /// The registered name is what the nib refers to; renaming it breaks loading this view from the
    /// nib.
    /// </summary>
    [Register("HomeReferenceItemView")]
    public class HomeReferenceItemView : NSView
    {
        public HomeReferenceItemView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public HomeReferenceItemView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
    }

    // A single element of the reference type wizard scroll view.
    [Register("HomeReferenceItemViewController")]
    public class HomeReferenceItemViewController : NSViewController, IHomeReferenceWizardItemViewController
    {
        private ReferenceRule _rule;
        private HomeReferenceWizardViewController _wizardController;

        public NSView InitialView { get; set; }

        public NSView LastView { get; set; }

        public ReferenceRule Rule 
        { 
            get => _rule; 
        }

        // Keeps track of the last position (mouse click, or tabbed selection) that we used.
        private nfloat _lastKeyLocation = 0;
        #region Constructors
        public HomeReferenceItemViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public HomeReferenceItemViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // The constructor for this class requires a ReferenceRule (the actual content) and an instance of the WizardViewController (so we can contact Wizard on Data Changes.)
        public HomeReferenceItemViewController(ReferenceRule rule, HomeReferenceWizardViewController wizardController) : base("HomeReferenceItemView", NSBundle.MainBundle)
        {
            // Both fields must be set before Initialize, because reading View there loads the nib
            // and runs ViewDidLoad, which reads _rule.
            this._rule = rule;
            this._wizardController = wizardController;
            Initialize();
        }

        void Initialize()
        {
            View.SetNSViewBackgroundColor(NSColor.White);
        }
        #endregion
        #region Override Methods
        // Called after the controller's view is loaded into memory.
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            vwRefItem.SetNSViewBackgroundColor(NSColor.White);
            // Because the superclass uses a nib file to initially load this view, we have access to the view before we have established many initial properties of it.
            // Initialize them here.
            InitialView = txtRefItemValue;
            LastView = txtRefItemValue;
            // Fill the View with the values stored on this ReferenceRule.
            // The help text arrives with "<br/>" as line breaks.
            txtRefItemValue.StringValue = _rule.Data;
            // Resize the help text area based on number of lines
            string[] stringSeparators = new string[] { "<br/>" };
            var paragraphs = _rule.HelpText.Split(stringSeparators, StringSplitOptions.None);
            // An empty help text splits into one empty paragraph, giving a height of 0.
            int calcHeight = 0;
            if (paragraphs.Count() > 0)
            {
                // Estimate: 15 per line break, 10 per non-empty paragraph, plus 10 per full 50
                // characters. Example: a 30-character and a 120-character paragraph give 15 + 10 +
                // (10 + 20) = 55.
                calcHeight = (paragraphs.Count() - 1) * 15;
                foreach (var myText in paragraphs.Where(x => x.Length > 0))
                {
                    calcHeight += 10;
                    if (myText.Length > 50)
                    {
                        calcHeight += (10 * (myText.Length / 50));
                    }
                }
            }

            // The label only shrinks; help text taller than the label keeps the height set in the
            // nib.
            if ((nfloat)calcHeight < lblRefItemHelp.Frame.Height)
            {
                var rectHelp = lblRefItemHelp.Frame;
                var heightReduction = rectHelp.Height - (nfloat)calcHeight;
                rectHelp.Height = (nfloat)calcHeight;
                var heightMove = lblRefItemHelp.Frame.Height - (nfloat)calcHeight;
                // Raising Y by the removed height keeps the top edge fixed under AppKit's default
                // bottom-left origin; the item view is shrunk the same way.
                rectHelp.Y += heightMove;
                lblRefItemHelp.Frame = rectHelp;
                var rectView = View.Frame;
                rectView.Height -= heightReduction;
                rectView.Y += heightReduction;
                View.Frame = rectView;
            }
            // The height is estimated from the raw text; the markers become line breaks only for
            // display.
            lblRefItemHelp.StringValue = _rule.HelpText.Replace("<br/>", Environment.NewLine);
 
            // Declare an event handler to alert Wizard of data changes.
            this.txtRefItemValue.Changed += (a, c) => {
                // Every edit is sent with its rule so the wizard stores the value against that
                // rule.
                this._wizardController.UpdateItem(_rule, txtRefItemValue.StringValue);
            };

            txtTitle.StringValue = this._rule.PromptText;
        }

        public new HomeReferenceItemView View
        {
            get { return (HomeReferenceItemView)base.View; }
        }

        public override void KeyUp(NSEvent theEvent)
        {
            // Scrolls to this item only for key code 48, and only when the field accepted focus.
            if (theEvent.KeyCode == 48)
            {
                if (txtRefItemValue.BecomeFirstResponder())
                {
                    _wizardController.SetScroll(_rule);
                }
            }
        }
        #endregion

        #region Outlets
        [Outlet]
        NSTextField lblRefItemHelp { get; set; }

        [Outlet]
        NSBox RefItemBox { get; set; }

        [Outlet]
        NSTextField txtRefItemValue { get; set; }

        [Outlet]
        NSTextField txtTitle { get; set; }

        [Outlet]
        NSView vwRefItem { get; set; }

        void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed and set to null so a second call skips it.
            if (txtRefItemValue != null)
            {
                txtRefItemValue.Dispose();
                txtRefItemValue = null;
            }

            if (txtTitle != null)
            {
                txtTitle.Dispose();
                txtTitle = null;
            }

            if (lblRefItemHelp != null)
            {
                lblRefItemHelp.Dispose();
                lblRefItemHelp = null;
            }

            if (vwRefItem != null)
            {
                vwRefItem.Dispose();
                vwRefItem = null;
            }

            if (RefItemBox != null)
            {
                RefItemBox.Dispose();
                RefItemBox = null;
            }
        }
        #endregion
    }
}
