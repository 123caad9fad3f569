/*
 * Shows one free-text step of the reference wizard: a title, an editable value and help text, all
 * taken from a ReferenceRule. Constructing it with a rule and the owning wizard controller loads
 * the view. ViewDidLoad then fills the fields, shrinks the help label to an estimated height and
 * wires edits back to the wizard through UpdateItem. InitialView and LastView both point at the
 * value field for keyboard ordering, and releasing key code 48 asks the wizard to scroll to this
 * rule.
 */
using System;
using System.Linq;

using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
	[Register ("ReferenceItemViewController")]

	public class ReferenceItemViewController : NSViewController, IReferenceWizardItemViewController
	{
		ReferenceRule _rule;
		ReferenceWizardViewController _wizardController;
		public NSView InitialView { get; set; }
		public NSView LastView { get; set; }

		public ReferenceRule Rule
		{
			get
			{
				return _rule;
			}
		}
		nfloat _lastKeyLocation = 0;

		#region Constructors

		// Called when created from unmanaged code
		public ReferenceItemViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ReferenceItemViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public ReferenceItemViewController (ReferenceRule rule, ReferenceWizardViewController wizardController) : base ("ReferenceItemView", NSBundle.MainBundle)
		{
			// The rule and wizard must be stored before Initialize, because reading View there
			// loads the nib and runs ViewDidLoad, which reads _rule and wires calls to
			// _wizardController.
			_rule = rule;
			_wizardController = wizardController;
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
			this.View.SetNSViewBackgroundColor(NSColor.White);
		}

		#endregion




		//strongly typed view accessor
		public new ReferenceItemView View {
			get {
				return (ReferenceItemView)base.View;
			}
		}
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			vwRefItem.SetNSViewBackgroundColor(NSColor.White);
			this.InitialView = this.txtRefItemValue;
			this.LastView = this.txtRefItemValue;
			txtRefItemValue.StringValue = _rule.Data;
			var shlp = _rule.HelpText.Split(new string[] { "<br/>" }, StringSplitOptions.None);
			// lines accumulates an estimated label height in points: 15 per break, 10 per
			// non-empty segment and 10 more per full 50 characters. For example, a 30-character
			// and a 120-character segment give 15 + 10 + 10 + 20 = 55, so an 80-point label and
			// the whole view shrink by 25.
			int lines = 0;

			if (shlp.Count() > 0)
			{
				lines = (shlp.Count() - 1) * 15;

			}

			foreach (var hlp in shlp.Where(x => x.Length > 0))
			{
				lines = lines + 10;
				if (hlp.Length > 50)
				{

					lines = lines + (10 * (hlp.Length / 50));
				}
			}

			if (lines < lblRefItemHelp.Frame.Height)
			{
				var lbl = lblRefItemHelp.Frame;
				var diff = lbl.Height - lines;
				lbl.Height = lines;
				var adjust = lblRefItemHelp.Frame.Height - lines;
				// Raising Y by the same amount the height drops keeps the top edge fixed in
				// AppKit's default bottom-left coordinates; the view frame below gets the same
				// treatment.
				lbl.Y += adjust;
				lblRefItemHelp.Frame = lbl;

				var newframe = View.Frame;
				newframe.Height = newframe.Height - diff;
				newframe.Y = newframe.Y + diff;
				View.Frame = newframe;

			}


			lblRefItemHelp.StringValue = _rule.HelpText.Replace("<br/>", Environment.NewLine);

			//changed event for textbox
			txtRefItemValue.Changed += (a, c) =>
			{
				_wizardController.UpdateItem(_rule, txtRefItemValue.StringValue);
			};

			txtTitle.StringValue = _rule.PromptText;

		}

		public override void KeyUp(NSEvent theEvent)
		{
			if (theEvent.KeyCode == 48)
			{
				if (txtRefItemValue.BecomeFirstResponder())
				{
					_wizardController.SetScroll(_rule);
				}

			}

		}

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

		void ReleaseDesignerOutlets ()
		{
			if (vwRefItem != null) {
				vwRefItem.Dispose ();
				vwRefItem = null;
			}

			if (lblRefItemHelp != null) {
				lblRefItemHelp.Dispose ();
				lblRefItemHelp = null;
			}

			if (RefItemBox != null) {
				RefItemBox.Dispose ();
				RefItemBox = null;
			}

			if (txtRefItemValue != null) {
				txtRefItemValue.Dispose ();
				txtRefItemValue = null;
			}

			if (txtTitle != null) {
				txtTitle.Dispose ();
				txtTitle = null;
			}
		}

		#endregion
	}
}
