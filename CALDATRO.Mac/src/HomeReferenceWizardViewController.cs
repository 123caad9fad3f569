/*
 * Drives the reference-building wizard: a ReferenceWizard holds the answers, and this controller
 * lays out one child item controller per viewable rule inside a scrolling clip view, with a footer
 * below them. ViewDidLoad builds the children and calls RefreshControls, which stacks the visible
 * ones from the top and sizes the document view. Children call back into AnsweredYes/AnsweredNo,
 * UpdateName, RemoveName and UpdateItem, which forward to the wizard keyed by the rule's
 * SortOrder; answers also trigger relayout, tab chaining and a focus move. _height keeps the last
 * computed document height for NameAdded and the window-resize observer, which lives only between
 * ViewDidAppear and ViewDidDisappear.
 */
using System;
using Foundation;
using AppKit;
using CALDATRO.Engine;
using CALDATRO.Client;
using System.Collections.Generic;
using CALDATRO.Global;
using CoreGraphics;
using System.Linq;

namespace CALDATRO.Mac
{
    [Register ("HomeReferenceWizardViewController")]
    public class HomeReferenceWizardViewController : NSViewController
    {
        ReferenceType _refType;
        ReferenceWizard _wizard;
        Paper _paper;
        Reference _existingReference;
        bool _isEdit;
        NSObject NSWindowDidResizeNotificationObject;
        /// <summary>
        /// Filled in ViewDidLoad in the order of _wizard.ViewableRules; layout code pairs entry i
        /// with ViewableRules[i].
        /// </summary>
        private List<NSViewController> _itemControllers = new List<NSViewController> ();
        public enum TabDirection { Up, Down };
        /// <summary>
        /// Replaced by a new instance each time RefreshControls runs while the wizard can create.
        /// </summary>
        HomeReferenceWizardFooterViewController _footerController;

        /// <summary>
        /// Document height from the last RefreshControls, grown by NameAdded; compared with the
        /// view height on window resize.
        /// </summary>
        public nfloat _height;

        public HomeReferenceWizardViewController (IntPtr handle) : base (handle)
		{
            Initialize();
		}

        [Export ("initWithCoder:")]
        public HomeReferenceWizardViewController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        /// <summary>
        /// Loads the nib named HomeReferenceWizardView; a new wizard is built from the reference
        /// type's ID when there is no existing reference.
        /// </summary>
        public HomeReferenceWizardViewController(ReferenceType refType = null, Paper paper = null, Reference existingReference = null) : base("HomeReferenceWizardView", NSBundle.MainBundle)
        {
            _paper = paper;
            _existingReference = existingReference;
            if (existingReference == null)
            {
                _wizard = new ReferenceWizard(refType.ReferenceTypeId);
                _refType = refType;
            }
            else
            {
                ReferenceTypeEngine refTypeEngine = new ReferenceTypeEngine(Global.Constants.CONNECTION_STRING);
                _refType = refTypeEngine.GetReferenceType(existingReference.ReferenceTypeID);
                // Only a reference with a positive local ID is reloaded from the local store and
                // opened in edit mode; otherwise the wizard is seeded from the reference as
                // passed.
                if(_existingReference.LocalReferenceID > 0)
                {
                    ReferenceService rs = new ReferenceService(PlatformExtensions.App.Context);
                    _existingReference = rs.GetReference(_existingReference.LocalReferenceID);
                    _isEdit = true;
                }
                _wizard = new ReferenceWizard(_existingReference);
            }
            // Starts with the footer's flag false; RefreshControls swaps in a footer built with
            // true once the wizard can create.
            _footerController = new HomeReferenceWizardFooterViewController(_wizard, _refType, _paper,false,_isEdit);
            Initialize();
        }

        void Initialize ()
        {
            View.SetNSViewBackgroundColor (NSColor.White);
        }

        public void AnsweredYes(ReferenceRule rule)
        {
            // Records the answer, then relayout must run before SetTabs and the focus move, since
            // both skip controllers whose views are hidden.
            _wizard.UpdateQuestion(rule.SortOrder, true);
            RefreshControls();
            SetTabs();
            SetFocusToNextControl(rule);
        }

        public void AnsweredNo(ReferenceRule rule)
        {
            _wizard.UpdateQuestion(rule.SortOrder, false);
            RefreshControls();
            SetTabs();
            SetFocusToNextControl(rule);
        }

