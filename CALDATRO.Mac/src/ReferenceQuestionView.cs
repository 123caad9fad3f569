using System;
using System.Linq;

using AppKit;
using Foundation;
using CoreGraphics;

namespace CALDATRO.Mac
{
	/// <summary>
	/// Backing view for the ReferenceQuestionView nib; both construction paths call Initialize,
	/// which does nothing.
	/// </summary>
	[Register("ReferenceQuestionView")]
	public class ReferenceQuestionView : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public ReferenceQuestionView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ReferenceQuestionView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}


		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion
	}
}
