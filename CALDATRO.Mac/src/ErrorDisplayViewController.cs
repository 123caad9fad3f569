/*
 * Overlay that shows an error heading and a detail sentence. Callers add its View to a window's
 * content view, and OK removes it again. The constructor turns the optional strings into empty
 * ones, so SetFields can test their Length safely.
 */
using System;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
	[Register ("ErrorDisplayViewController")]
	public class ErrorDisplayViewController : NSViewController {

		private string _errorMain;
		private string _errorDetail;
		private string _errorSubject;
		private string _errorSecondDetail;

		public ErrorDisplayViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export("initWithCoder:")]
		public ErrorDisplayViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		/// <summary>
		/// A null second detail or subject becomes string.Empty; errorMain and errorDetail are
		/// stored as given.
		/// </summary>
		public ErrorDisplayViewController (string errorMain, string errorDetail, string errorSecondDetail = null, string errorSubject = null) : 
			base ("ErrorDisplayView", NSBundle.MainBundle)
		{
			_errorMain = errorMain;
			_errorDetail = errorDetail;
			_errorSecondDetail = errorSecondDetail == null ? string.Empty : errorSecondDetail;
			_errorSubject = errorSubject == null ? string.Empty : errorSubject;
			Initialize ();
		}
		
		void Initialize ()
		{
		}
		
		public override void ViewDidLoad () {
			base.ViewDidLoad ();

			btnOK.StyleButton (NSColor.FromRgb (255, 255, 255), "HelveticaNeue", 14);
			// The outer view is tinted as a backdrop over the window, and the white inner view
			// holds the message.
			View.SetNSViewBackgroundColor (NSColor.FromCalibratedRgba (0, 0, 0, 125));
			vwInnerPopup.SetNSViewBackgroundColor (NSColor.White);
			SetFields ();
			btnOK.Activated += ( sender , e ) => {
				View.RemoveFromSuperview ();
			};
		}
		
		new public ErrorDisplayView View {
			get {return (ErrorDisplayView)base.View;}
		}

		private void SetFields(){
			lblErrorMain.StringValue = this._errorMain;

			string detail;
			// With a second detail, the subject is quoted: detail "already have a file named",
			// subject "a.docx" gives: already have a file named "a.docx"., then a blank line, then
			// the second detail.
			if (_errorSecondDetail.Length > 0) {
				detail = string.Format ("{0} \"{1}\".{2}{3}{4}", _errorDetail, _errorSubject, Environment.NewLine, Environment.NewLine, _errorSecondDetail);
			} else {
				// Without a second detail, the subject follows directly with no space or quotes,
				// then a period: "Failed" and "" give "Failed.".
				detail = string.Format ("{0}{1}.", _errorDetail, _errorSubject);
			}
			lblErrorDetail.StringValue = detail;
		}

		[Outlet]
		NSButton btnOK { get; set; }

		[Outlet]
		NSTextField lblErrorDetail { get; set; }

		[Outlet]
		NSTextField lblErrorMain { get; set; }

		[Outlet]
		NSView vwInnerPopup { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (vwInnerPopup != null) {
				vwInnerPopup.Dispose ();
				vwInnerPopup = null;
			}
			if (btnOK != null) {
				btnOK.Dispose ();
				btnOK = null;
			}
			if (lblErrorDetail != null) {
				lblErrorDetail.Dispose ();
				lblErrorDetail = null;
			}
			if (lblErrorMain != null) {
				lblErrorMain.Dispose ();
				lblErrorMain = null;
			}
		}
	}
}