        public void SetScroll(ReferenceRule rule)
        {
            // Falls back to the origin when no visible item matches the rule.
            var point = new CGPoint(0.0, 0.0);

            foreach (var itemController in _itemControllers)
            {
                if (!itemController.View.Hidden)
                {
                    if (((IHomeReferenceWizardItemViewController)itemController).Rule.SortOrder == rule.SortOrder)
                    {
                        // Puts the bounds origin 100 points below the item's frame origin.
                        point = new CGPoint(itemController.View.Frame.X, itemController.View.Frame.Y - 100);
                        break;
                    }
                }
            }
            InteriorClipView.SetBoundsOrigin(point);
        }

        public void UpdateName(ReferenceRule rule, int nameIndex, int position, string value)
        {
            _wizard.UpdateName(rule.SortOrder, nameIndex, position, value);
        }

        public void RemoveName(ReferenceRule rule, int nameIndex)
        {
            _wizard.RemoveName(rule.SortOrder, nameIndex);
        }

        public void UpdateItem(ReferenceRule rule, string value)
        {
            _wizard.UpdateItem(rule.SortOrder, value);
        }

        /// <summary>
        /// Two passes: first sums the heights of visible items plus the footer to size the document
        /// view, then positions each item. For example, visible items of 120 and 80 with a 60
        /// footer give 50+120+80+60 = 310; in a 500-high view docHeight becomes 500.
        /// </summary>
        public void RefreshControls()
        {
            int i = 0;
            nfloat docHeight = 50;            //added to top so the top controls dont get stuck to the tab header
            foreach (var itemController in _itemControllers)
            {
                if (_wizard.ViewableRules[i].IsVisible)
                {
                    docHeight += itemController.View.Frame.Size.Height;
                }
                i++;
            }
            docHeight += _footerController.View.Frame.Height;
            if (View.Frame.Size.Height > docHeight)
            {
                // The document view is never shorter than the controller's view, so short content
                // still fills the visible area.
                docHeight = View.Frame.Height;
            }

            // Width is kept 50 points narrower than the view.
            InteriorClipView.DocumentView.Frame = new CGRect(0,
                                                  0,
                                                  View.Frame.Size.Width - 50,
                                                  docHeight);

            i = 0;
            nfloat yPos = 0;
            foreach (var itemController in _itemControllers)
            {
                if (_wizard.ViewableRules[i].IsVisible)
                {
                    CGRect itemFrame = itemController.View.Frame;
                    yPos += itemController.View.Frame.Size.Height;
                    // Y counts up from the bottom, so subtracting the running height stacks items
                    // downward from the top edge: with docHeight 500, the 120 item lands at 380
                    // and the 80 item at 300.
                    itemFrame.Y = InteriorClipView.DocumentView.Frame.Height - yPos;
                    itemController.View.Frame = itemFrame;
                    itemController.View.Hidden = false;
                }
                else
                {
                    // Hidden items take no vertical space, so the next visible item moves up into
                    // the gap.
                    itemController.View.Hidden = true;
                }
                i++;
            }

            //only add footer if we have all the names we need
            if (_wizard.CanCreate)
            {
                // Removes the footer, which is the clip view's last subview because ViewDidLoad
                // and this branch both add it after the item views.
                InteriorClipView.Subviews.Last().RemoveFromSuperview();
                _footerController = new HomeReferenceWizardFooterViewController(_wizard, _refType, _paper, true, _isEdit);
                CGRect footerFrame = _footerController.View.Frame;
                yPos += _footerController.View.Frame.Size.Height;
                // The footer goes directly below the last visible item, using the same running
                // yPos.
                footerFrame.Y = InteriorClipView.DocumentView.Frame.Height - yPos;
                _footerController.View.Frame = footerFrame;

                InteriorClipView.AddSubview(_footerController.View);
                _footerController.View.Hidden = false;
            }
            else
            {
                CGRect footerFrame = _footerController.View.Frame;
                yPos += _footerController.View.Frame.Size.Height;
                footerFrame.Y = InteriorClipView.DocumentView.Frame.Height - yPos;
                _footerController.View.Frame = footerFrame;
                _footerController.View.Hidden = false;
            }

            InteriorClipView.DocumentView.Frame = new CGRect(0,
                                                  0,
                                                  View.Frame.Size.Width - 50,
                                                  docHeight);
            WizardScrollView.HorizontalScrollElasticity = NSScrollElasticity.None;
            // Saved so NameAdded and ResizeObserver can compare against the laid-out height.
            _height = docHeight;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            int i = 0;
            foreach (var rule in _wizard.ViewableRules)
            {
                NSViewController itemController = null;
                // Item types map to controllers as 5 name maker, 1 item, 2 question, 6 identifier
                // name maker and 4 tip; any other type gets no controller and no view.
                switch (rule.ItemType)
                {
                    case 5:
                        // Name makers receive their rule's position i, which comes back as
                        // nameCounter in NameAdded and NameRemoved.
                        itemController = new HomeReferenceNameMakerViewController(rule, this, i);
                        break;
                    case 1:
                        itemController = new HomeReferenceItemViewController(rule, this);
                        break;
                    case 2:
                        itemController = new HomeReferenceQuestionViewController(rule, this);
                        break;
                    case 6:
                        itemController = new HomeReferenceIdentifierNameMakerViewController(rule, this, i);
                        break;
                    case 4:
                        itemController = new HomeReferenceTipViewController(rule, this);
                        break;
                }
                if (itemController != null)
                {
                    _itemControllers.Add(itemController);
                    InteriorClipView.AddSubview(itemController.View);
                }
                i++;
            }
            // Added after every item view so that it is the clip view's last subview.
            InteriorClipView.AddSubview(_footerController.View);
            RefreshControls();
            // Needs at least one item controller; scrolls to the first item's origin.
            var point = new CGPoint(_itemControllers[0].View.Frame.X, _itemControllers[0].View.Frame.Y);
            InteriorClipView.ScrollToPoint(point);

            //set background colors
            InteriorClipView.BackgroundColor = NSColor.White;
            InteriorScrolledView.WantsLayer = true;
            InteriorScrolledView.Layer.BackgroundColor = NSColor.White.CGColor;
            WizardScrollView.BackgroundColor = NSColor.White;
        }

