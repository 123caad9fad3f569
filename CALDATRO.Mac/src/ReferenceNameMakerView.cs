/*
 * Empty NSView subclass registered under its own name so the name-maker nib can create it as the
 * controller's root view.
 */
using AppKit;
using Foundation;
using System;
using System.CodeDom.Compiler;

namespace CALDATRO.Mac
{
	[Register ("ReferenceNameMakerView")]
	public class ReferenceNameMakerView : NSView
	{
		#region Constructors

		public ReferenceNameMakerView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ReferenceNameMakerView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		#endregion
	}
}
