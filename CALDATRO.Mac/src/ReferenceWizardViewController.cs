/*
 * Hosts the reference wizard: one child view controller per viewable rule, stacked top to bottom
 * inside a scrolling clip view, followed by a footer. The ReferenceWizard object holds the
 * answers, and child controllers report edits and answers back through the public methods. A
 * yes/no answer re-stacks the visible items, rebuilds keyboard order and moves focus and scroll.
 * Layout relies on _itemControllers keeping the same order as _wizard.ViewableRules, and on
 * _height holding the content height last computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using CoreGraphics;
using System.Linq.Expressions;
using CALDATRO.Engine;
using CALDATRO.Client;

namespace CALDATRO.Mac
{
	[Register("ReferenceWizardViewController")]
	public class ReferenceWizardViewController : NSViewController
	{
		#region Constructors
		ReferenceType _refType;
		ReferenceWizard _wizard;
		Paper _paper;
		Reference _existingReference;
		bool _isEdit = false;
		List<NSViewController> _itemControllers = new List<NSViewController>();
		public enum TabDirection
		{
			Up,
			Down
		}

		// Called when created from unmanaged code
		public ReferenceWizardViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ReferenceWizardViewController (NSCoder coder) : base (coder)
		{
			Initialize ();

		}

		// Call to load from the XIB/NIB file
		public ReferenceWizardViewController (ReferenceType refType = null, Paper paper = null, Reference existingReference = null) : base ("ReferenceWizardView", NSBundle.MainBundle)
		{

			_paper = paper;
			_existingReference = existingReference;


			// A new reference builds the wizard from the chosen type. An existing reference looks
			// up its type; if it has a positive local id, it is reloaded from the local service
			// and the wizard runs in edit mode.
			if (existingReference == null)
			{
				_wizard = new ReferenceWizard(refType.ReferenceTypeId);
				_refType = refType;
			}
			else
			{
				ReferenceTypeEngine typeEngine = new ReferenceTypeEngine("");
				_refType = typeEngine.GetReferenceType(existingReference.ReferenceTypeID);
				if(_existingReference.LocalReferenceID > 0)
				{
					ReferenceService referenceService = new ReferenceService(PlatformExtensions.App.Context);
					_existingReference = referenceService.GetReference(_existingReference.LocalReferenceID);
					_isEdit = true;
				}


				_wizard = new ReferenceWizard(_existingReference);
			}

			// The footer starts with false as its fourth argument; RefreshControls swaps in one
			// built with true once the wizard can create.
			_footerController = new ReferenceWizardFooterViewController(_wizard, _refType, paper, false, _isEdit);
			Initialize ();


		}

		/// <summary>
		/// Token from the notification center, kept so ViewDidDisappear can remove the resize
		/// observer.
		/// </summary>
		NSObject NSWindowDidResizeNotificationObject;

		// Shared initialization code
		void Initialize ()
		{

			this.View.SetNSViewBackgroundColor(NSColor.White);

		}

		#endregion


		//strongly typed view accessor
		public new ReferenceWizardView View {
			get {
				return (ReferenceWizardView)base.View;
			}
		}
		#region Public Methods

		/// <summary>
		/// RefreshControls runs first so items hidden by the new answer are already hidden when
		/// SetTabs and the focus search skip hidden views.
		/// </summary>
		public void AnsweredYes(ReferenceRule rule)
		{
			//update the rules
			_wizard.UpdateQuestion(rule.SortOrder, true);
			RefreshControls();
			SetTabs();

			SetFocusToNextControl(rule);
			SetScroll(rule);

		}

		public void AnsweredNo(ReferenceRule rule)
		{
			//update the rules
			_wizard.UpdateQuestion(rule.SortOrder, false);
			RefreshControls();
			SetTabs();

			SetFocusToNextControl(rule);
			SetScroll(rule);

		}

		/// <summary>
		/// Moves the clip view's origin to the matching visible item's X and its Y minus its
		/// height; with no visible match, the origin goes to (0, 0).
		/// </summary>
		public void SetScroll(ReferenceRule rule)
		{
			CGPoint scrollpoint = new CGPoint();
			foreach (var ctrl in _itemControllers)
			{
				if (!ctrl.View.Hidden)
				{
					if (((IReferenceWizardItemViewController)ctrl).Rule.SortOrder == rule.SortOrder)
					{
						scrollpoint = new CGPoint(ctrl.View.Frame.X, (ctrl.View.Frame.Y - ctrl.View.Frame.Height));
						break;
					}
				}
			}
			InteriorClipView.SetBoundsOrigin(scrollpoint);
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



		#endregion

		/// <summary>
		/// The first pass sums visible item heights on top of a 150-point base plus the footer,
		/// using the view height instead when that is larger. The second pass places each visible
		/// item below the previous one from the top and hides the rest. For example, a 600-point
		/// document with visible items of 100 and 80 points puts them at Y 500 and 420. Items are
		/// paired with ViewableRules by index.
		/// </summary>
		public void RefreshControls()
		{
			int i = 0;
			nfloat totalHeight = 150;
			nfloat itemHeight;
			foreach (var ctrl in _itemControllers)
			{

				if (_wizard.ViewableRules[i].IsVisible)
				{
					totalHeight += ctrl.View.Frame.Size.Height;
				}

				i++;
			}

			totalHeight += _footerController.View.Frame.Height;
			if (View.Frame.Size.Height > totalHeight)
			{
				totalHeight = View.Frame.Height;
			}
			InteriorClipView.DocumentView.Frame = new CGRect(0, 0, View.Frame.Size.Width - 50, totalHeight);
			i = 0;
			itemHeight = 0;
			foreach (var ctrl in _itemControllers)
			{
				if (_wizard.ViewableRules[i].IsVisible)
				{
					var newframe = ctrl.View.Frame;
					itemHeight += ctrl.View.Frame.Size.Height;
					newframe.Y = InteriorClipView.DocumentView.Frame.Height - itemHeight;
					ctrl.View.Frame = newframe;

					ctrl.View.Hidden = false;

				}
				else
				{
					ctrl.View.Hidden = true;
				}
				i++;

			}


			if (_wizard.CanCreate)
			{
				// The footer is the clip view's last subview, because ViewDidLoad adds it after
				// every item and this branch re-adds the replacement at the end, so removing
				// Last() drops the old footer.
				InteriorClipView.Subviews.Last().RemoveFromSuperview();
				_footerController = new ReferenceWizardFooterViewController(_wizard, _refType, _paper, true, _isEdit);
				var newframe = _footerController.View.Frame;
				itemHeight += _footerController.View.Frame.Size.Height;
				newframe.Y = InteriorClipView.DocumentView.Frame.Height - itemHeight;
				_footerController.View.Frame = newframe;
				InteriorClipView.AddSubview(_footerController.View);
				_footerController.View.Hidden = false;

			}
			else
			{
				var newframe = _footerController.View.Frame;
				itemHeight += _footerController.View.Frame.Size.Height;
				newframe.Y = InteriorClipView.DocumentView.Frame.Height - itemHeight;
				_footerController.View.Frame = newframe;
				_footerController.View.Hidden = false;
			}

			InteriorClipView.DocumentView.Frame = new CGRect(0, 0, View.Frame.Size.Width - 50, totalHeight);
			WizardScrollView.HorizontalScrollElasticity = NSScrollElasticity.None;
			// NameAdded and ResizeObserver compare this against the document and view heights.
			_height = totalHeight;

		}



		public nfloat _height;
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			WizardScrollView.ScrollerStyle = AppKit.NSScrollerStyle.Legacy;
			int i = 0;
			// i is the rule's index in ViewableRules, passed to the name maker controllers; it
			// matches the index in _itemControllers only when every rule yields a controller.
			foreach (var rule in _wizard.ViewableRules)
			{
				NSViewController controller = null;
				switch (rule.ItemType)
				{
					case (int)ReferenceItemTypes.NAMEMAKER:
						controller = new ReferenceNameMakerViewController(rule, this, i);
						break;
					case (int)ReferenceItemTypes.ITEM:
						controller = new ReferenceItemViewController(rule, this);
						break;
					case (int)ReferenceItemTypes.QUESTION:
						controller = new ReferenceQuestionViewController(rule, this);
						break;
					case (int)ReferenceItemTypes.IDENTIFIER:
						controller = new ReferenceIdentifierNameMakerViewController(rule, this, i);
						break;

					case 4:
						controller = new ReferenceTipViewController(rule, this);
						break;
				}
				if (controller != null)
				{
					_itemControllers.Add(controller);

					InteriorClipView.AddSubview(controller.View);
				}
				i++;
			}

			InteriorClipView.AddSubview(_footerController.View);

			RefreshControls();
			// Indexes _itemControllers[0], so at least one rule must produce a controller.
			var p = new CGPoint(_itemControllers[0].View.Frame.X, _itemControllers[0].View.Frame.Y);
			InteriorClipView.ScrollToPoint(p);

			if (_paper == null)
			{
				// Without a paper, the view is centred horizontally within a 600-point width; for
				// example, a 500-point view gets X = 50.
				var newframe = new CGRect((600 - View.Frame.Width) / 2, View.Frame.Y, View.Frame.Width, View.Frame.Height);
				View.Frame = newframe;
			}

			InteriorClipView.BackgroundColor = NSColor.White;
			InteriorScrolledView.WantsLayer = true;
			InteriorScrolledView.Layer.BackgroundColor = NSColor.White.CGColor;
			WizardScrollView.BackgroundColor = NSColor.White;
		}

		public override void ViewDidAppear()
		{
			base.ViewDidAppear();
			SetInitialFocus();
			SetTabs();
			// No object is given, so resize notifications from any window reach ResizeObserver.
			NSWindowDidResizeNotificationObject = NSNotificationCenter.DefaultCenter.AddObserver(new NSString("NSWindowDidResizeNotification"), ResizeObserver);
		}

		public override void ViewDidDisappear()
		{
			base.ViewDidDisappear();
			if (NSWindowDidResizeNotificationObject != null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(NSWindowDidResizeNotificationObject);
				NSWindowDidResizeNotificationObject = null;
			}
		}

		/// <summary>
		/// Adds size to _height, and grows the document by size when _height passes its height.
		/// Items after nameCounter move down by size, and if the document grew, every visible item
		/// moves up by size. With size 30, later items end where they were and earlier ones rise
		/// 30, keeping their distance from the top.
		/// </summary>
		public void NameAdded(int size, int nameCounter)
		{

			bool changedSize = false;

			_height += size;
			if (_height > InteriorClipView.DocumentView.Frame.Height)
			{
				changedSize = true;
				InteriorClipView.DocumentView.Frame = new CGRect(0, 0, InteriorClipView.DocumentView.Frame.Width, InteriorClipView.DocumentView.Frame.Height + size);
			}


			int i = 0;
			foreach (NSViewController ctrl in _itemControllers)
			{

				if (_wizard.ViewableRules[i].IsVisible)
				{
					var newframe = ctrl.View.Frame;
					if (i > nameCounter)
					{
						newframe.Y = newframe.Y - size;
						ctrl.View.Frame = newframe;
					}

					if (changedSize)
					{
						newframe.Y = newframe.Y + size;
						ctrl.View.Frame = newframe;
					}

				}

				i++;

			}

		}

		/// <summary>
		/// Moves visible items after nameCounter up by size; _height and the document height are
		/// left as they are.
		/// </summary>
		public void NameRemoved(int size, int nameCounter)
		{
			int i = 0;

			foreach (NSViewController ctrl in _itemControllers)
			{
				if (_wizard.ViewableRules[i].IsVisible)
				{
					var newframe = ctrl.View.Frame;
					if (i > nameCounter)
					{
						newframe.Y = newframe.Y + size;
						ctrl.View.Frame = newframe;
					}
				}
				i++;
			}

		}

		/// <summary>
		/// Re-lays out only when the content height in _height is taller than the view.
		/// </summary>
		public void ResizeObserver(NSNotification notify)
		{
			CGRect viewFrame = View.Frame;
			if (_height > viewFrame.Height)
			{
				RefreshControls();
			}
		}

		ReferenceWizardFooterViewController _footerController;

		#region Private Functions
		/// <summary>
		/// Once any item view is visible, focus goes to the InitialView of the first controller in
		/// the list.
		/// </summary>
		private void SetInitialFocus()
		{
			int i = 0;
			foreach (var ctrl in _itemControllers)
			{
				if (!ctrl.View.Hidden)
				{
					((IReferenceWizardItemViewController)this._itemControllers[0]).InitialView.BecomeFirstResponder();
					break;
				}
				i++;
			}
		}

		/// <summary>
		/// Links each controller's LastView to the InitialView of the next controller when that one
		/// is visible. When the wizard can create, it also links the final controller's LastView to
		/// the footer's generate button.
		/// </summary>
		private void SetTabs()
		{
			int i = 0;
			foreach (var controller in _itemControllers)
			{
				if (i > 0)
				{

					if (!controller.View.Hidden)
					{
						((IReferenceWizardItemViewController)_itemControllers[i - 1]).LastView.NextKeyView = ((IReferenceWizardItemViewController)controller).InitialView;
					}

				}
				i++;
			}
			if (_wizard.CanCreate)
			{
				((IReferenceWizardItemViewController)_itemControllers[i - 1]).LastView.NextKeyView = _footerController.GenerateButton;
			}
		}

		/// <summary>
		/// Index 0 is not searched. After the controller matching rule is found, the next visible
		/// one takes focus. itemFrame holds the InitialView frame of the last visible controller
		/// visited, and the view scrolls to its Y.
		/// </summary>
		private void SetFocusToNextControl(ReferenceRule rule)
		{
			int i = 0;
			bool foundControl = false;
			CGRect itemFrame = new CGRect();
			foreach (var controller in _itemControllers)
			{
				if (i > 0)
				{
					if (!controller.View.Hidden)
					{
						if (foundControl)
						{
							((IReferenceWizardItemViewController)controller).InitialView.BecomeFirstResponder();
							break;
						}
						if (((IReferenceWizardItemViewController)controller).Rule.SortOrder == rule.SortOrder)
						{
							foundControl = true;
						}
						itemFrame = ((IReferenceWizardItemViewController)controller).InitialView.Frame;

					}

				}
				i++;
			}

			InteriorScrolledView.ScrollPoint(new CGPoint(0, itemFrame.Y));
		}

		private void ShowAlert(string messageText, string informativeMessageText)
		{
			// Runs on the main thread, where AppKit UI must be shown, and blocks there until the
			// alert is dismissed.
			InvokeOnMainThread(() =>
			{
				var alert = new NSAlert()
				{
					MessageText = messageText,
					InformativeText = informativeMessageText
				};
				alert.RunModal();
			});
		}
		#endregion

		#region Outlets

		[Outlet]
		NSClipView InteriorClipView { get; set; }

		[Outlet]
		NSView InteriorScrolledView { get; set; }

		[Outlet]
		NSScrollView WizardScrollView { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and nulls it, so a second call does nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (InteriorClipView != null) {
				InteriorClipView.Dispose ();
				InteriorClipView = null;
			}

			if (InteriorScrolledView != null) {
				InteriorScrolledView.Dispose ();
				InteriorScrolledView = null;
			}

			if (WizardScrollView != null) {
				WizardScrollView.Dispose ();
				WizardScrollView = null;
			}
		}

		#endregion
	}
}