        /// <summary>
        /// Method to run after the initial view of the window controller has appeared
        /// </summary>
        override public void ViewDidAppear()
        {
            base.ViewDidAppear();

            //set focus to top-most control (typically the first one, but not guaranteed)
            SetInitialFocus();

            //set tabbing on all the questions and name makers
            SetTabs();

            //add resize event
            NSWindowDidResizeNotificationObject = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("NSWindowDidResizeNotification"), ResizeObserver);

        }

        public override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
            // Removing the observer here keeps callbacks from reaching a controller whose view is
            // gone; nulling it prevents a second removal.
            if (NSWindowDidResizeNotificationObject != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(NSWindowDidResizeNotificationObject);
                NSWindowDidResizeNotificationObject = null;
            }
        }

        /// <summary>
        /// Shifts visible items after the name maker at nameCounter down by size. When _height
        /// outgrows the document view, the view grows by size, and every visible item is moved up
        /// by size to keep its distance from the top. Example with size 30 and growth: an item at
        /// or before nameCounter goes from 380 to 410, while a later one goes 300 to 270 and back
        /// to 300.
        /// </summary>
        public void NameAdded(int size, int nameCounter)
        {
            bool moved = false;
            _height += size;
            if (_height > InteriorClipView.DocumentView.Frame.Height)
            {
                moved = true;
                InteriorClipView.DocumentView.Frame = new CGRect(0,
                                                      0,
                                                      InteriorClipView.DocumentView.Frame.Width,
                                                      InteriorClipView.DocumentView.Frame.Height + size);
            }


            int i = 0;
            foreach (var itemController in _itemControllers)
            {
                if (_wizard.ViewableRules[i].IsVisible)
                {
                    CGRect itemFrame = itemController.View.Frame;
                    if (i > nameCounter)
                    {
                        itemFrame.Y = itemFrame.Y - size;
                        itemController.View.Frame = itemFrame;
                    }
                    if (moved)
                    {
                        itemFrame.Y = itemFrame.Y + size;
                        itemController.View.Frame = itemFrame;
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Moves visible items after nameCounter up by size; the document height and _height are
        /// left as they are.
        /// </summary>
        public void NameRemoved(int size, int nameCounter)
        {
            int i = 0;
            foreach (var itemController in _itemControllers)
            {
                if (_wizard.ViewableRules[i].IsVisible)
                {
                    CGRect itemFrame = itemController.View.Frame;
                    if (i > nameCounter)
                    {
                        itemFrame.Y = itemFrame.Y + size;
                        itemController.View.Frame = itemFrame;
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Observer for resize to reset frame sizes
        /// </summary>
        /// <param name="notify"></param>
        public void ResizeObserver(NSNotification notify)
        {
            CGRect frame = View.Frame;
            // Relayout runs only when the saved content height exceeds the view's current height.
            if(_height > frame.Height)
            {
                RefreshControls();
            }
        }

        private void SetInitialFocus()
        {
            int i = 0;
            foreach (var itemController in _itemControllers)
            {

                // Focuses the first controller whose view is visible; nothing is focused if all
                // are hidden.
                if (!itemController.View.Hidden)
                {
                    ((IHomeReferenceWizardItemViewController)itemController).InitialView.BecomeFirstResponder();
                    return;
                }
                i++;
            }
        }

        /// <summary>
        /// Chains keyboard focus: each visible controller after the first is linked from the
        /// LastView of the controller directly before it in the list, whether or not that one is
        /// visible.
        /// </summary>
        private void SetTabs()
        {
            int i = 0;
            foreach (var itemController in _itemControllers)
            {
                if(i>0)
                if(!itemController.View.Hidden)
                {
                        ((IHomeReferenceWizardItemViewController)_itemControllers[i - 1]).LastView.NextKeyView = ((IHomeReferenceWizardItemViewController)itemController).InitialView;
                }
               
                i++;
            }
            // When the wizard can create, the last controller's LastView tabs to the current
            // footer's generate button; this needs a non-empty list.
            if (_wizard.CanCreate)
            {
                ((IHomeReferenceWizardItemViewController)_itemControllers[i-1]).LastView.NextKeyView = _footerController.GenerateButton;
            }
        }

        /// <summary>
        /// Controller 0 is never considered. After the visible controller matching the rule's
        /// SortOrder is found, the next visible one gets focus. itemFrame stays at the matched
        /// controller's InitialView frame, or the last visible one checked if none follows.
        /// </summary>
        private void SetFocusToNextControl(ReferenceRule rule)
        {
            int i = 0;
            bool next = false;
            CGRect itemFrame = new CGRect();
            foreach (var itemController in _itemControllers)
            {
                if (i > 0)
                if (!itemController.View.Hidden)
                {
                    if (next)
                    {
                        ((IHomeReferenceWizardItemViewController)itemController).InitialView.BecomeFirstResponder();
                        break;
                    }
                    if (((IHomeReferenceWizardItemViewController)itemController).Rule.SortOrder == rule.SortOrder)
                    {
                        next = true;
                    }
                        itemFrame = ((IHomeReferenceWizardItemViewController)itemController).InitialView.Frame;
                }
                i++;
            }
            // Scrolls vertically to the Y of the InitialView frame in its own superview's
            // coordinates.
            InteriorScrolledView.ScrollPoint(new CGPoint(0,itemFrame.Y));
        }

        private void ShowAlert(string messageText, string informativeMessageText)
        {
            // Runs on the main thread, and RunModal blocks until the alert is dismissed.
            InvokeOnMainThread(() =>
            {
                var alert = new NSAlert
                {
                    MessageText = messageText,
                    InformativeText = informativeMessageText
                };
                alert.RunModal();
            });
        }

        // shared strongly typed view accessor
        public new HomeReferenceWizardView View {
            get {
                // Casts the nib-loaded root view to HomeReferenceWizardView.
                return (HomeReferenceWizardView) base.View;
            }
        }

        /// <summary>
        /// Outlets are connected when the nib loads; the clip view holds the item and footer views.
        /// </summary>
        [Outlet]
        NSClipView InteriorClipView { get; set; }

        [Outlet]
        NSView InteriorScrolledView { get; set; }

        [Outlet]
        NSScrollView WizardScrollView { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears it, so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (InteriorScrolledView != null) {
                InteriorScrolledView.Dispose ();
                InteriorScrolledView = null;
            }

            if (InteriorClipView != null) {
                InteriorClipView.Dispose ();
                InteriorClipView = null;
            }

            if (WizardScrollView != null) {
                WizardScrollView.Dispose ();
                WizardScrollView = null;
            }
        }
    }
}
