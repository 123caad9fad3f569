/*
 * Shows one yes/no step of the reference wizard for a ReferenceRule: a title, help text and two
 * buttons that act as a pair. ViewDidLoad sizes the help label from an estimate of the text, then
 * restores any stored answer. The button actions clear the opposite button and report the answer
 * to the wizard controller, which recalculates the visible steps. Keyboard order runs from the Yes
 * button (InitialView) to the No button (LastView).
 */
using System;
using System.Linq;

using AppKit;
using CoreGraphics;
using Foundation;

namespace CALDATRO.Mac
{
	[Register("ReferenceQuestionViewController")]

	public class ReferenceQuestionViewController : NSViewController, IReferenceWizardItemViewController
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

		#region Constructors

		// Called when created from unmanaged code
		public ReferenceQuestionViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ReferenceQuestionViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public ReferenceQuestionViewController (ReferenceRule rule, ReferenceWizardViewController wizardController) : base ("ReferenceQuestionView", NSBundle.MainBundle)
		{
			// The rule and wizard must be set before Initialize, because reading View there loads
			// the nib and runs ViewDidLoad, which reads _rule.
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

		[Action("AnswerNo:")]
		void AnswerNo(NSObject sender)
		{
			// Switching the other button off leaves only one of the pair on.
			btnYes.State = NSCellStateValue.Off;
			_wizardController.AnsweredNo(_rule);
		}

		[Action("AnswerYes:")]
		void AnswerYes(NSObject sender)
		{
			btnNo.State = NSCellStateValue.Off;
			_wizardController.AnsweredYes(_rule);
		}

		//strongly typed view accessor
		public new ReferenceQuestionView View {
			get {
				return (ReferenceQuestionView)base.View;
			}
		}
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			vwRefQuestion.SetNSViewBackgroundColor(NSColor.White);
			this.InitialView = this.btnYes;
			this.LastView = this.btnNo;
			lblTitle.StringValue = _rule.PromptText;

			var shlp = _rule.HelpText.Split(new string[] { "<br/>" }, StringSplitOptions.None);
			int lines = 0;

			if (shlp.Count() > 0)
			{
				// Same estimate as the item view: 15 per break, 10 per non-empty segment and 10
				// per full 50 characters. For example, help "x<br/><br/>y" splits into three
				// parts, giving 30 + 10 + 10 = 50; the empty middle part counts only as a break.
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

			// A title over 50 characters reserves 15 more points, so long prompts shrink the help
			// label less.
			if (lblTitle.StringValue.Length > 50)
			{
				lines += 15;
			}

			if (lines < lblRefQuestionHelp.Frame.Height)
			{
				var lbl = lblRefQuestionHelp.Frame;
				var diff = lbl.Height - lines;
				lbl.Height = lines;
				var adjust = lblRefQuestionHelp.Frame.Height - lines;
				lbl.Y += adjust;
				lblRefQuestionHelp.Frame = lbl;

				var newframe = View.Frame;
				newframe.Height = newframe.Height - diff;
				newframe.Y = newframe.Y + diff;
				View.Frame = newframe;

			}

			lblRefQuestionHelp.StringValue = _rule.HelpText.Replace("<br/>", Environment.NewLine);
			// With no stored answer, the buttons keep the states they were loaded with.
			if (_rule.DataBool != null)
			{
				if (_rule.DataBool.Value)
				{
					this.btnYes.State = NSCellStateValue.On;
					this.btnNo.State = NSCellStateValue.Off;
				}
				else
				{
					this.btnYes.State = NSCellStateValue.Off;
					this.btnNo.State = NSCellStateValue.On;
				}
			}
		}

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

		void ReleaseDesignerOutlets ()
		{
			if (vwRefQuestion != null) {
				vwRefQuestion.Dispose ();
				vwRefQuestion = null;
			}

			if (btnNo != null) {
				btnNo.Dispose ();
				btnNo = null;
			}

			if (btnYes != null) {
				btnYes.Dispose ();
				btnYes = null;
			}

			if (lblRefQuestionHelp != null) {
				lblRefQuestionHelp.Dispose ();
				lblRefQuestionHelp = null;
			}

			if (lblTitle != null) {
				lblTitle.Dispose ();
				lblTitle = null;
			}

			if (RefQuestionBox != null) {
				RefQuestionBox.Dispose ();
				RefQuestionBox = null;
			}
		}

		#endregion
	}
}
